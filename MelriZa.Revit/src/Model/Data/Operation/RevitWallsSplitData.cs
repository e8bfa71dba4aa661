/*
 * Adds a wall type, a height offset and a vertical gap to the shared walls split data, and
 * declares the walls allowance interface.
 */
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Model.Dtos.Features.EditionOperation;

namespace MelriZa.Model.Data.Operation;

internal class RevitWallsSplitData : WallsSplitData, IWallsAllowanceData
{
    /// <inheritdoc/>
    internal WallType WallType { get; set; }

    /// <inheritdoc/>
    internal double HeightOffset { get; set; }

    /// <inheritdoc/>
    internal double VerticalGap { get; set; }
}
