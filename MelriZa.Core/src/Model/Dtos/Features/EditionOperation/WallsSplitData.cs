/*
 * Collects the settings for splitting walls: the source elements and edition, four allowance flags
 * for joins and room bounding, a location mode, height and vertical-gap parameters and a type
 * name. Each of the ten properties drops a value equal to the current one, then stores the new
 * value and raises PropertyChanged. The flags are independent fields, so any combination can be
 * stored, including join-end and miter-join both allowed. Any rules between them belong to the
 * callers.
 */
namespace MelriZa.Model.Dtos.Features.EditionOperation
{
    using System;
    using System.ComponentModel;
    using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
    using MelriZa.Enums.MainStructure;
    using MelriZa.Enums.Modes;
    using MelriZa.Model.Dtos.Storage;

    /// <summary>
    /// Settings for splitting walls.
    /// </summary>
    [Serializable]
    public class WallsSplitData : IWallsSplitData,
                                  IWallsAllowanceData,
                                  IOperationData,
                                  INotifyPropertyChanged
    {
        private SourceElements _sourceElements;

        private Edition _edition;

        /// <summary>
        /// Each of the four flags below has its own setter and its own notification, so toggling
        /// one never raises events for the others.
        /// </summary>
        private bool _isJoinGeometryAllowed;

        private bool _isJoinEndAllowed;

        private bool _isMiterJoinAllowed;

        private bool _isRoomBoundingAllowed;

        private LocationMode _locationMode;

        private ParameterData<double> _heightParam;

        private ParameterData<double> _verticalGapParam;

        private string _typeName;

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

        public Edition Edition
        {
            get => this._edition;
            set
            {
                if (this._edition == value)
                    return;

                this._edition = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.Edition);
            }
        }

        public bool IsJoinGeometryAllowed
        {
            get => this._isJoinGeometryAllowed;
            set
            {
                if (this._isJoinGeometryAllowed == value)
                    return;

                this._isJoinGeometryAllowed = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.IsJoinGeometryAllowed);
            }
        }

        public bool IsJoinEndAllowed
        {
            get => this._isJoinEndAllowed;
            set
            {
                if (this._isJoinEndAllowed == value)
                    return;

                this._isJoinEndAllowed = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.IsJoinEndAllowed);
            }
        }

        public bool IsMiterJoinAllowed
        {
            get => this._isMiterJoinAllowed;
            set
            {
                if (this._isMiterJoinAllowed == value)
                    return;

                this._isMiterJoinAllowed = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.IsMiterJoinAllowed);
            }
        }

        public bool IsRoomBoundingAllowed
        {
            get => this._isRoomBoundingAllowed;
            set
            {
                if (this._isRoomBoundingAllowed == value)
                    return;

                this._isRoomBoundingAllowed = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.IsRoomBoundingAllowed);
            }
        }

        public LocationMode LocationMode
        {
            get => this._locationMode;
            set
            {
                if (this._locationMode == value)
                    return;

                this._locationMode = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.LocationMode);
            }
        }

        public ParameterData<double> HeightParam
        {
            get => this._heightParam;
            set
            {
                // object.Equals returns true for two nulls or when ParameterData's Equals says so.
                // A new instance that compares equal is not stored, so the old instance stays
                // referenced and its later changes remain visible through this property.
                if (Equals(this._heightParam, value))
                    return;

                this._heightParam = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.HeightParam);
            }
        }

        public ParameterData<double> VerticalGapParam
        {
            get => this._verticalGapParam;
            set
            {
                // Same rule as HeightParam. The two parameters are not checked against each other,
                // so a gap larger than the height is accepted here.
                if (Equals(this._verticalGapParam, value))
                    return;

                this._verticalGapParam = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.VerticalGapParam);
            }
        }

        public string TypeName
        {
            get => this._typeName;
            set
            {
                // Compared ordinally, so "Basic Wall" and "basic wall" count as different names
                // and the change is announced. Passing null when the field is already null returns
                // early.
                if (string.Equals(this._typeName, value, StringComparison.Ordinal))
                    return;

                this._typeName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.TypeName);
            }
        }

        /// <summary>
        /// The backing delegate is NonSerialized, so serializing the settings does not pull in the
        /// objects that listen to them.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Taking the delegate into a local first keeps a concurrent unsubscribe from turning
            // the checked delegate into null before it is called.
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler == null)
                return;

            propertyChangedEventHandler(this, eventArgs);
        }
    }
}
