/*
 * Settings for creating walls: continuous creation, the four join and room-bounding flags also
 * declared in IWallsAllowanceData, type name, placement mode, an optional target side, a
 * lock-to-level height and an elevation.
 */
using MelriZa.Enums;
using MelriZa.Enums.Host;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Storage;

namespace MelriZa.Abstractions.Interfaces.Model.Data.Operation
{
    /// <summary>
    /// Walls Creation data interface.
    /// </summary>
    public interface IWallsCreationData
    {
        bool IsCreateContinuousWalls { get; set; }

        bool IsJoinGeometryAllowed { get; set; }
        
        bool IsJoinEndAllowed { get; set; }
        
        bool IsMiterJoinAllowed { get; set; }
        
        bool IsRoomBoundingAllowed { get; set; }

        string TypeName { get; set; }

        PlacementMode PlacementMode { get; set; }

        /// <summary>
        /// Nullable, so the target side can be left unset.
        /// </summary>
        TargetSide? TargetSide { get; set; }

        LockToLevelParameterData<double> HeightParam { get; set; }

        ParameterData<double> ElevationParam { get; set; }
    }
}
