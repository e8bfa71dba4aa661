/*
 * Holds the source elements and the optional side of the target wall that a wall operation works
 * on, plus a computed height.
 */
using MelriZa.Enums.MainStructure;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Enums;

namespace MelriZa.Model.Data.Operation;

internal class RevitWallTargetSideOperationData : IWallTargetSideOperationData
{
    /// <inheritdoc/>
    public SourceElements SourceElements { get; set; }

    /// <inheritdoc/>
    public TargetSide? TargetSide { get; set; }

    /// <summary>
    /// Wraps the height as parameter data, while ComputationHeight below keeps a raw double;
    /// nothing in this class keeps the two in step.
    /// </summary>
    public ParameterData<double> ComputationHeightParam { get; set; }

    /// <summary>
    /// Height of the wall finishes computed
    /// </summary>
    internal double ComputationHeight { get; set; }
}
