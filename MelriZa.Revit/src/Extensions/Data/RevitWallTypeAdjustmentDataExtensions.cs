/*
 * Converts generic wall type adjustment data into the Revit-specific class, reusing the instance
 * when it already has that type. Otherwise a new object receives the copied values, and then
 * ComputationHeight is recomputed from ComputationHeightParam. Clone builds a fresh object through
 * the same member-by-member copy.
 */
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Model.Data.Operation;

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
        // This must follow the copy, because it reads the parameter that the copy has just set.
        revitData.SetPropertiesByParamValues();
        return revitData;
    }

    internal static void SetPropertiesByParamValues(this RevitWallTypeAdjustmentData operationData)
    {
        // A null parameter leaves ComputationHeight unchanged.
        if (operationData.ComputationHeightParam != null)
        {
            // The parameter's IsGlobal flag picks InternalGlobalValue over InternalValue.
            operationData.ComputationHeight = operationData.ComputationHeightParam.IsGlobal ? 
                operationData.ComputationHeightParam.InternalGlobalValue : 
                operationData.ComputationHeightParam.InternalValue;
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
        // These are assignments, not deep copies: a clone shares any reference-typed value with
        // its source.
        thisData.SourceElements = sourceData.SourceElements;
        thisData.TargetSide = sourceData.TargetSide;
        thisData.ComputationHeightParam = sourceData.ComputationHeightParam;
        thisData.IsFlipReversedExternalWallsAllowed = sourceData.IsFlipReversedExternalWallsAllowed;
        thisData.ComputationHeight = sourceData.ComputationHeight;
    }
}
