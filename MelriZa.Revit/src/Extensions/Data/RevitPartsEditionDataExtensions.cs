/*
 * Turns generic parts-edition settings into the Revit-specific data object and derives its
 * Revit-side values. GetRevitClass returns an existing Revit instance as is. Otherwise it fills a
 * new instance from the base data and then resolves the replacement material, the two location
 * flags and the signed offset, in that order. The order matters because SetPropertiesByParamValues
 * reads the flags set by the step before it. Clone builds a copy through CopyPropertyValues.
 */
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using System.Linq;
using Autodesk.Revit.DB;
using MelriZa.Enums.Modes;
using MelriZa.Services;
using MelriZa.Model.Data.Operation;

namespace MelriZa.Extensions.Data;

internal static class RevitPartsEditionDataExtensions
{
    internal static RevitPartsEditionData GetRevitClass(
        this IPartsEditionData baseData,
        RevitDataRetriever retriever)
    { 
        // An object that already has the Revit type skips every derivation step, so its offset is
        // not negated a second time.
        if(baseData is RevitPartsEditionData revitData)
        {
            return revitData;
        }

        revitData = new();

        // Keep this order: the flags set by SetLocationBasedStatusProperties are read by
        // SetPropertiesByParamValues.
        revitData.CopyPropertyValues(baseData);
        revitData.SetMaterial(retriever);
        revitData.SetLocationBasedStatusProperties();
        revitData.SetPropertiesByParamValues();

        return revitData;
    }

    internal static void SetMaterial(
        this RevitPartsEditionData operationData,
        RevitDataRetriever retriever)
    {
        // With no retriever or no replacement name, Material keeps whatever value it already had.
        if(retriever == null || operationData.ReplacementMaterialName == null)
        {
            return;
        }

        // Takes the first local material whose name matches exactly; if nothing matches or the
        // list is null, Material becomes null.
        operationData.Material = retriever.GetLocalMaterials()?.FirstOrDefault(t => t?.Name == operationData.ReplacementMaterialName);
    }

    /// <summary>
    /// Both flags come only from the location and edge modes. OffsetFromBaseByFractionUnits sets both flags.
    /// </summary>
    internal static void SetLocationBasedStatusProperties(this RevitPartsEditionData operationData)
    {
        // For example, OffsetFromBaseByHorizontalFractionUnits alone makes only
        // IsDivideByHorizontalOffset true, while a DividingEdgeMode of CustomPlaneBased makes only
        // IsPartOperationByBase true.
        operationData.IsPartOperationByBase =
            operationData.LocationMode == LocationMode.Base ||
            operationData.DividingEdgeMode == DividingEdgeMode.ReferenceAndCustomPlaneBased ||
            operationData.DividingEdgeMode == DividingEdgeMode.CustomPlaneBased ||
            operationData.LocationMode == LocationMode.OffsetFromBaseByVectorUnits ||
            operationData.LocationMode == LocationMode.OffsetFromBaseByFractionUnits;

        operationData.IsDivideByHorizontalOffset =
            operationData.LocationMode == LocationMode.OffsetFromBaseByHorizontalFractionUnits ||
            operationData.LocationMode == LocationMode.OffsetFromBaseByFractionUnits;
    }

    internal static void SetPropertiesByParamValues(this RevitPartsEditionData operationData)
    {
        // Without an offset parameter, Offset is left unchanged.
        if(operationData.OffsetParam == null)
        {
            return;
        }

        // The sign can be flipped only when both flags agree, both false or both true; with
        // exactly one flag set, the parameter keeps its sign.
        if(
            (!operationData.IsPartOperationByBase && !operationData.IsDivideByHorizontalOffset) ||
            (operationData.IsPartOperationByBase && operationData.IsDivideByHorizontalOffset)
        )
        {
            if(
                operationData.SelectionMode == RetrievalMode.Negative && 
                operationData.OperationMode != PartsOperationMode.OffsetOnly
            )
            {
                // All four value forms are negated together so that whichever one is read later
                // carries the same sign; the parameter is changed in place, so running this twice
                // restores the original sign.
                operationData.OffsetParam.Value = -operationData.OffsetParam.Value;
                operationData.OffsetParam.InternalValue = -operationData.OffsetParam.InternalValue;
                operationData.OffsetParam.GlobalValue = -operationData.OffsetParam.GlobalValue;
                operationData.OffsetParam.InternalGlobalValue = -operationData.OffsetParam.InternalGlobalValue;
            }
        }

        // Offset uses the internal form, global or local according to IsGlobal; for example,
        // IsGlobal false with InternalValue 0.5 gives 0.5, or -0.5 after the negation above.
        operationData.Offset = operationData.OffsetParam.IsGlobal ? 
            operationData.OffsetParam.InternalGlobalValue : operationData.OffsetParam.InternalValue;
    }

    /// <summary>
    /// Derived values are copied across rather than recomputed.
    /// </summary>
    internal static RevitPartsEditionData Clone(this RevitPartsEditionData thisData)
    {
        var newData = new RevitPartsEditionData();

        newData.CopyPropertyValues(thisData);

        return newData;
    }

    /// <summary>
    /// Assigns all thirteen members, including the derived Offset, Material and both flags, so the
    /// target needs no further derivation.
    /// </summary>
    internal static void CopyPropertyValues(this RevitPartsEditionData thisData, RevitPartsEditionData sourceData)
    {
        thisData.SourceElements = sourceData.SourceElements;
        thisData.Edition = sourceData.Edition;
        thisData.DividingEdgeMode = sourceData.DividingEdgeMode;
        thisData.OperationMode = sourceData.OperationMode;
        thisData.SelectionMode = sourceData.SelectionMode;
        thisData.LocationMode = sourceData.LocationMode;
        thisData.OffsetParam = sourceData.OffsetParam;
        thisData.PartMaterialName = sourceData.PartMaterialName;
        thisData.ReplacementMaterialName = sourceData.ReplacementMaterialName;
        thisData.Offset = sourceData.Offset;
        thisData.Material = sourceData.Material;
        thisData.IsPartOperationByBase = sourceData.IsPartOperationByBase;
        thisData.IsDivideByHorizontalOffset = sourceData.IsDivideByHorizontalOffset;
    }
}
