/*
 * Turns abstract wall-operation data into Revit-bound data objects for creating walls, wall
 * finishes and walls by lines. Each GetRevitClass overload returns the input unchanged if it
 * already has the Revit type. Otherwise it copies the input into a new object and resolves Revit
 * elements through the retriever: the creation level, wall type, locked top level and, for
 * finishes, the material. It then turns parameter data into numeric offsets and sizes, and finally
 * derives the wall height from the resolved levels and offsets. The Clone and CopyPropertyValues
 * pairs copy by direct assignment, so reference-typed values such as parameter objects and the
 * project level set end up shared between the source and the copy.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Model;
using MelriZa.Model.Data.Operation;
using MelriZa.Services;

namespace MelriZa.Extensions.Data;
/// <summary> Extension utilities for <see cref="RevitWallsCreationData"/> class. </summary>
internal static class RevitWallsCreationDataExtensions
{
    /// <summary> 
    /// Gets <see cref="RevitWallFinishesCreationData"/> type or 
    ///     throws exception if is another type or something went wrong.
    /// </summary>
    internal static RevitWallFinishesCreationData GetRevitClass(
        this IWallFinishesCreationData? baseData, RevitDataRetriever? retriever)
    {
        // An object that already has the Revit type is returned as the same instance, and none of
        // the resolution steps below run on it, so the retriever is ignored.
        if (baseData is RevitWallFinishesCreationData revitData)
            return revitData;

        // AllProjectLevels is null when there is no retriever, so every later level lookup that
        // reads it (the locked top level and the level-above search) yields nothing.
        revitData = new()
        {
            LevelAboveToLevel = [],
            AllProjectLevels = retriever?.GetLocalLevels()
        };
        // Copying must come first because every step below reads copied inputs such as TypeName,
        // HeightParam, ElevationParam and MaterialName.
        revitData.CopyPropertyValues(baseData);

        // Maps LayerFunction to the Revit layer function before the level and type steps, as the
        // note below requires.
        revitData.SetRevitLayerFunction();
        revitData.SetMaterial(retriever);

        // Important to do after SetRevitLayerFunction()
        revitData.SetWorkPlaneLevelAsCreationLevel(retriever);
        // Resolves the wall type by its name without the family part. If no local type matches,
        // WallType becomes null.
        revitData.SetWallType(retriever);
        // Must run before the height step, which only fills TopLevel when it is still null and
        // would otherwise overwrite a locked level with the next level up.
        revitData.SetLockedTopLevel(revitData.AllProjectLevels);

        // BaseOffset and HeightOffset have to be set here, before the height step, because
        // ProperHeight is computed from them.
        revitData.SetPropertiesByParamValues();
        revitData.SetFinishesPropertiesByParamValues();

        // Runs last because it needs CreationLevel, TopLevel and both offsets already resolved.
        revitData.SetProperWallHeightAndTopLevelForWorkPlaneLevel();

        return revitData;
    }


    /// <summary> 
    /// Gets <see cref="RevitWallsByLinesCreationData"/> type or 
    ///     throws exception if is another type or something went wrong.
    /// </summary>
    internal static RevitWallsByLinesCreationData GetRevitClass(
        this IWallsByLinesCreationData? baseData, RevitDataRetriever? retriever)
    {
        // Same pass-through as the other overloads: an input that is already the Revit by-lines
        // type is returned without any resolution.
        if (baseData is RevitWallsByLinesCreationData revitData)
            return revitData;

        revitData = new()
        {
            LevelAboveToLevel = [],
            AllProjectLevels = retriever?.GetLocalLevels()
        };
        // Follows the same order as the finishes overload, but without a layer function or
        // material. It adds the by-lines tolerance and width values before the height step.
        revitData.CopyPropertyValues(baseData);

        revitData.SetWorkPlaneLevelAsCreationLevel(retriever);
        revitData.SetWallType(retriever);
        revitData.SetLockedTopLevel(revitData.AllProjectLevels);

        revitData.SetPropertiesByParamValues();

        revitData.SetCreationByLinesPropertiesByParamValues();

        revitData.SetProperWallHeightAndTopLevelForWorkPlaneLevel();

        return revitData;
    }


    /// <summary> 
    /// Gets <see cref="RevitWallsCreationData"/> type or 
    ///     throws exception if is another type or something went wrong.
    /// </summary>
    internal static RevitWallsCreationData GetRevitClass(
        this IWallsCreationData? baseData, RevitDataRetriever? retriever)
    {
        // The plain walls variant runs only the shared steps: level, wall type, locked top level,
        // offsets, then height.
        if (baseData is RevitWallsCreationData revitData)
            return revitData;

        revitData = new()
        {
            LevelAboveToLevel = [],
            AllProjectLevels = retriever?.GetLocalLevels()
        };
        revitData.CopyPropertyValues(baseData);

        revitData.SetWorkPlaneLevelAsCreationLevel(retriever);
        revitData.SetWallType(retriever);
        revitData.SetLockedTopLevel(revitData.AllProjectLevels);

        revitData.SetPropertiesByParamValues();

        revitData.SetProperWallHeightAndTopLevelForWorkPlaneLevel();

        return revitData;
    }



    #region --- All above these methods must be called before the methods below ---


    /// <summary> 
    /// Sets <see cref="IRevitWallsCreationData.CreationLevel"/> property to 
    ///     <see cref="Autodesk.Revit.DB.View.GenLevel"/> or to it's local version or sketch plane level.
    /// </summary>
    internal static void SetWorkPlaneLevelAsCreationLevel(
        this IRevitWallsCreationData operationData, RevitDataRetriever? retriever)
    {
        // Without a retriever, CreationLevel keeps whatever value was copied from the input.
        if (retriever is null) return;

        Autodesk.Revit.DB.View? activeView = retriever.GetActiveDocument()?.ActiveView;
        // GenLevel is null for views that are not tied to a level, such as 3D views. That null
        // triggers the sketch plane fallback below.
        operationData.CreationLevel = activeView?.GenLevel;

        // The loop body runs at most once: isAssigned flips to true after the first pass. It acts
        // as an if. The fallback applies when there is no level or the level id is -1, the invalid
        // element id.
        for (bool isAssigned = false;
            !isAssigned && (operationData.CreationLevel is null || operationData.CreationLevel.Id.GetValue() == -1);
            isAssigned = !isAssigned)
        {
            // The fallback matches the active view's sketch plane name against local level names.
            // If a name exists but no level matches, CreationLevel becomes null. If the view has
            // no sketch plane, the invalid GenLevel stays in place.
            var workPlaneName = activeView?.SketchPlane?.Name;
            if (workPlaneName is not null)
                operationData.CreationLevel =
                    retriever.GetLocalLevels()?.FirstOrDefault(l => l.Name == workPlaneName);
        }
    }


    /// <summary> Sets <see cref="IRevitWallsCreationData.WallType"/> property to a wall local version. </summary>
    internal static void SetWallType(
        this IRevitWallsCreationData operationData, RevitDataRetriever? retriever)
    {
        // With no retriever, WallType keeps the copied value.
        if (retriever is null) return;

        // If TypeName is null, WallType stays as copied. Otherwise the first local wall type whose
        // name equals the stripped name wins, and no match sets WallType to null.
        var typeMinusFamilyName = operationData.TypeName?.GetTypeNameMinusFamilyName();
        if (typeMinusFamilyName is not null)
            operationData.WallType = retriever.GetLocalWallTypesData()
                ?.FirstOrDefault(d => d.WallType?.Name == typeMinusFamilyName)?.WallType;
    }


    /// <summary> 
    /// Sets <see cref="IRevitWallsCreationData.TopLevel"/> property to local level version of 
    ///     <see cref="IWallHeightParameterData.LevelName"/> if it <see cref="IParameterData.IsLockedToLevel"/>.
    /// </summary>
    internal static void SetLockedTopLevel(
        this IRevitWallsCreationData operationData, HashSet<Level>? allProjectLevels)
    {
        // Acts only when the height is locked to a level. The level is found by name, first match
        // wins. If no level matches, TopLevel becomes null and is later filled by the height step.
        if (operationData.HeightParam?.IsLockedToLevel is true)
            operationData.TopLevel = allProjectLevels
                ?.FirstOrDefault(l => l.Name == operationData.HeightParam.LevelName);
    }


    /// <summary> 
    /// Sets property value to parameter <see cref="ParameterData{T}.InternalGlobalValue"/> if it 
    ///     <see cref="ParameterData{T}.IsGlobal"/> and <see cref="ParameterData{T}.InternalValue"/> if not.
    /// </summary>
    internal static void SetPropertiesByParamValues(this IRevitWallsCreationData operationData)
    {
        // For each of the elevation and height parameters, the global value is used when the
        // parameter is global and the local value otherwise. An absent parameter leaves its offset
        // unchanged.
        if (operationData.ElevationParam is not null)
        {
            operationData.BaseOffset = operationData.ElevationParam.IsGlobal ?
                operationData.ElevationParam.InternalGlobalValue : operationData.ElevationParam.InternalValue;
            // The id is stored whether or not the parameter is global, so it comes from IdValue in
            // both cases.
            operationData.BaseOffsetGlobalParamId = operationData.ElevationParam.IdValue.NewElementId();
        }

        if (operationData.HeightParam is not null)
        {
            operationData.HeightOffset = operationData.HeightParam.IsGlobal ?
                operationData.HeightParam.InternalGlobalValue : operationData.HeightParam.InternalValue;
            operationData.HeightOffsetGlobalParamId = operationData.HeightParam.IdValue.NewElementId();
        }
    }


    /// <summary> 
    /// Sets <see cref="RevitWallFinishesCreationData.RevitLayerFunction"/> property by
    ///     <see cref="RevitWallFinishesCreationData.LayerFunction"/> value.
    /// </summary>
    internal static void SetRevitLayerFunction(this RevitWallFinishesCreationData operationData)
        => operationData.RevitLayerFunction = operationData.LayerFunction.GetRevitFunctionAssignment();


    /// <summary> 
    /// Sets <see cref="RevitWallFinishesCreationData.Material"/> property by
    ///     <see cref="RevitWallFinishesCreationData.MaterialName"/> value.
    /// </summary>
    internal static void SetMaterial(
        this RevitWallFinishesCreationData operationData, RevitDataRetriever? retriever)
    {
        // When either the retriever or the material name is missing, Material keeps its copied
        // value.
        if (retriever is null ||operationData.MaterialName is null) return;

        // Takes the first local material with an exactly equal name. No match sets Material to
        // null.
        operationData.Material = retriever.GetLocalMaterials()
            .FirstOrDefault(m => m.Name == operationData.MaterialName);
    }


    /// <summary> 
    /// Sets property value to parameter <see cref="ParameterData{T}.InternalGlobalValue"/> if it 
    ///     <see cref="ParameterData{T}.IsGlobal"/> and <see cref="ParameterData{T}.InternalValue"/> if not.
    /// </summary>
    internal static void SetFinishesPropertiesByParamValues(
        this RevitWallFinishesCreationData operationData)
    {
        // Each value is set independently. A null parameter leaves its thickness or height as
        // copied.
        if (operationData.LayerThicknessParam is not null)
            operationData.LayerThickness = operationData.LayerThicknessParam.IsGlobal ?
                operationData.LayerThicknessParam.InternalGlobalValue : operationData.LayerThicknessParam.InternalValue;

        if (operationData.ComputationHeightParam is not null)
            operationData.ComputationHeight = operationData.ComputationHeightParam.IsGlobal ?
                operationData.ComputationHeightParam.InternalGlobalValue : operationData.ComputationHeightParam.InternalValue;
    }


    /// <summary> 
    /// Sets property value to parameter <see cref="ParameterData{T}.InternalGlobalValue"/> if it 
    ///     <see cref="ParameterData{T}.IsGlobal"/> and <see cref="ParameterData{T}.InternalValue"/> if not.
    /// </summary>
    internal static void SetCreationByLinesPropertiesByParamValues(
        this RevitWallsByLinesCreationData operationData)
    {
        // Tolerance, minimum width and maximum width each take the global or local value of their
        // own parameter. A null parameter leaves that value untouched.
        if (operationData.AlignmentToleranceParam is not null)
            operationData.AlignmentTolerance = operationData.AlignmentToleranceParam.IsGlobal ?
                operationData.AlignmentToleranceParam.InternalGlobalValue : operationData.AlignmentToleranceParam.InternalValue;

        if (operationData.MinWallWidthParam is not null)
            operationData.MinWidth = operationData.MinWallWidthParam.IsGlobal ?
                operationData.MinWallWidthParam.InternalGlobalValue : operationData.MinWallWidthParam.InternalValue;

        if (operationData.MaxWallWidthParam is not null)
            operationData.MaxWidth = operationData.MaxWallWidthParam.IsGlobal ?
                operationData.MaxWallWidthParam.InternalGlobalValue : operationData.MaxWallWidthParam.InternalValue;
    }


    /// <summary> Sets <see cref="IRevitWallsCreationData.ProperHeight"/> property value. </summary>
    internal static void SetProperWallHeightAndTopLevelForWorkPlaneLevel(
        this IRevitWallsCreationData operationData)
    {
        // Without a creation level, both TopLevel and ProperHeight keep their current values.
        if (operationData.CreationLevel is null) return;

        // Fills TopLevel only when it is null, choosing the lowest level strictly above the
        // creation level, or the creation level itself if none is higher. Example: with levels at
        // 0, 10 and 20 and creation at 10, the top is 20. With creation at 20, the top is the
        // creation level.
        operationData.TopLevel ??= operationData.AllProjectLevels?
            .Where(l => l.Elevation > operationData.CreationLevel.Elevation)
            .OrderBy(l => l.Elevation)
            .FirstOrDefault() ?? operationData.CreationLevel;

        // Because of the fallback above, TopLevel is never null once this point is reached.
        operationData.ProperHeight = 0;
        // A locked height spans from the base to the top level, adjusted by both offsets. Example:
        // top 20, creation 10, base offset 1, height offset 0.5 gives 20 − 10 − 1 + 0.5 = 9.5. An
        // unlocked height is just HeightOffset.
        if (operationData.HeightParam?.IsLockedToLevel is true && operationData.TopLevel is not null)
            operationData.ProperHeight = operationData.TopLevel.Elevation - operationData.CreationLevel.Elevation -
                operationData.BaseOffset + operationData.HeightOffset;

        else operationData.ProperHeight = operationData.HeightOffset;
    }


    /// <summary> 
    /// Gets a variation of data with <see cref="IRevitWallsCreationData.WallType"/>,
    ///     <see cref="IRevitWallsCreationData.BaseOffset"/>, <see cref="IRevitWallsCreationData.HeightOffset"/>, 
    ///     <see cref="IRevitWallsCreationData.BaseOffsetGlobalParamId"/> and 
    ///     <see cref="IRevitWallsCreationData.HeightOffsetGlobalParamId"/> properties based on 
    ///     <see cref="BoundaryFinishing"/>. 
    /// </summary>
    internal static RevitWallFinishesCreationData GetWallFinishDataWithFinishingData(
        this RevitWallFinishesCreationData originalData, BoundaryFinishing finishing)
    {
        // Overload resolution picks the finishes Clone, so the finishes-specific values are copied
        // too. The original object is not modified.
        var finishData = originalData.Clone();

        // The finish wall type always replaces the copied one. ProperHeight is carried over from
        // the original and is not recomputed from the offsets set here.
        finishData.WallType = finishing.FinishWallType;
        // A null offset on the finishing keeps the original base offset.
        finishData.BaseOffset = finishing.BaseOffset ?? finishData.BaseOffset;
        // The base offset id always comes from the finishing, replacing the copied id.
        finishData.BaseOffsetGlobalParamId = finishing.BaseOffsetGlobalParamIdValue.NewElementId();
        // A null height on the finishing keeps the original height offset.
        finishData.HeightOffset = finishing.Height ?? finishData.HeightOffset;
        // Clearing this id detaches the finish height from any global parameter that the original
        // height used.
        finishData.HeightOffsetGlobalParamId = null;

        return finishData;
    }

    /// <summary> 
    /// Clones current <see cref="IRevitWallsCreationData"/> class to 
    ///     <see cref="RevitWallsCreationData"/> type. 
    /// </summary>
    internal static RevitWallsCreationData Clone(this RevitWallsCreationData thisData)
    {
        // Builds a fresh object and fills it through the matching CopyPropertyValues overload.
        RevitWallsCreationData retData = new();
        retData.CopyPropertyValues(thisData);
        return retData;
    }
    internal static void CopyPropertyValues(
        this RevitWallsCreationData thisData, RevitWallsCreationData sourceData)
    {
        // The first block copies user inputs. The second block, from CreationLevel on, copies
        // values already resolved for Revit, so a clone needs no further resolution.
        thisData.SourceElements = sourceData.SourceElements;
        thisData.PlacementMode = sourceData.PlacementMode;
        thisData.TargetSide = sourceData.TargetSide;
        thisData.HeightParam = sourceData.HeightParam;
        thisData.ElevationParam = sourceData.ElevationParam;
        thisData.TypeName = sourceData.TypeName;
        thisData.IsJoinGeometryAllowed = sourceData.IsJoinGeometryAllowed;
        thisData.IsJoinEndAllowed = sourceData.IsJoinEndAllowed;
        thisData.IsMiterJoinAllowed = sourceData.IsMiterJoinAllowed;
        thisData.IsRoomBoundingAllowed = sourceData.IsRoomBoundingAllowed;
        thisData.IsCreateContinuousWalls = sourceData.IsCreateContinuousWalls;

        // Levels, wall type, offsets and ProperHeight are copied as they are, with no
        // recalculation.
        thisData.CreationLevel = sourceData.CreationLevel;
        thisData.WallType = sourceData.WallType;
        thisData.TopLevel = sourceData.TopLevel;
        thisData.BaseOffset = sourceData.BaseOffset;
        thisData.HeightOffset = sourceData.HeightOffset;
        thisData.ProperHeight = sourceData.ProperHeight;
        thisData.BaseOffsetGlobalParamId = sourceData.BaseOffsetGlobalParamId;
        thisData.HeightOffsetGlobalParamId = sourceData.HeightOffsetGlobalParamId;
        thisData.LevelAboveToLevel = sourceData.LevelAboveToLevel;
        thisData.AllProjectLevels = sourceData.AllProjectLevels;
    }


    /// <summary> 
    /// Clones current <see cref="IWallsByLinesCreationData"/> class to 
    ///     <see cref="RevitWallsByLinesCreationData"/> type. 
    /// </summary>
    internal static RevitWallsByLinesCreationData Clone(this RevitWallsByLinesCreationData thisData)
    {
        // Same pattern as the base Clone, using the by-lines copy overload.
        RevitWallsByLinesCreationData retData = new();
        retData.CopyPropertyValues(thisData);
        return retData;
    }
    internal static void CopyPropertyValues(
        this RevitWallsByLinesCreationData thisData, RevitWallsByLinesCreationData sourceData)
    {
        // Shared inputs are copied first, then the by-lines inputs, then the resolved values.
        thisData.SourceElements = sourceData.SourceElements;
        thisData.PlacementMode = sourceData.PlacementMode;
        thisData.TargetSide = sourceData.TargetSide;
        thisData.HeightParam = sourceData.HeightParam;
        thisData.ElevationParam = sourceData.ElevationParam;
        thisData.TypeName = sourceData.TypeName;
        thisData.IsJoinGeometryAllowed = sourceData.IsJoinGeometryAllowed;
        thisData.IsJoinEndAllowed = sourceData.IsJoinEndAllowed;
        thisData.IsMiterJoinAllowed = sourceData.IsMiterJoinAllowed;
        thisData.IsRoomBoundingAllowed = sourceData.IsRoomBoundingAllowed;
        thisData.IsCreateContinuousWalls = sourceData.IsCreateContinuousWalls;

        // By-lines settings: modes, tolerance and width parameters, line handling, room options
        // and prefix.
        thisData.CreationByRetrievalMode = sourceData.CreationByRetrievalMode;
        thisData.CreationByRoomLinesMode = sourceData.CreationByRoomLinesMode;
        thisData.AlignmentToleranceParam = sourceData.AlignmentToleranceParam;
        thisData.MinWallWidthParam = sourceData.MinWallWidthParam;
        thisData.MaxWallWidthParam = sourceData.MaxWallWidthParam;
        thisData.RoundingPlacesParam = sourceData.RoundingPlacesParam;
        thisData.LineType = sourceData.LineType;
        thisData.DeleteLinesAfterWallsCreation = sourceData.DeleteLinesAfterWallsCreation;
        thisData.IsByAxis = sourceData.IsByAxis;
        thisData.IsLongestLineReference = sourceData.IsLongestLineReference;
        thisData.AdjustWallTypeToWidth = sourceData.AdjustWallTypeToWidth;
        thisData.CreateRoomsAfterwards = sourceData.CreateRoomsAfterwards;
        thisData.AdjustWallTypeToFunction = sourceData.AdjustWallTypeToFunction;
        thisData.RoomPrefix = sourceData.RoomPrefix;

        // The resolved values include the computed tolerance and widths, so the parameters need
        // not be re-read.
        thisData.CreationLevel = sourceData.CreationLevel;
        thisData.WallType = sourceData.WallType;
        thisData.TopLevel = sourceData.TopLevel;
        thisData.BaseOffset = sourceData.BaseOffset;
        thisData.HeightOffset = sourceData.HeightOffset;
        thisData.ProperHeight = sourceData.ProperHeight;
        thisData.AlignmentTolerance = sourceData.AlignmentTolerance;
        thisData.MinWidth = sourceData.MinWidth;
        thisData.MaxWidth = sourceData.MaxWidth;
        thisData.BaseOffsetGlobalParamId = sourceData.BaseOffsetGlobalParamId;
        thisData.HeightOffsetGlobalParamId = sourceData.HeightOffsetGlobalParamId;
        thisData.LevelAboveToLevel = sourceData.LevelAboveToLevel;
        thisData.AllProjectLevels = sourceData.AllProjectLevels;
    }


    /// <summary> 
    /// Clones current <see cref="IWallFinishesCreationData"/> class to 
    ///     <see cref="RevitWallFinishesCreationData"/> type. 
    /// </summary>
    internal static RevitWallFinishesCreationData Clone(this RevitWallFinishesCreationData thisData)
    {
        // Used by GetWallFinishDataWithFinishingData to get an independent finishes object before
        // overriding its values.
        RevitWallFinishesCreationData retData = new();
        retData.CopyPropertyValues(thisData);
        return retData;
    }
    internal static void CopyPropertyValues(
        this RevitWallFinishesCreationData thisData, RevitWallFinishesCreationData sourceData)
    {
        // Shared inputs are copied first, then the finishes inputs, then the resolved values.
        thisData.SourceElements = sourceData.SourceElements;
        thisData.PlacementMode = sourceData.PlacementMode;
        thisData.TargetSide = sourceData.TargetSide;
        thisData.HeightParam = sourceData.HeightParam;
        thisData.ElevationParam = sourceData.ElevationParam;
        thisData.TypeName = sourceData.TypeName;
        thisData.IsJoinGeometryAllowed = sourceData.IsJoinGeometryAllowed;
        thisData.IsJoinEndAllowed = sourceData.IsJoinEndAllowed;
        thisData.IsMiterJoinAllowed = sourceData.IsMiterJoinAllowed;
        thisData.IsRoomBoundingAllowed = sourceData.IsRoomBoundingAllowed;
        thisData.IsCreateContinuousWalls = sourceData.IsCreateContinuousWalls;

        // Finishes settings: mode, thickness and computation height parameters, material name and
        // layer function, plus their flags.
        thisData.Mode = sourceData.Mode;
        thisData.CreationByRetrievalMode = sourceData.CreationByRetrievalMode;
        thisData.LayerThicknessParam = sourceData.LayerThicknessParam;
        thisData.ComputationHeightParam = sourceData.ComputationHeightParam;
        thisData.MaterialName = sourceData.MaterialName;
        thisData.LayerFunction = sourceData.LayerFunction;
        thisData.IsLockedLayerThickness = sourceData.IsLockedLayerThickness;
        thisData.IsTypeRenamingAllowed = sourceData.IsTypeRenamingAllowed;

        // The resolved values include Material, RevitLayerFunction, LayerThickness and
        // ComputationHeight, so the clone keeps the original's Revit lookups.
        thisData.CreationLevel = sourceData.CreationLevel;
        thisData.WallType = sourceData.WallType;
        thisData.TopLevel = sourceData.TopLevel;
        thisData.BaseOffset = sourceData.BaseOffset;
        thisData.HeightOffset = sourceData.HeightOffset;
        thisData.ProperHeight = sourceData.ProperHeight;
        thisData.BaseOffsetGlobalParamId = sourceData.BaseOffsetGlobalParamId;
        thisData.HeightOffsetGlobalParamId = sourceData.HeightOffsetGlobalParamId;
        thisData.LevelAboveToLevel = sourceData.LevelAboveToLevel;
        thisData.Material = sourceData.Material;
        thisData.RevitLayerFunction = sourceData.RevitLayerFunction;
        thisData.LayerThickness = sourceData.LayerThickness;
        thisData.ComputationHeight = sourceData.ComputationHeight;
        thisData.AllProjectLevels = sourceData.AllProjectLevels;
    }

    #endregion
}
