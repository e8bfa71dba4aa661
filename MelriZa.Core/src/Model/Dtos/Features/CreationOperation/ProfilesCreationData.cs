/*
 * Holds the settings for adding profiles along walls: whether they add to or replace existing
 * ones, their elevation, offset from the wall and type name. The wall-side settings are inherited
 * from WallTargetSideOperationData. The class declares no event of its own, and every setter
 * reports a real change through the base class's RaisePropertyChanged, using an args object from
 * PropertyChangedEventArgsCache.
 */
namespace MelriZa.Model.Dtos.Features.CreationOperation
{
    using System;
    using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
    using MelriZa.Enums.Modes;
    using MelriZa.Model.Dtos.Features.Base;
    using MelriZa.Model.Dtos.Storage;

    /// <summary>
    /// Settings for creating profiles (cornices and reveals) on walls; the side and the computation
    /// height come from WallTargetSideOperationData.
    /// </summary>
    [Serializable]
    public class ProfilesCreationData : WallTargetSideOperationData,
                                        IProfilesCreationData,
                                        IWallTargetSideOperationData,
                                        IOperationData
    {
        /// <summary>
        /// Starts at Addition, value 0. Replace and Substitution are one member, so switching
        /// between them raises nothing.
        /// </summary>
        private PlacementMode _placementMode;

        private ParameterData<double> _elevationParam;

        private ParameterData<double> _offsetToWallParam;

        private string _typeName;

        public PlacementMode PlacementMode
        {
            get => this._placementMode;
            set
            {
                if (this._placementMode == value)
                    return;

                this._placementMode = value;
                this.RaisePropertyChanged(PropertyChangedEventArgsCache.PlacementMode);
            }
        }

        public ParameterData<double> ElevationParam
        {
            get => this._elevationParam;
            set
            {
                // Equal references or two nulls skip the notification, while a null set over a
                // value raises it.
                if (Equals(this._elevationParam, value))
                    return;

                this._elevationParam = value;
                this.RaisePropertyChanged(PropertyChangedEventArgsCache.ElevationParam);
            }
        }

        public ParameterData<double> OffsetToWallParam
        {
            get => this._offsetToWallParam;
            set
            {
                if (Equals(this._offsetToWallParam, value))
                    return;

                this._offsetToWallParam = value;
                this.RaisePropertyChanged(PropertyChangedEventArgsCache.OffsetToWallParam);
            }
        }

        public string TypeName
        {
            get => this._typeName;
            set
            {
                // Case-sensitive ordinal match, so a rename that only changes letter case still
                // notifies.
                if (string.Equals(this._typeName, value, StringComparison.Ordinal))
                    return;

                this._typeName = value;
                this.RaisePropertyChanged(PropertyChangedEventArgsCache.TypeName);
            }
        }
    }
}
