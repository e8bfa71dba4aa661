/*
 * Turns generic profile-creation settings into the Revit-specific data object. GetRevitClass
 * returns an existing Revit instance unchanged. Otherwise it fills a new instance, looks up the
 * profile type by name, and converts each parameter that is present into an internal-unit value.
 * For elevation and wall offset it also records an element id. Clone builds a new instance through
 * CopyPropertyValues, which carries derived values along with the settings.
 */
using System.Linq;
using Autodesk.Revit.DB;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Model.Data.Operation;
using MelriZa.Services;

namespace MelriZa.Extensions.Data;

internal static class RevitProfilesCreationDataExtensions
{
    internal static RevitProfilesCreationData GetRevitClass(
        this IProfilesCreationData baseData,
        RevitDataRetriever retriever)
    {
        // An existing Revit object skips the profile lookup and the parameter conversion.
        if(baseData is RevitProfilesCreationData revitData)
        {
            return revitData;
        }

        revitData = new();
        
        revitData.CopyPropertyValues(baseData);
        revitData.SetProfileType(retriever);
        revitData.SetPropertiesByParamValues();

        return revitData;
    }

    internal static void SetProfileType(
        this RevitProfilesCreationData operationData,
        RevitDataRetriever retriever)
    {
        // A missing retriever or type name leaves ProfileType unchanged.
        if(retriever == null || operationData.TypeName == null)
        {
            return;
        }

        // Takes the first exact name match; the result is null when nothing matches or the list is
        // null.
        operationData.ProfileType = retriever.GetLocalProfileTypes()?.FirstOrDefault(t => t?.Name == operationData.TypeName);
    }

    private static void SetPropertiesByParamValues(
        this RevitProfilesCreationData operationData)
    {
        // Each parameter is handled independently; an absent parameter leaves its value, and id
        // where there is one, as they were.
        if(operationData.ComputationHeightParam != null)
        {
            // Uses the internal global value when IsGlobal is set, otherwise the internal local
            // value.
            operationData.ComputationHeight = operationData.ComputationHeightParam.IsGlobal ? 
                operationData.ComputationHeightParam.InternalGlobalValue : operationData.ComputationHeightParam.InternalValue;
        }

        if(operationData.ElevationParam != null)
        {
            operationData.Elevation = operationData.ElevationParam.IsGlobal ? 
                operationData.ElevationParam.InternalGlobalValue : operationData.ElevationParam.InternalValue;
            // The id is built from IdValue whether or not the parameter is global.
            operationData.ElevationGlobalParamId = IdExtensions.NewElementId(operationData.ElevationParam.IdValue);
        }

        if(operationData.OffsetToWallParam != null)
        {
            operationData.OffsetToWall = operationData.OffsetToWallParam.IsGlobal ? 
                operationData.OffsetToWallParam.InternalGlobalValue : operationData.OffsetToWallParam.InternalValue;
            // Like elevation, the wall-offset id is set from IdValue regardless of IsGlobal.
            operationData.OffsetToWallGlobalParamId = IdExtensions.NewElementId(operationData.OffsetToWallParam.IdValue);
        }
    }
    /// <summary>
    /// The copy gets the derived values as they stand, without a new lookup or conversion.
    /// </summary>
    internal static RevitProfilesCreationData Clone(this RevitProfilesCreationData thisData)
    {
        var newData = new RevitProfilesCreationData();

        newData.CopyPropertyValues(thisData);

        return newData;
    }

    /// <summary>
    /// Copies all thirteen members, the parameter objects together with the values and ids derived
    /// from them.
    /// </summary>
    internal static void CopyPropertyValues(this RevitProfilesCreationData thisData, RevitProfilesCreationData sourceData)
    {
        thisData.SourceElements = sourceData.SourceElements;
        thisData.TargetSide = sourceData.TargetSide;
        thisData.PlacementMode = sourceData.PlacementMode;
        thisData.ElevationParam = sourceData.ElevationParam;
        thisData.OffsetToWallParam = sourceData.OffsetToWallParam;
        thisData.ComputationHeightParam = sourceData.ComputationHeightParam;
        thisData.TypeName = sourceData.TypeName;
        thisData.ComputationHeight = sourceData.ComputationHeight;
        thisData.Elevation = sourceData.Elevation;
        thisData.OffsetToWall = sourceData.OffsetToWall;
        thisData.ElevationGlobalParamId = sourceData.ElevationGlobalParamId;
        thisData.OffsetToWallGlobalParamId = sourceData.OffsetToWallGlobalParamId;
        thisData.ProfileType = sourceData.ProfileType;
    }
}
