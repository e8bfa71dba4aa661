/*
 * Adds to the shared parts edition data an offset, a material and two boolean switches for the
 * parts operation.
 */
using MelriZa.Model.Dtos.Features.EditionOperation;
using MelriZa.Model.Dtos.Storage;

namespace MelriZa.Model.Data.Operation;

internal class RevitPartsEditionData : PartsEditionData
{
    internal double Offset { get; set; }

    internal Material Material { get; set; }

    internal bool IsPartOperationByBase { get; set; }

    internal bool IsDivideByHorizontalOffset { get; set; }
}
