/*
 * Adds one flag to the wall-side settings it inherits. Changes to the flag are reported through
 * the base class's RaisePropertyChanged rather than through an event declared here.
 */
namespace MelriZa.Model.Dtos.Features.EditionOperation
{
    using System;
    using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
    using MelriZa.Model.Dtos.Features.Base;

    /// <summary>
    /// Settings for adjusting wall types to their function; the side and the computation height
    /// come from WallTargetSideOperationData.
    /// </summary>
    [Serializable]
    public class WallTypeAdjustmentData : WallTargetSideOperationData,
                                          IWallTypeAdjustmentData,
                                          IOperationData
    {
        private bool _isFlipReversedExternalWallsAllowed;

        public bool IsFlipReversedExternalWallsAllowed
        {
            get => this._isFlipReversedExternalWallsAllowed;
            set
            {
                if (this._isFlipReversedExternalWallsAllowed == value)
                    return;

                this._isFlipReversedExternalWallsAllowed = value;
                // The value is stored before the notification, so whoever RaisePropertyChanged
                // reaches reads the new flag. An equal value returns earlier and raises nothing.
                this.RaisePropertyChanged(PropertyChangedEventArgsCache.IsFlipReversedExternalWallsAllowed);
            }
        }
    }
}
