/*
 * Converts any wall target-side operation data into the Revit-specific class and keeps its
 * ComputationHeight in step with its height parameter. GetRevitClass returns the object itself
 * when it already has the Revit type. Otherwise it copies the values into a new object and then
 * calls SetPropertiesByParamValues, which needs ComputationHeightParam to be copied first.
 */
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Model.Data.Operation;
using MelriZa.Model.Dtos.Features;
using MelriZa.Services;

namespace MelriZa.Extensions.Data;

internal static class RevitWallTargetSideOperationDataExtensions
{
    internal static RevitWallTargetSideOperationData GetRevitClass(this IWallTargetSideOperationData baseData, RevitDataRetriever retriever)
    {
        if (baseData is RevitWallTargetSideOperationData revitData)
        {
            return revitData;
        }

        revitData = new RevitWallTargetSideOperationData();
        revitData.CopyPropertyValues(baseData);
        // This runs after the copy, so when a parameter is present it, and not the copied
        // ComputationHeight, sets the final height.
        revitData.SetPropertiesByParamValues();
        return revitData;
    }

    internal static void SetPropertiesByParamValues(this RevitWallTargetSideOperationData operationData)
    {
        // With no parameter, ComputationHeight keeps the value it already holds.
        if (operationData.ComputationHeightParam != null)
        {
            // A global parameter supplies InternalGlobalValue, any other parameter supplies
            // InternalValue.
            operationData.ComputationHeight = operationData.ComputationHeightParam.IsGlobal ? 
                operationData.ComputationHeightParam.InternalGlobalValue : 
                operationData.ComputationHeightParam.InternalValue;
        }
    }

    internal static RevitWallTargetSideOperationData Clone(this RevitWallTargetSideOperationData thisData)
    {
        var clone = new RevitWallTargetSideOperationData();
        clone.CopyPropertyValues(thisData);
        return clone;
    }

    internal static void CopyPropertyValues(
        this RevitWallTargetSideOperationData thisData, RevitWallTargetSideOperationData sourceData)
    {
        // These are plain assignments, so reference-typed values are shared between the source and
        // the copy.
        thisData.SourceElements = sourceData.SourceElements;
        thisData.TargetSide = sourceData.TargetSide;
        thisData.ComputationHeightParam = sourceData.ComputationHeightParam;
        thisData.ComputationHeight = sourceData.ComputationHeight;
    }
}
