/*
 * Settings for adjusting wall types: an optional target side, a computation height, and whether
 * reversed external walls may be flipped.
 */
using MelriZa.Enums;
using MelriZa.Enums.Host;
using MelriZa.Model.Dtos.Storage;

namespace MelriZa.Abstractions.Interfaces.Model.Data.Operation
{
    /// <summary>
    /// WallsTypeAdjustment data interface.
    /// </summary>
    public interface IWallTypeAdjustmentData
    {
        TargetSide? TargetSide { get; set; }

        ParameterData<double> ComputationHeightParam { get; set; }
        
        bool IsFlipReversedExternalWallsAllowed { get; set; }
    }
}
