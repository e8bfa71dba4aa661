/*
 * Describes one frame to place on one target wall for one room. It holds the type and position
 * inputs, the ids of the global parameters that drive them, and slots for the created frame's id
 * and instance.
 */
using MelriZa.Enums.Host;

namespace MelriZa.Model.Data.Operation;

internal class SingleFrameCreationData
{
    internal Guid Id { get; set; }
    internal long RoomId { get; set; }
    internal HostObject TargetWall { get; set; }
    internal FamilySymbol FrameType { get; set; }
    internal double Elevation { get; set; }
    internal double HorizontalOffset { get; set; }
    /// <summary>
    /// Starts at zero when no count is set.
    /// </summary>
    internal int NumberOfFrames { get; set; } = 0;
    internal bool IsFromWallEndPoints { get; set; }
    /// <summary>
    /// Nullable, so null stands for a choice left unset, apart from true or false.
    /// </summary>
    internal bool? IsInteriorFacingExternal { get; set; }
    internal bool? IsInsertionDimensionLocked { get; set; }
    internal ElementId ElevationGlobalParamId { get; set; }
    internal ElementId HorizontalOffsetGlobalParamId { get; set; }
    /// <summary>
    /// Holds the created frame's id, kept beside the instance below.
    /// </summary>
    internal ElementId CreatedFrameId { get; set; }
    internal FamilyInstance CreatedFrame { get; set; }
}
