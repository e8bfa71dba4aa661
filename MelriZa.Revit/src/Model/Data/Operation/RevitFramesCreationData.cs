/*
 * Extends the shared frames creation data with Revit values: the frame family type, its elevation
 * and horizontal offset, and the ids of global parameters that can drive those two values.
 */
using MelriZa.Model.Dtos.Features.CreationOperation;

namespace MelriZa.Model.Data.Operation;

internal class RevitFramesCreationData : FramesCreationData
{
    internal FamilySymbol FrameType { get; set; }

    internal double Elevation { get; set; }

    internal double HorizontalOffset { get; set; }

    internal ElementId ElevationGlobalParamId { get; set; }

    internal ElementId HorizontalOffsetGlobalParamId { get; set; }

    /// <summary>
    /// Starts at zero when no count is set.
    /// </summary>
    internal int NumberOfFrames { get; set; } = 0;
}
