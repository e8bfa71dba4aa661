/*
 * Holds the settings shared by the wall-creation features: source elements, flags for continuous
 * walls, joins and room bounding, a wall type name, placement and target side, and height and
 * elevation parameter objects. It is a serializable base class. Derived creation-data types add
 * their own fields and raise notifications through the protected OnPropertyChanged declared here.
 * Each setter guards with an equality check suited to its type: == for the flag and mode fields,
 * ordinal string comparison, Nullable.Equals, or static object Equals for the parameter objects.
 * PropertyChanged therefore fires only when the stored value actually changes.
 */
namespace MelriZa.Model.Dtos.Features.Base
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
    using MelriZa.Enums;
    using MelriZa.Enums.MainStructure;
    using MelriZa.Enums.Modes;
    using MelriZa.Model.Dtos.Storage;

    [Serializable]
    public class WallsCreationData : IWallsCreationData,
                                     IWallsAllowanceData,
                                     IOperationData,
                                     INotifyPropertyChanged
    {
        private SourceElements _sourceElements;

        private bool _isCreateContinuousWalls;

        private bool _isJoinGeometryAllowed;

        private bool _isJoinEndAllowed;

        private bool _isMiterJoinAllowed;

        private bool _isRoomBoundingAllowed;

        /// <summary>
        /// Starts as null. Setting it to an empty string counts as a change, since the ordinal
        /// comparison treats null and "" as different.
        /// </summary>
        private string _typeName;

        private PlacementMode _placementMode;

        /// <summary>
        /// Nullable lets this field hold no side at all, which is distinct from every TargetSide
        /// value.
        /// </summary>
        private Nullable<TargetSide> _targetSide;

        private LockToLevelParameterData<double> _heightParam;

        private ParameterData<double> _elevationParam;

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

        public bool IsCreateContinuousWalls
        {
            get => this._isCreateContinuousWalls;
            set
            {
                if (this._isCreateContinuousWalls == value)
                    return;

                this._isCreateContinuousWalls = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.IsCreateContinuousWalls);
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

        public string TypeName
        {
            get => this._typeName;
            set
            {
                if (string.Equals(this._typeName, value, StringComparison.Ordinal))
                    return;

                this._typeName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.TypeName);
            }
        }

        public PlacementMode PlacementMode
        {
            get => this._placementMode;
            set
            {
                if (this._placementMode == value)
                    return;

                this._placementMode = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.PlacementMode);
            }
        }

        public Nullable<TargetSide> TargetSide
        {
            get => this._targetSide;
            set
            {
                // Nullable.Equals counts two nulls as equal and a null against any value as
                // different. Null to null is silent, while null to a side raises the event.
                if (Nullable.Equals(this._targetSide, value))
                    return;

                this._targetSide = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.TargetSide);
            }
        }

        public LockToLevelParameterData<double> HeightParam
        {
            get => this._heightParam;
            set
            {
                // Static Equals returns true for the same reference or for two nulls, and
                // otherwise calls the stored object's Equals. Value equality therefore holds only
                // if the parameter type overrides Equals; without an override, a new but identical
                // instance still raises the event.
                if (Equals(this._heightParam, value))
                    return;

                // Changing a member inside the stored parameter object does not run this setter,
                // so no event is raised for it. Only replacing the whole object notifies.
                this._heightParam = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.HeightParam);
            }
        }

        public ParameterData<double> ElevationParam
        {
            get => this._elevationParam;
            set
            {
                if (Equals(this._elevationParam, value))
                    return;

                this._elevationParam = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.ElevationParam);
            }
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Protected so that derived classes, such as the finishes and by-lines creation data,
        /// raise notifications through this single event rather than declaring their own.
        /// </summary>
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler == null)
            {
                return;
            }

            propertyChangedEventHandler(this, eventArgs);
        }
    }
}
