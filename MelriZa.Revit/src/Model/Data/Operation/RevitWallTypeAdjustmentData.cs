using MelriZa.Model.Dtos.Features.EditionOperation;

namespace MelriZa.Model.Data.Operation;

/// <summary>
/// Adds the computed height to the shared wall type adjustment settings.
/// </summary>
internal class RevitWallTypeAdjustmentData : WallTypeAdjustmentData
{
    /// <summary>
    /// Height of the wall finishes computed
    /// </summary>
    internal double ComputationHeight { get; set; }
}
