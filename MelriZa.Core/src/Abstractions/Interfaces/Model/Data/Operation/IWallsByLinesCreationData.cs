/*
 * Settings for creating walls from lines. They combine the usual wall creation settings (join
 * flags, type, placement, side, height, elevation) with conversion options: retrieval and
 * room-line modes, alignment tolerance, minimum and maximum wall width, rounding places and line
 * type. They also include follow-up steps: deleting the source lines, creating rooms with a
 * prefix, and adjusting wall types to width or function.
 */
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Storage;

namespace MelriZa.Abstractions.Interfaces.Model.Data.Operation
{
    /// <summary>
    /// WallsByFinishingLines ConversionCreation data interface.
    /// </summary>
    public interface IWallsByLinesCreationData
    {
        bool IsCreateContinuousWalls { get; set; }

        bool IsJoinGeometryAllowed { get; set; }
        
        bool IsJoinEndAllowed { get; set; }
        
        bool IsMiterJoinAllowed { get; set; }
        
        bool IsRoomBoundingAllowed { get; set; }

        string TypeName { get; set; }

        PlacementMode PlacementMode { get; set; }

        TargetSide? TargetSide { get; set; }

        LockToLevelParameterData<double> HeightParam { get; set; }

        ParameterData<double> ElevationParam { get; set; }

        CreationByRetrievalMode CreationByRetrievalMode { get; set; }

        CreationByRoomLinesMode CreationByRoomLinesMode { get; set; }

        ParameterData<double> AlignmentToleranceParam { get; set; }

        ParameterData<double> MinWallWidthParam { get; set; }

        ParameterData<double> MaxWallWidthParam { get; set; }

        ParameterData<int> RoundingPlacesParam { get; set; }

        LineType LineType { get; set; }

        bool DeleteLinesAfterWallsCreation { get; set; }

        bool IsByAxis { get; set; }

        bool IsLongestLineReference { get; set; }

        bool AdjustWallTypeToWidth { get; set; }

        bool CreateRoomsAfterwards { get; set; }

        bool AdjustWallTypeToFunction { get; set; }

        /// <summary>
        /// Used together with CreateRoomsAfterwards; IRoomsCreationData declares the same property.
        /// </summary>
        string RoomPrefix { get; set; }
    }
}
