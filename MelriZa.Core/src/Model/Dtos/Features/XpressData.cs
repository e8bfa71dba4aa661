/*
 * Holds the express view's choices as notifying state: the finish mode, which wall location lines
 * limit floor and ceiling outlines, the wall type, material and room level names, five on/off
 * switches, and three numeric parameters. Every setter follows one pattern. It compares the
 * incoming value with its field and returns early when they are equal. Otherwise it stores the
 * value and raises the change through the inherited OnPropertyChanged. Listeners therefore only
 * hear about real changes, and repeated sets of the same value from a binding do nothing.
 */
namespace MelriZa.Model.Dtos.Features
{
    using System;
    using MelriZa.Abstractions.Interfaces.Model.Data;
    using MelriZa.Enums.Host;
    using MelriZa.Enums.Modes;
    using MelriZa.Model.Dtos.Features.Listing;
    using MelriZa.Model.Dtos.Storage;

    /// <summary>
    /// Settings of the express view, which builds walls, finishes, floors and ceilings from rooms
    /// in one go.
    /// </summary>
    [Serializable]
    public class XpressData : ListingData,
                              IMainControlData
    {
        /// <summary>
        /// Backing fields start at their defaults (enums at 0, strings and parameters null,
        /// switches false) until a setter or deserialization fills them.
        /// </summary>
        private WallFinishMode _wallFinishMode;

        private TLWallLocationLine _ceilingOutlineLimit;

        private TLWallLocationLine _floorOutlineLimit;

        private string _externalMaterialName;

        private string _externalWallTypeName;

        private string _wallTypeName;

        private string _roomLevelName;

        private bool _isCreateContinuousWalls;

        private bool _isJoinGeometryAllowed;

        private bool _isTypeRenamingAllowed;

        private bool _preventCurtainWallOffset;

        private bool _shouldCreateParts;

        /// <summary>
        /// The three parameter fields hold separate objects that this class never creates, so they
        /// stay null until assigned.
        /// </summary>
        private ParameterData<double> _layerThicknessParam;

        private ParameterData<double> _wallElevationParam;

        /// <summary>
        /// Only height uses the lock-to-level variant, so only it carries the locked flag, level
        /// name and remembered locked and unlocked values; elevation and layer thickness are plain
        /// parameters.
        /// </summary>
        private LockToLevelParameterData<double> _wallHeightParam;

        public WallFinishMode WallFinishMode
        {
            get => this._wallFinishMode;
            set
            {
                // Enum values compare with ==, so reassigning the current mode raises nothing.
                if (this._wallFinishMode == value)
                    return;

                this._wallFinishMode = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.WallFinishMode);
            }
        }

        public TLWallLocationLine CeilingOutlineLimit
        {
            get => this._ceilingOutlineLimit;
            set
            {
                // Ceiling and floor limits are independent fields; changing one never touches or
                // notifies the other.
                if (this._ceilingOutlineLimit == value)
                    return;

                this._ceilingOutlineLimit = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.CeilingOutlineLimit);
            }
        }

        public TLWallLocationLine FloorOutlineLimit
        {
            get => this._floorOutlineLimit;
            set
            {
                if (this._floorOutlineLimit == value)
                    return;

                this._floorOutlineLimit = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.FloorOutlineLimit);
            }
        }

        public string ExternalMaterialName
        {
            get => this._externalMaterialName;
            set
            {
                // Ordinal comparison matches exact characters with no case folding: "Brick" to
                // "brick" counts as a change, null to null does not, and null to "" does, so
                // clearing by empty string raises ExternalMaterialName.
                if (string.Equals(this._externalMaterialName, value, StringComparison.Ordinal))
                    return;

                this._externalMaterialName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.ExternalMaterialName);
            }
        }

        public string ExternalWallTypeName
        {
            get => this._externalWallTypeName;
            set
            {
                if (string.Equals(this._externalWallTypeName, value, StringComparison.Ordinal))
                    return;

                this._externalWallTypeName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.ExternalWallTypeName);
            }
        }

        public string WallTypeName
        {
            get => this._wallTypeName;
            set
            {
                // WallTypeName and ExternalWallTypeName are stored apart; setting one never copies
                // into the other.
                if (string.Equals(this._wallTypeName, value, StringComparison.Ordinal))
                    return;

                this._wallTypeName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.WallTypeName);
            }
        }

        public string RoomLevelName
        {
            get => this._roomLevelName;
            set
            {
                // RoomLevelName is a free string; this setter does not check it against any list
                // of existing levels.
                if (string.Equals(this._roomLevelName, value, StringComparison.Ordinal))
                    return;

                this._roomLevelName = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.RoomLevelName);
            }
        }

        public bool IsCreateContinuousWalls
        {
            get => this._isCreateContinuousWalls;
            set
            {
                // A switch raises only on a real flip; setting true over true is a no-op.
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

        public bool IsTypeRenamingAllowed
        {
            get => this._isTypeRenamingAllowed;
            set
            {
                if (this._isTypeRenamingAllowed == value)
                    return;

                this._isTypeRenamingAllowed = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.IsTypeRenamingAllowed);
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

        public bool ShouldCreateParts
        {
            get => this._shouldCreateParts;
            set
            {
                if (this._shouldCreateParts == value)
                    return;

                this._shouldCreateParts = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.ShouldCreateParts);
            }
        }

        public ParameterData<double> LayerThicknessParam
        {
            get => this._layerThicknessParam;
            set
            {
                // object.Equals is true for two nulls or the same instance, and otherwise defers
                // to the parameter object's own Equals. Replacing the object raises
                // LayerThicknessParam. Editing Value inside the current object goes through that
                // object's own notification and never reaches this setter.
                if (Equals(this._layerThicknessParam, value))
                    return;

                this._layerThicknessParam = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.LayerThicknessParam);
            }
        }

        public ParameterData<double> WallElevationParam
        {
            get => this._wallElevationParam;
            set
            {
                if (Equals(this._wallElevationParam, value))
                    return;

                this._wallElevationParam = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.WallElevationParam);
            }
        }

        public LockToLevelParameterData<double> WallHeightParam
        {
            get => this._wallHeightParam;
            set
            {
                // Swapping in a new height object notifies here. Toggling IsLockedToLevel on the
                // current one is announced only by the height object itself.
                if (Equals(this._wallHeightParam, value))
                    return;

                this._wallHeightParam = value;
                this.OnPropertyChanged(PropertyChangedEventArgsCache.WallHeightParam);
            }
        }
    }
}
