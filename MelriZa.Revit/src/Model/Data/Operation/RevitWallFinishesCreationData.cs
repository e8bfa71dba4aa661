/*
 * Carries the Revit inputs for creating wall finishes. It extends the shared wall finishes
 * creation data and fills the members of the Revit walls creation interface: creation and top
 * levels, wall type, offsets, heights and their global parameter ids. On top of these it adds the
 * finish layer's material, function and thickness.
 */
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Enums.Host;

namespace MelriZa.Model.Data.Operation;

internal class RevitWallFinishesCreationData : WallFinishesCreationData, IRevitWallsCreationData
{
    /// <inheritdoc/>
    public Level CreationLevel { get; set; }

    /// <inheritdoc/>
    public WallType WallType { get; set; }

    /// <inheritdoc/>
    public Level TopLevel { get; set; }

    /// <inheritdoc/>
    public double BaseOffset { get; set; }

    /// <inheritdoc/>
    public double HeightOffset { get; set; }

    /// <inheritdoc/>
    public double ProperHeight { get; set; }

    /// <inheritdoc/>
    public ElementId BaseOffsetGlobalParamId { get; set; }

    /// <inheritdoc/>
    public ElementId HeightOffsetGlobalParamId { get; set; }

    /// <summary>
    /// Lookup from one level to another, filled by whoever builds this object; no rule on how keys
    /// and values pair is enforced here.
    /// </summary>
    public Dictionary<Level, Level> LevelAboveToLevel { get; set; }

    public Material Material { get; set; }

    /// <summary>
    /// Uses the Revit layer function enum, so the value is one of its members.
    /// </summary>
    public MaterialFunctionAssignment RevitLayerFunction { get; set; }

    /// <summary>
    /// Plain double with no range check.
    /// </summary>
    public double LayerThickness { get; set; }

    /// <summary>
    /// Height of the wall finishes computed
    /// </summary>
    public double ComputationHeight { get; set; }

    /// <summary>
    /// Stored as a set, so the same level can't appear twice.
    /// </summary>
    public HashSet<Level> AllProjectLevels { get; set; }
}
