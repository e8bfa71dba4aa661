/*
 * Settings for creating wall finishes. They cover four join and room-bounding flags and placement
 * data: target side, placement mode, a lock-to-level height, elevation and computation height.
 * They also cover creation modes and continuity, plus layer data for the finish type: thickness,
 * material, layer function, a thickness lock and whether the type may be renamed.
 */
using MelriZa.Enums;
using MelriZa.Enums.Host;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Storage;

namespace MelriZa.Abstractions.Interfaces.Model.Data.Operation
{
    /// <summary>
    /// Wall finishes Creation data interface.
    /// </summary>
    public interface IWallFinishesCreationData
    {
        bool IsJoinGeometryAllowed { get; set; }

        bool IsJoinEndAllowed { get; set; }

        bool IsMiterJoinAllowed { get; set; }

        bool IsRoomBoundingAllowed { get; set; }

        /// <summary>
        /// Nullable, so null means no side is set.
        /// </summary>
        TargetSide? TargetSide { get; set; }

        ParameterData<double> ComputationHeightParam { get; set; }

        string TypeName { get; set; }

        PlacementMode PlacementMode { get; set; }

        LockToLevelParameterData<double> HeightParam { get; set; }
        
        ParameterData<double> ElevationParam { get; set; }

        bool IsCreateContinuousWalls { get; set; }
        
        WallFinishMode Mode { get; set; }

        CreationByRetrievalMode CreationByRetrievalMode { get; set; }

        ParameterData<double> LayerThicknessParam { get; set; }

        string MaterialName { get; set; }

        TLLayerFunction LayerFunction { get; set; }

        bool IsLockedLayerThickness { get; set; }

        bool IsTypeRenamingAllowed { get; set; }
    }
}
