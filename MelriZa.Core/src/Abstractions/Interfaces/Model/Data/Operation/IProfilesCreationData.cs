/*
 * Settings for creating profiles: a target side, placement mode, type name, and double parameter
 * holders for elevation, offset to wall and computation height.
 */
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Storage;

namespace MelriZa.Abstractions.Interfaces.Model.Data.Operation
{
    /// <summary>
    /// Profiles Creation data interface (FinishingLines).
    /// </summary>
    public interface IProfilesCreationData
    {
        /// <summary>
        /// Nullable, so the target side can be left unset.
        /// </summary>
        TargetSide? TargetSide { get; set; }

        PlacementMode PlacementMode { get; set; }
        
        ParameterData<double> ElevationParam { get; set; }

        ParameterData<double> OffsetToWallParam { get; set; }

        ParameterData<double> ComputationHeightParam { get; set; }

        string TypeName { get; set; }
    }
}
