/*
 * Holds the same Revit members as the walls-by-lines data but derives from the base walls creation
 * data. Both implement IRevitWallsCreationData, so code typed on that interface can take either
 * one.
 */
using MelriZa.Enums.Host;
using MelriZa.Model.Dtos.Features.Base;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;

namespace MelriZa.Model.Data.Operation;

internal class RevitWallsCreationData : WallsCreationData, IRevitWallsCreationData
{
    public Level CreationLevel { get; set; }
    public WallType WallType { get; set; }
    public Level TopLevel { get; set; }
    public double BaseOffset { get; set; }
    public double HeightOffset { get; set; }
    public double ProperHeight { get; set; }

    /// <summary>
    /// Angle tolerance to consider a wall is oriented in the same direction of a base line
    /// </summary>
    public double AlignmentTolerance { get; set; }

    /// <summary>
    /// MinWidth and MaxWidth bound a width range; this class does not check their order.
    /// </summary>
    public double MinWidth { get; set; }
    public double MaxWidth { get; set; }

    public ElementId BaseOffsetGlobalParamId { get; set; }
    public ElementId HeightOffsetGlobalParamId { get; set; }
    public Dictionary<Level, Level> LevelAboveToLevel { get; set; }
    public HashSet<Level> AllProjectLevels { get; set; }
}
