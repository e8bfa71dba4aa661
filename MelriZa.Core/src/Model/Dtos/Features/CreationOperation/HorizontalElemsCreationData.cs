/*
 * Holds the settings for creating floors or ceilings: the source kind, which of the two is built,
 * an outline limit and a sill position given as wall location lines, and a level-lockable
 * elevation. It also holds an outline offset, a type name and a curtain-wall option. Setters store
 * a value and raise PropertyChanged only when it differs from the current one, and the event is
 * excluded from serialization.
 */
namespace MelriZa.Model.Dtos.Features.CreationOperation
{
    using System;
    using System.ComponentModel;
    using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
    using MelriZa.Enums.Host;
    using MelriZa.Enums.MainStructure;
    using MelriZa.Model.Dtos.Storage;

    /// <summary>
    /// Settings for creating floors or ceilings (IsCeilingOperation).
    /// </summary>
    [Serializable]
    public class HorizontalElemsCreationData : IHorizontalElemsCreationData,
                                               IOperationData,
                                               INotifyPropertyChanged
    {
        private SourceElements _sourceElements;

        /// <summary>
        /// A single flag switches between the two element kinds; a new instance starts at false.
        /// </summary>
        private bool _isCeilingOperation;

        /// <summary>
        /// Both location-line fields start at AsIs, value 0. The aliases WallCenterLine,
        /// CoreExterior and CoreInterior equal WallCenterline, CoreFaceExterior and
        /// CoreFaceInterior, so setting an alias over its twin raises no event.
        /// </summary>
        private TLWallLocationLine _outlineLimit;

        private TLWallLocationLine _sillPosition;

        /// <summary>
        /// Typed LockToLevelParameterData, unlike OutlineOffsetParam, and null until assigned.
        /// </summary>
        private LockToLevelParameterData<double> _elevationParam;

        private ParameterData<double> _outlineOffsetParam;

        private string _typeName;

        private bool _preventCurtainWallOffset;

        public SourceElements SourceElements
        {
            get => this._sourceElements;
            set
            {
                if (this._sourceElements == value)
                    return;

                this._sourceElements = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.SourceElements);
            }
        }

        public bool IsCeilingOperation
        {
            get => this._isCeilingOperation;
            set
            {
                if (this._isCeilingOperation == value)
                    return;

                this._isCeilingOperation = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.IsCeilingOperation);
            }
        }

        public TLWallLocationLine OutlineLimit
        {
            get => this._outlineLimit;
            set
            {
                if (this._outlineLimit == value)
                    return;

                this._outlineLimit = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.OutlineLimit);
            }
        }

        public TLWallLocationLine SillPosition
        {
            get => this._sillPosition;
            set
            {
                if (this._sillPosition == value)
                    return;

                this._sillPosition = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.SillPosition);
            }
        }

        public LockToLevelParameterData<double> ElevationParam
        {
            get => this._elevationParam;
            set
            {
                // Two nulls count as unchanged and one null as changed; otherwise the stored
                // instance's Equals decides.
                if (Equals(this._elevationParam, value))
                    return;

                this._elevationParam = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.ElevationParam);
            }
        }

        public ParameterData<double> OutlineOffsetParam
        {
            get => this._outlineOffsetParam;
            set
            {
                if (Equals(this._outlineOffsetParam, value))
                    return;

                this._outlineOffsetParam = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.OutlineOffsetParam);
            }
        }

        public string TypeName
        {
            get => this._typeName;
            set
            {
                // Ordinal, case-sensitive comparison, and null and "" count as different values.
                if (string.Equals(this._typeName, value, StringComparison.Ordinal))
                    return;

                this._typeName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.TypeName);
            }
        }

        public bool PreventCurtainWallOffset
        {
            get => this._preventCurtainWallOffset;
            set
            {
                if (this._preventCurtainWallOffset == value)
                    return;

                this._preventCurtainWallOffset = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.PreventCurtainWallOffset);
            }
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // The local copy keeps the null check and the call on the same delegate even if a
            // handler unsubscribes in between.
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler == null)
                return;

            propertyChangedEventHandler(this, eventArgs);
        }
    }
}
