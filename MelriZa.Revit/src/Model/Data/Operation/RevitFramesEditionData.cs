/*
 * Adds a vertical and a horizontal offset to the shared frames edition data; the class is public,
 * but both properties are internal.
 */
using MelriZa.Model.Dtos.Features.EditionOperation;

namespace MelriZa.Model.Data.Operation;

public class RevitFramesEditionData : FramesEditionData
{
    internal double VerticalOffset { get; set; }

    internal double HorizontalOffset { get; set; }
}
