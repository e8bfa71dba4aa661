using MelriZa.Model.Dtos.Features.CreationOperation;

namespace MelriZa.Model.Data.Operation;

/// <summary>
/// Revit-side type, level and offsets added to the shared horizontal element creation settings.
/// </summary>
internal class RevitHorizontalElemsCreationData : HorizontalElemsCreationData
{
    internal ElementType HorizontalElemType { get; set; }

    internal Level Level { get; set; }

    internal double Elevation { get; set; }

    internal double OutlineOffset { get; set; }

    /// <summary>
    /// Guid of the global parameter that drives the <see cref="Elevation"/>
    /// </summary>
    internal ElementId ElevationGlobalParamId { get; set; }

    /// <summary>
    /// Guid of the global parameter that drives the <see cref="OutlineOffset"/>
    /// </summary>
    internal ElementId OutlineOffsetGlobalParamId { get; set; }

    /// <summary>
    /// All document levels
    /// </summary>
    internal HashSet<Level> AllProjectLevels { get; set; }
}
