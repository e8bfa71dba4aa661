/*
 * Carries the settings for placing doors or windows in walls: the source elements, how they are
 * retrieved and how frames are spread along each wall, elevation, horizontal offset, count, type
 * name and two three-state options. Each setter compares the new value with the field and returns
 * silently when they match. Otherwise it stores the value and calls OnPropertyChanged with an args
 * object from PropertyChangedEventArgsCache. The event is left out of serialization, so a
 * deserialized instance has no listeners.
 */
namespace MelriZa.Model.Dtos.Features.CreationOperation
{
    using System;
    using System.ComponentModel;
    using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
    using MelriZa.Enums.MainStructure;
    using MelriZa.Enums.Modes;
    using MelriZa.Model.Dtos.Storage;

    /// <summary>
    /// Settings for creating frames (doors and windows) in walls.
    /// </summary>
    [Serializable]
    public class FramesCreationData : IFramesCreationData,
                                      IOperationData,
                                      INotifyPropertyChanged
    {
        private SourceElements _sourceElements;

        /// <summary>
        /// A new instance starts with Doors, value 0; Door is the same member, so setting one over
        /// the other raises nothing.
        /// </summary>
        private FrameMode _frameMode;

        /// <summary>
        /// Starts at Equidistant, the first member.
        /// </summary>
        private FramePlacementMode _placementMode;

        /// <summary>
        /// Starts at Picking, the first member.
        /// </summary>
        private CreationByRetrievalMode _creationByRetrievalMode;

        /// <summary>
        /// The three parameter fields stay null until assigned, and the setters accept null.
        /// </summary>
        private ParameterData<double> _elevationParam;

        private ParameterData<double> _horizontalOffsetParam;

        private ParameterData<int> _numberOfFramesParam;

        private string _typeName;

        /// <summary>
        /// Three states: true, false, or null, which is also the starting value.
        /// </summary>
        private bool? _isInsertionDimensionLocked;

        private bool? _isInteriorFacingExternal;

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

        public FrameMode FrameMode
        {
            get => this._frameMode;
            set
            {
                if (this._frameMode == value)
                    return;

                this._frameMode = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.FrameMode);
            }
        }

        public FramePlacementMode PlacementMode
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

        public CreationByRetrievalMode CreationByRetrievalMode
        {
            get => this._creationByRetrievalMode;
            set
            {
                if (this._creationByRetrievalMode == value)
                    return;

                this._creationByRetrievalMode = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.CreationByRetrievalMode);
            }
        }

        public ParameterData<double> ElevationParam
        {
            get => this._elevationParam;
            set
            {
                // Static Equals treats two nulls as equal and a null against a value as different.
                // Otherwise it defers to the stored instance's Equals, which is reference identity
                // unless ParameterData overrides it.
                if (Equals(this._elevationParam, value))
                    return;

                this._elevationParam = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.ElevationParam);
            }
        }

        public ParameterData<double> HorizontalOffsetParam
        {
            get => this._horizontalOffsetParam;
            set
            {
                if (Equals(this._horizontalOffsetParam, value))
                    return;

                this._horizontalOffsetParam = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.HorizontalOffsetParam);
            }
        }

        public ParameterData<int> NumberOfFramesParam
        {
            get => this._numberOfFramesParam;
            set
            {
                if (Equals(this._numberOfFramesParam, value))
                    return;

                this._numberOfFramesParam = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.NumberOfFramesParam);
            }
        }

        public string TypeName
        {
            get => this._typeName;
            set
            {
                // Ordinal comparison is case-sensitive, so changing "Door" to "door" raises the
                // event. Null to null does not raise it, but null to "" does.
                if (string.Equals(this._typeName, value, StringComparison.Ordinal))
                    return;

                this._typeName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.TypeName);
            }
        }

        public bool? IsInsertionDimensionLocked
        {
            get => this._isInsertionDimensionLocked;
            set
            {
                // Lifted == on bool? gives null == null as true, so no event fires. null == false
                // is false, so going from unset to false raises the event.
                if (this._isInsertionDimensionLocked == value)
                    return;

                this._isInsertionDimensionLocked = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.IsInsertionDimensionLocked);
            }
        }

        public bool? IsInteriorFacingExternal
        {
            get => this._isInteriorFacingExternal;
            set
            {
                if (this._isInteriorFacingExternal == value)
                    return;

                this._isInteriorFacingExternal = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.IsInteriorFacingExternal);
            }
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // The handler is read into a local so it cannot turn null between the check and the
            // call.
            PropertyChangedEventHandler propertyChangedEventHandler = this.PropertyChanged;
            if (propertyChangedEventHandler == null)
                return;

            propertyChangedEventHandler(this, eventArgs);
        }
    }
}
