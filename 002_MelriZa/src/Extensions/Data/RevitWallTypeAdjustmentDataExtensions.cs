using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Model.Data.Operation;
using MelriZa.Model.Dtos.Features.Base;

namespace MelriZa.Extensions.Data;

internal static class RevitWallTypeAdjustmentDataExtensions
{
    internal static RevitWallTypeAdjustmentData GetRevitClass(this IWallTypeAdjustmentData baseData)
    {
        if (baseData is RevitWallTypeAdjustmentData revitData)
        {
            return revitData;
        }

        revitData = new RevitWallTypeAdjustmentData();
        revitData.CopyPropertyValues(baseData);
        // Runs after the copy so that a parameter-derived height replaces the copied
        // ComputationHeight.
        revitData.SetPropertiesByParamValues();
        return revitData;
    }

    internal static void SetPropertiesByParamValues(this RevitWallTypeAdjustmentData operationData)
    {
        // All access goes through the WallTargetSideOperationData view, so the base class's
        // ComputationHeightParam is read even if this type declares its own.
        if (((WallTargetSideOperationData)operationData).ComputationHeightParam != null)
        {
            operationData.ComputationHeight = ((WallTargetSideOperationData)operationData).ComputationHeightParam.IsGlobal ? 
                ((WallTargetSideOperationData)operationData).ComputationHeightParam.InternalGlobalValue : 
                ((WallTargetSideOperationData)operationData).ComputationHeightParam.InternalValue;
        }
    }

    internal static RevitWallTypeAdjustmentData Clone(this RevitWallTypeAdjustmentData thisData)
    {
        var clone = new RevitWallTypeAdjustmentData();
        clone.CopyPropertyValues(thisData);
        return clone;
    }

    internal static void CopyPropertyValues(
        this RevitWallTypeAdjustmentData thisData, RevitWallTypeAdjustmentData sourceData)
    {
        ((WallTargetSideOperationData)thisData).SourceElements = ((WallTargetSideOperationData)sourceData).SourceElements;
        ((WallTargetSideOperationData)thisData).TargetSide = ((WallTargetSideOperationData)sourceData).TargetSide;
        ((WallTargetSideOperationData)thisData).ComputationHeightParam = ((WallTargetSideOperationData)sourceData).ComputationHeightParam;
        // This flag belongs only to the adjustment data and is not part of the base target-side
        // copy.
        thisData.IsFlipReversedExternalWallsAllowed = sourceData.IsFlipReversedExternalWallsAllowed;
        // The height is copied as stored and is not recomputed from the parameter; call
        // SetPropertiesByParamValues to refresh it.
        thisData.ComputationHeight = sourceData.ComputationHeight;
    }
}
