/*
 * Extends the shared wall-creation settings for building walls from lines, matching the three
 * interfaces it implements. It also carries options for converting lines and for creating rooms
 * afterwards. Its fields cover retrieval and room-line modes, tolerance, minimum and maximum
 * width, rounding parameter objects, a line type, several behaviour flags and a room name prefix.
 * Like its sibling for wall finishes, it declares no event and routes every change through the
 * protected OnPropertyChanged of WallsCreationData, returning early when a value has not changed.
 */
namespace MelriZa.Model.Dtos.Features.CreationOperation
{
    using System;
    using System.Runtime.CompilerServices;
    using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
    using MelriZa.Enums;
    using MelriZa.Enums.Modes;
    using MelriZa.Model.Dtos.Features.Base;
    using MelriZa.Model.Dtos.Storage;

    /// <summary>
    /// The attribute is repeated because SerializableAttribute does not pass to derived classes.
    /// With it, the base fields and these fields are serialized together.
    /// </summary>
    [Serializable]
    public class WallsByLinesCreationData : WallsCreationData,
                                            IWallsByLinesCreationData,
                                            ILinesConversionData,
                                            IRoomsCreationData
    {
        private CreationByRetrievalMode _creationByRetrievalMode;

        private CreationByRoomLinesMode _creationByRoomLinesMode;

        private ParameterData<double> _alignmentToleranceParam;

        /// <summary>
        /// Minimum and maximum widths are held as separate parameter objects. No setter here checks
        /// that the minimum stays at or below the maximum, so readers of these values cannot rely
        /// on that order.
        /// </summary>
        private ParameterData<double> _minWallWidthParam;

        private ParameterData<double> _maxWallWidthParam;

        private ParameterData<int> _roundingPlacesParam;

        private LineType _lineType;

        private bool _deleteLinesAfterWallsCreation;

        /// <summary>
        /// Plain bool fields default to false until set, so a new instance starts with every flag
        /// here turned off.
        /// </summary>
        private bool _isByAxis;

        private bool _isLongestLineReference;

        private bool _adjustWallTypeToWidth;

        private bool _createRoomsAfterwards;

        private bool _adjustWallTypeToFunction;

        /// <summary>
        /// Starts as null, so a prefix read before any assignment is null rather than empty.
        /// </summary>
        private string _roomPrefix;

        public CreationByRetrievalMode CreationByRetrievalMode
        {
            get => this._creationByRetrievalMode;
            set
            {
                if (this._creationByRetrievalMode == value)
                    return;

                this._creationByRetrievalMode = value;
                // Uses the same PropertyChangedEventArgsCache member as the sibling finishes
                // class, since both expose a property of this name.
                this.OnPropertyChanged(PropertyChangedEventArgsCache.CreationByRetrievalMode);
            }
        }

        public CreationByRoomLinesMode CreationByRoomLinesMode
        {
            get => this._creationByRoomLinesMode;
            set
            {
                if (this._creationByRoomLinesMode == value)
                    return;

                this._creationByRoomLinesMode = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.CreationByRoomLinesMode);
            }
        }

        public ParameterData<double> AlignmentToleranceParam
        {
            get => this._alignmentToleranceParam;
            set
            {
                // Replacing the tolerance object is the only way to notify. Editing values inside
                // the current object bypasses this setter.
                if (Equals(this._alignmentToleranceParam, value))
                    return;

                this._alignmentToleranceParam = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.AlignmentToleranceParam);
            }
        }

        public ParameterData<double> MinWallWidthParam
        {
            get => this._minWallWidthParam;
            set
            {
                // Static Equals yields true for one shared reference or for two nulls, and
                // otherwise defers to the type's Equals. Assigning a fresh object with equal
                // content raises the event unless the type overrides Equals.
                if (Equals(this._minWallWidthParam, value))
                    return;

                this._minWallWidthParam = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.MinWallWidthParam);
            }
        }

        public ParameterData<double> MaxWallWidthParam
        {
            get => this._maxWallWidthParam;
            set
            {
                if (Equals(this._maxWallWidthParam, value))
                    return;

                this._maxWallWidthParam = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.MaxWallWidthParam);
            }
        }

        public ParameterData<int> RoundingPlacesParam
        {
            get => this._roundingPlacesParam;
            set
            {
                // Same guard as the width parameters: only replacing the object with one that is
                // not Equals to the current one raises the event.
                if (Equals(this._roundingPlacesParam, value))
                    return;

                this._roundingPlacesParam = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.RoundingPlacesParam);
            }
        }

        public LineType LineType
        {
            get => this._lineType;
            set
            {
                if (this._lineType == value)
                    return;

                this._lineType = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.LineType);
            }
        }

        public bool DeleteLinesAfterWallsCreation
        {
            get => this._deleteLinesAfterWallsCreation;
            set
            {
                if (this._deleteLinesAfterWallsCreation == value)
                    return;

                this._deleteLinesAfterWallsCreation = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.DeleteLinesAfterWallsCreation);
            }
        }

        public bool IsByAxis
        {
            get => this._isByAxis;
            set
            {
                if (this._isByAxis == value)
                    return;

                this._isByAxis = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.IsByAxis);
            }
        }

        public bool IsLongestLineReference
        {
            get => this._isLongestLineReference;
            set
            {
                if (this._isLongestLineReference == value)
                    return;

                this._isLongestLineReference = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.IsLongestLineReference);
            }
        }

        public bool AdjustWallTypeToWidth
        {
            get => this._adjustWallTypeToWidth;
            set
            {
                if (this._adjustWallTypeToWidth == value)
                    return;

                this._adjustWallTypeToWidth = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.AdjustWallTypeToWidth);
            }
        }

        public bool CreateRoomsAfterwards
        {
            get => this._createRoomsAfterwards;
            set
            {
                if (this._createRoomsAfterwards == value)
                    return;

                this._createRoomsAfterwards = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.CreateRoomsAfterwards);
            }
        }

        public bool AdjustWallTypeToFunction
        {
            get => this._adjustWallTypeToFunction;
            set
            {
                if (this._adjustWallTypeToFunction == value)
                    return;

                this._adjustWallTypeToFunction = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.AdjustWallTypeToFunction);
            }
        }

        public string RoomPrefix
        {
            get => this._roomPrefix;
            set
            {
                // Ordinal comparison keeps null distinct from an empty prefix and counts "R"
                // versus "r" as a change, so each of these raises the event.
                if (string.Equals(this._roomPrefix, value, StringComparison.Ordinal))
                    return;

                this._roomPrefix = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.RoomPrefix);
            }
        }
    }
}
