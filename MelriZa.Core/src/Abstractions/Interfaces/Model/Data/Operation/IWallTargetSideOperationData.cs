/*
 * Settings for wall operations that act on one side: an optional target side and a computation
 * height parameter.
 */
using MelriZa.Enums;
using MelriZa.Enums.Host;
using MelriZa.Model.Dtos.Storage;

namespace MelriZa.Abstractions.Interfaces.Model.Data.Operation
{
    /// <summary>
    /// WallsTargetSideOperation data interface.
    /// </summary>
    public interface IWallTargetSideOperationData
    {
        TargetSide? TargetSide { get; set; }

        ParameterData<double> ComputationHeightParam { get; set; }
    }
}
