using Autodesk.Revit.DB;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Model.Data.Operation;
using MelriZa.Services;

namespace MelriZa.Extensions.Data;
/// <summary> Extension utilities for <see cref="RevitWallsSplitData"/> class. </summary>
internal static class RevitWallsSplitDataExtensions
{
    /// <summary> 
    /// Gets <see cref="RevitWallsSplitData"/> type or 
    ///     throws exception if is another type or something went wrong.
    /// </summary>
    internal static RevitWallsSplitData GetRevitClass(
        this IWallsSplitData baseData, RevitDataRetriever? retriever)
    {
        // An object that is already the Revit type is returned as the same instance, without
        // looking up the type or parameter values again.
        if (baseData is RevitWallsSplitData revitData)
            return revitData;

        // Split data has no levels, so there is no level or height step. Only the wall type and
        // the parameter values are resolved.
        revitData = new();
        revitData.CopyPropertyValues(baseData);

        // The wall type must be resolved after the copy, because it reads the copied TypeName.
        revitData.SetWallType(retriever);

        revitData.SetPropertiesByParamValues();

        return revitData;
    }

    /// <summary> Sets <see cref="RevitWallsSplitData.WallType"/> property to a wall local version. </summary>
    internal static void SetWallType(
        this RevitWallsSplitData operationData, RevitDataRetriever? retriever)
    {
        if (retriever is null) return;

        // The family part is removed because local wall types are compared by type name alone. If
        // there is no match, WallType becomes null.
        var typeMinusFamilyName = operationData.TypeName?.GetTypeNameMinusFamilyName();
        if (typeMinusFamilyName is not null)
            operationData.WallType = retriever.GetLocalWallTypesData()
                ?.FirstOrDefault(d => d.WallType?.Name == typeMinusFamilyName)?.WallType;
    }


    /// <summary> 
    /// Sets property value to parameter <see cref="ParameterData{T}.InternalGlobalValue"/> if it 
    ///     <see cref="ParameterData{T}.IsGlobal"/> and <see cref="ParameterData{T}.InternalValue"/> if not.
    /// </summary>
    internal static void SetPropertiesByParamValues(this RevitWallsSplitData operationData)
    {
        // Each value changes only when its parameter exists. Otherwise the copied value stays.
        if (operationData.HeightParam is not null)
            operationData.HeightOffset = operationData.HeightParam.IsGlobal ?
                operationData.HeightParam.InternalGlobalValue : operationData.HeightParam.InternalValue;

        if (operationData.VerticalGapParam is not null)
            operationData.VerticalGap = operationData.VerticalGapParam.IsGlobal ?
                operationData.VerticalGapParam.InternalGlobalValue : operationData.VerticalGapParam.InternalValue;
    }



    #region --- Clone ---

    /// <summary> 
    /// Clones current <see cref="IWallsSplitData"/> class to 
    ///     <see cref="RevitWallsSplitData"/> type. 
    /// </summary>
    internal static RevitWallsSplitData Clone(this RevitWallsSplitData thisData)
    {
        RevitWallsSplitData retData = new();
        // This is a shallow copy. Source elements and parameter objects stay shared with the
        // source.
        retData.CopyPropertyValues(thisData);
        return retData;
    }
    internal static void CopyPropertyValues(
        this RevitWallsSplitData thisData, RevitWallsSplitData sourceData)
    {
        // Only the stored settings are copied here. The resolved WallType and values are not, so a
        // clone needs SetWallType and SetPropertiesByParamValues again.
        thisData.SourceElements = sourceData.SourceElements;
        thisData.Edition = sourceData.Edition;
        thisData.LocationMode = sourceData.LocationMode;
        thisData.HeightParam = sourceData.HeightParam;
        thisData.VerticalGapParam = sourceData.VerticalGapParam;
        thisData.TypeName = sourceData.TypeName;
        thisData.IsJoinGeometryAllowed = sourceData.IsJoinGeometryAllowed;
        thisData.IsJoinEndAllowed = sourceData.IsJoinEndAllowed;
        thisData.IsMiterJoinAllowed = sourceData.IsMiterJoinAllowed;
        thisData.IsRoomBoundingAllowed = sourceData.IsRoomBoundingAllowed;
    }
    #endregion
}
