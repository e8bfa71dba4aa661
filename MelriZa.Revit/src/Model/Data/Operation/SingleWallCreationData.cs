/*
 * Describes a single wall to create: its curve, type, base level id, optional top level, offsets
 * with their global parameter ids, height, source room id value, optional slant angle and optional
 * link instance id.
 */
using MelriZa.Enums;

namespace MelriZa.Model.Data.Operation;

internal class SingleWallCreationData
{
    internal Guid Id { get; set; }
    internal TargetSide? TargetSide { get; set; }
    internal Curve Curve { get; set; }
    internal WallType WallType { get; set; }
    internal ElementId LevelId { get; set; }
    /// <summary>
    /// Defaults to false, so a wall is not locked to TopLevel unless this is set.
    /// </summary>
    internal bool IsLockedToTopLevel { get; set; } = false;
    internal Level TopLevel { get; set; }
    internal double BaseOffset { get; set; }
    public double HeightOffset { get; set; }
    internal ElementId BaseOffsetGlobalParamId { get; set; }
    internal ElementId HeightOffsetGlobalParamId { get; set; }
    internal double ProperHeight { get; set; }
    internal long RoomIdValue { get; set; }
    internal bool IsRoomBoundingAllowed { get; set; }
    /// <summary>
    /// Null means no slant angle was given.
    /// </summary>
    internal double? SlantAngle { get; set; }
    /// <summary>
    /// Id values of the boundary elements the wall was built from.
    /// </summary>
    internal List<long> OriginalBoundaryIdValues { get; set; }
    internal ElementId LinkInstanceId { get; set; }
}
