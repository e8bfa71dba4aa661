using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

using System.Collections.Generic;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Extensions.Data;
using MelriZa.Model;
using MelriZa.Model.Data;
using MelriZa.Model.Data.Operation;
using MelriZa.Model.Dtos.Features.Listing;
using MelriZa.Model.Tree.Items;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Constants;
using MelriZa.Resources.Strings;
using MelriZa.Services.Lists;
using MelriZa.Utils;

namespace MelriZa.Services.Operations
{
	/// <summary>
	/// Generic over the list item type T, which must be a BimListItem with a parameterless
	/// constructor so created model curves can be turned back into T items; the two wall operations
	/// passed in are only used inside CreateWall, one to pick a wall type for a width and one to
	/// place the wall.
	/// </summary>
	internal class CurvesOperation<T> where T : BimListItem<T>, IListItem<T>, new()
    {
        /// <summary>
        /// Source of the active document and UI document, the state manager, the exception handler
        /// and the data retriever used by every method here.
        /// </summary>
        private readonly IRevitApp app;
        private readonly WallCreationOperation<T> wallCreationOperation;
        private readonly WallLayerOperation<T> wallLayerOperation;
        /// <summary>
        /// Used across the class as the smallest length that counts: joined lines must be longer
        /// than it, projection distances at or below it are treated as touching, and measured
        /// widths below it get no wall.
        /// </summary>
        private readonly double shortCurveTolerance;
        /// <summary>
        /// Tolerance handed to HasSameAxisInPlanView whenever two lines are tested for lying
        /// parallel in plan; two checks pass the same 0.1 as a literal.
        /// </summary>
        private readonly double parallellTolerance;

        internal CurvesOperation(IRevitApp app, WallCreationOperation<T> wallCreationOperation, WallLayerOperation<T> wallLayerOperation)
        {
            this.app = app;
            this.wallCreationOperation = wallCreationOperation;
            this.wallLayerOperation = wallLayerOperation;
            // Revit's short-curve tolerance for the current document's application; without a
            // document it falls back to 0, which lets every positive length pass the length
            // checks.
            shortCurveTolerance = app.GetDocument()?.Application?.ShortCurveTolerance ?? 0.0;
            parallellTolerance = 0.1;
        }

        /// <summary>
        /// Converts the selected items into new model lines or room separators on the level of the
        /// active view and returns them as list items. Items are model curves when CAD mode is off,
        /// or graphics styles of one import instance when it is on; an empty selection, a missing
        /// level, a missing import or no bound curves give an empty list.
        /// </summary>
        internal List<T> ConvertLines(
            ICollection<T> selectedLineItems,
            LinesListingData listingData,
            ILinesConversionData operationData,
            ListControlCoreService<T> listService)
        {
            listService?.ProgressIncrementUpdate(3);

            Document doc = app.GetDocument();
            // The result list is returned empty on every early exit below.
            List<T> lines = new List<T>();

            // Checked after the progress update, so an empty selection returns without any
            // ProgressIncrement call.
            if (selectedLineItems == null || selectedLineItems.Count <= 0)
            {
                return lines;
            }

            List<CurveIntersectionData> curves = new List<CurveIntersectionData>();
            Level level = doc.ActiveView?.GenLevel;
            // The loop body runs at most once because flag becomes true after the first pass; it
            // only runs when GenLevel gave no level, and then takes the level whose name equals
            // the name of the active view's sketch plane.
            for (bool flag = false; !flag && level is null; flag = true)
            {
                if (doc.ActiveView?.SketchPlane?.Name is string workPlaneName)
                {
                    List<Level> existingLevels = doc.GetElementsOfClass<Level>();
                    level = existingLevels?.FirstOrDefault(l => l.Name == workPlaneName);
                }
            }

            // Neither source produced a level, so the error is shown and all three announced steps
            // are consumed before returning.
            if (level is null)
            {
                listService?.UpdateIncomingMessage(MessageStrings.ViewWithNoLevelForCreation, DialogType.Error);
                listService?.ProgressIncrement(3);
                return lines;
            }
            listService?.ProgressIncrement();

            if (listingData.IsCADMode)
            {
                // In CAD mode all selected items are taken to come from one import: the first
                // item's FamilyName is compared with the category name of each import instance and
                // the first match is used.
                string? cadInstanceName = selectedLineItems?.FirstOrDefault()?.FamilyName;
                // When the state manager limits work to visible elements, the import search is
                // restricted to the active view; otherwise a null view id is passed.
                ElementId? visibleViewId = app?.StateManager?.Definitions?.LimitToVisible ?? false ? doc.ActiveView?.Id : null;
                List<ElementData<ImportInstance>>? elementsData = doc.GetElementsDataOfClass<ImportInstance>(listingData.IncludeLinkedModels, visibleViewId);
                ElementData<ImportInstance>? imData = elementsData?.FirstOrDefault(d => d?.Element?.Category?.Name == cadInstanceName);
                // No matching import instance: the empty list is returned without further progress
                // steps.
                if(imData?.Element is null)
                {
                    return lines;
                }
                // Item names serve as the graphics style identifiers whose curves are collected;
                // unbound curves are dropped, and each curve gets an empty model-curve list
                // because imported geometry has no model curve that could be deleted later.
                List<string> selectedGraphicsStylesIds = selectedLineItems.Select(i => i.Name).ToList();
                curves = imData.GetAllImportInstanceCurves(selectedGraphicsStylesIds).Where(c => c.IsBound).Select(c => new CurveIntersectionData(c, new List<ModelCurve>())).ToList();
            }
            else
            {
                foreach (T lineItem in selectedLineItems)
                {
                    // Items that are not model curves, or whose geometry is unbound, are skipped
                    // without a message.
                    ModelCurve? curveElement = lineItem.GetElement(doc) as ModelCurve;
                    Curve? curve = curveElement?.GeometryCurve;
                    if (curveElement is null || curve?.IsBound != true)
                    {
                        continue;
                    }
                    // A LinkInstanceIdValue of -1 marks an element of the host model; otherwise
                    // the curve is moved into host coordinates with the link instance's transform.
                    if (listingData.IncludeLinkedModels && lineItem.LinkInstanceIdValue != -1)
                    {
                        RevitLinkInstance? linkInstance = doc.GetElement(lineItem.LinkInstanceIdValue.NewElementId()) as RevitLinkInstance;
                        curve = curve.CreateTransformed(linkInstance?.GetTransform());
                    }
                    // The source model curve travels with the geometry so it can be deleted once a
                    // new element replaces it.
                    CurveIntersectionData data = new(curve, new List<ModelCurve>() { curveElement });
                    curves.Add(data);
                }
            }
            listService?.ProgressIncrement();

            if (curves?.Count <= 0)
            {
                listService?.ProgressIncrement();
                return lines;
            }

            // The line type in the operation data decides between model lines and room separators;
            // each created ModelCurve is wrapped back into a list item.
            List<ModelCurve>? convertedLines = GetConvertedLinesFromCurves(curves, operationData.LineType, level, listService);

            if (convertedLines?.Count > 0)
            {
                lines = convertedLines?.Select(mc => mc.CreateItem<T>()).ToList() ?? new();
            }
            listService?.ProgressIncrement();
            return lines;
        }

        /// <summary>
        /// Creates walls (or, when T_Ele is ModelCurve, lines) from selected model lines. Curves
        /// from linked models are moved into host coordinates first, and when the operation data
        /// asks for it the model curves reported as used are deleted and their id values returned
        /// through usedModelCurvesIds, which stays null otherwise, including on every early exit.
        /// </summary>
        internal List<T_Ele> CreateObjectsByRevitLines<T_Ele>(
            ICollection<T> selectedModelLineItems,
            LinesListingData listingData,
            IWallsByLinesCreationData operationData,
            FailureHandler failureHandler,
            out List<long> usedModelCurvesIds,
            ListControlCoreService<T>?listService)
            where T_Ele: Element
        {
            listService?.ProgressIncrementUpdate(4);
            usedModelCurvesIds = null;
            Document document = app.GetDocument();
            // The operation data is converted into its Revit-side form, which carries the creation
            // level, wall type, widths, tolerances and modes read throughout the creation methods.
            RevitWallsByLinesCreationData revitOperationData = operationData.GetRevitClass(app.Retriever as RevitDataRetriever);

            if (selectedModelLineItems == null || selectedModelLineItems.Count <= 0)
            {
                listService?.ProgressIncrement(4);
                return new List<T_Ele>();
            }

            // An ElementId value of -1 is treated like a missing id both in the lookup loop and in
            // the check that follows.
            ElementId? workPlaneId = document.ActiveView?.GenLevel?.Id;
            bool found = false;
            listService?.ProgressIncrement();
            // Runs at most once, since found is set at the end of the first pass; the fallback
            // looks for a level named like the active view's sketch plane.
            while (!found && (workPlaneId is null || workPlaneId.GetValue() == -1))
            {
                if (document.ActiveView?.SketchPlane?.Name is string workPlaneName)
                {
                    List<Level> existingLevels = document.GetElementsOfClass<Level>();
                    workPlaneId = existingLevels?.FirstOrDefault(l => l.Name == workPlaneName)?.Id;
                }
                found = true;
            }

            listService?.ProgressIncrement();
            // This level id only serves as a guard; walls are placed on the creation level held by
            // the operation data, which CreateWallsByCurves checks again.
            if (workPlaneId is null || workPlaneId.GetValue() == -1)
            {
                listService?.UpdateIncomingMessage(MessageStrings.ViewWithNoLevelForCreation, DialogType.Error);
                listService?.ProgressIncrement(2);
                return new List<T_Ele>();
            }
            List<CurveIntersectionData> curves = new List<CurveIntersectionData>();
            // Same gathering as in ConvertLines' model-curve branch: unbound or non-model-curve
            // items are skipped and each kept curve remembers its model curve.
            foreach (T lineItem in selectedModelLineItems)
            {
                ModelCurve? modelCurve = lineItem.GetElement(document) as ModelCurve;
                Curve? curve = modelCurve?.GeometryCurve;
                if (modelCurve is null || curve?.IsBound != true)
                {
                    continue;
                }

                if (listingData.IncludeLinkedModels && lineItem.LinkInstanceIdValue != -1)
                {
                    RevitLinkInstance? linkInstance = document.GetElement(lineItem.LinkInstanceIdValue.NewElementId()) as RevitLinkInstance;
                    curve = curve.CreateTransformed(linkInstance?.GetTransform());
                }
                CurveIntersectionData data = new(curve, new List<ModelCurve>() { modelCurve });
                curves.Add(data);
            }
            listService?.ProgressIncrement();

            // usedModelCurves receives the source model curves that the creation path reports as
            // used, including pieces joined into a longer line.
            var createdObjectsData = CreateWallsByCurves<T_Ele>(curves, revitOperationData, failureHandler, out var usedModelCurves, listService);

            // Deletion runs only after all creation has finished, so the source curves are still
            // present while later picks or analysis steps read them.
            if (revitOperationData.DeleteLinesAfterWallsCreation)
            {
                usedModelCurvesIds = usedModelCurves.Select(m => m.Id.GetValue()).ToList();
                // Ids are kept as numeric values so the caller still has them after the elements
                // are gone.
                document.DeleteElementsById(usedModelCurvesIds.Select(l => l.NewElementId()).ToList());
            }
            listService?.ProgressIncrement();
            return createdObjectsData;
        }

        /// <summary>
        /// Creates walls (or lines) from curves on the selected layers of one import instance. It
        /// has no deletion step: the gathered curves carry empty model-curve lists, so the used
        /// curves reported by CreateWallsByCurves are not needed.
        /// </summary>
        internal List<T_Ele> CreateObjectsByCADLayers<T_Ele>(
            ICollection<T> selectedGraphicStyleItems,
            LinesListingData listingData,
            IWallsByLinesCreationData operationData,
            FailureHandler failureHandler,
            ListControlCoreService<T>? listService)
            where T_Ele : Element
        {
            listService?.ProgressIncrementUpdate(2);
            Document document = app.GetDocument();
            RevitWallsByLinesCreationData revitOperationData = operationData.GetRevitClass(app.Retriever as RevitDataRetriever);

            if (selectedGraphicStyleItems == null || selectedGraphicStyleItems.Count <= 0)
            {
                listService?.ProgressIncrement(2);
                return new List<T_Ele>();
            }

            // As in ConvertLines' CAD branch, the first selected item's FamilyName picks the
            // import instance by category name.
            string? cadInstanceName = selectedGraphicStyleItems?.FirstOrDefault()?.FamilyName;
            ElementId? visibleViewId = app?.StateManager?.Definitions?.LimitToVisible ?? false ? document.ActiveView.Id : null;
            List<ElementData<ImportInstance>>? elementsData = document.GetElementsDataOfClass<ImportInstance>(listingData.IncludeLinkedModels, visibleViewId);
            ElementData<ImportInstance>? imData = elementsData?.FirstOrDefault(d => d?.Element?.Category?.Name == cadInstanceName);
            listService?.ProgressIncrement();
            if (imData?.Element is null)
            {
                return new List<T_Ele>();
            }
            // Curves of the chosen graphics styles are collected and unbound ones dropped before
            // they are wrapped.
            List<string>? selectedGraphicsStylesIds = selectedGraphicStyleItems?.Select(i => i.Name).ToList();
            List<CurveIntersectionData> curvesData = imData.GetAllImportInstanceCurves(selectedGraphicsStylesIds).Where(c => c.IsBound).Select(c => new CurveIntersectionData(c, new List<ModelCurve>())).ToList();
            listService?.ProgressIncrement();

            return CreateWallsByCurves<T_Ele>(curvesData, revitOperationData, failureHandler, out var usedModelCurves, listService);
        }

        /// <summary>
        /// Joins crossing curves by delegating to P_SetCurvesJoin, which first records distances
        /// between every pair and then joins each curve with its crossing partners.
        /// </summary>
        internal void SetCurvesJoin(ICollection<CrossingCurvesInfo> curvesInfo)
        {
            P_SetCurvesJoin(curvesInfo);
        }

        /// <summary>
        /// Creates model lines or room separators from the curves on a horizontal plane at the
        /// level's elevation, then deletes the model curves they replace. An empty input returns an
        /// empty list before the progress step.
        /// </summary>
        private List<ModelCurve> GetConvertedLinesFromCurves(
            ICollection<CurveIntersectionData> curves,
            LineType selectedLineType,
            Level level,
            ListControlCoreService<T>? listService)
        {
            listService?.ProgressIncrementUpdate(1);
            List<ModelCurve> modelCurves = new List<ModelCurve>();
            if (curves == null || curves.Count <= 0)
            {
                return modelCurves;
            }

            // LineType.AcessoryLine selects room separators; every other line type produces plain
            // model lines.
            bool lineForRoomSeparator = selectedLineType == LineType.AcessoryLine;

            List<ModelCurve> modelCurvesToRemove = new List<ModelCurve>();
            // Horizontal plane through the level's elevation; each curve is later moved vertically
            // onto it.
            Plane plane = Plane.CreateByNormalAndOrigin(XYZ.BasisZ, new XYZ(0, 0, level.Elevation));
            if (lineForRoomSeparator)
            {
                modelCurves = GetNewRoomSeparators(curves, plane, level, out modelCurvesToRemove, listService);
            }
            else
            {
                modelCurves = GetNewModelLines(curves, plane, out modelCurvesToRemove);
            }
            // Source model curves are deleted only after the new curves exist; room separator
            // creation empties this list when it fails, so the originals then stay.
            if (modelCurvesToRemove?.Count > 0)
            {
                level.Document.DeleteElementsById(modelCurvesToRemove.Select(mc => mc.Id).ToList());
            }
            listService?.ProgressIncrement();
            return modelCurves;
        }

        /// <summary>
        /// Creates one model line per curve inside a single transaction, all sharing one sketch
        /// plane built from the given plane. A curve that throws is logged through the exception
        /// handler and skipped while the rest still commit; source model curves of
        /// CurveIntersectionData inputs are returned for deletion.
        /// </summary>
        private List<ModelCurve> GetNewModelLines<T_CD>(IEnumerable<T_CD> curves, Plane plane, out List<ModelCurve> modelCurvesToRemove) where T_CD : CurveData
        {
            modelCurvesToRemove = new List<ModelCurve>();
            List<ModelCurve> newModelCurves = new List<ModelCurve>();
            Document document = app.GetDocument();
            // Model changes need an open transaction; it is committed after the loop even when
            // some curves failed.
            using (Transaction transaction = new Transaction(document, "Convert to Model Lines Operation"))
            {
                transaction.Start();
                SketchPlane associatedSketchPlane = SketchPlane.Create(document, plane);

                foreach (T_CD data in curves)
                {
                    try
                    {
                        // Creating curve on the desired plane
                        XYZ oldFirstPt = data.Curve.GetEndPoint(0);
                        // The whole curve is translated by the vector from its start point to that
                        // point's projection onto the plane; for a horizontal plane only Z
                        // changes, e.g. a start at Z 3 on a plane at elevation 0 gives a shift of
                        // (0, 0, -3), keeping shape and plan position.
                        XYZ updatedFirstPt = plane.ProjectOnto(oldFirstPt);
                        var translationVector = updatedFirstPt - oldFirstPt;
                        var curvetoCreate = data.Curve.CreateTransformed(Transform.CreateTranslation(translationVector));

                        // Creating model line
                        ModelCurve nlines = document.Create?.NewModelCurve(curvetoCreate, associatedSketchPlane);
                        if (nlines != null)
                        {
                            newModelCurves.Add(nlines);
                        }

                        // Marking original used curve for deletion
                        if (data is CurveIntersectionData cid)
                        {
                            modelCurvesToRemove.AddRange(cid.AssociatedModelCurves);
                        }
                    }
                    catch (System.Exception e)
                    {
                        app?.ExceptionHandler?.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Convert to Model Lines", e.Message, e.StackTrace));
                    }
                }
                transaction.Commit();
            }

            return newModelCurves;
        }

        /// <summary>
        /// Creates room separators from the curves, using the active view or, when it has no level,
        /// the first view on the given level. Curves are first moved onto the plane and grouped
        /// into curve arrays, then NewRoomBoundaryLines is called per array; a failing call is
        /// logged and keeps all source model curves from deletion.
        /// </summary>
        private List<ModelCurve> GetNewRoomSeparators<T_CD>(
            IEnumerable<T_CD> curves,
            Plane plane,
            Level level,
            out List<ModelCurve> modelCurvesToRemove,
            ListControlCoreService<T>? listService) 
            where T_CD : CurveData
        {
            listService?.ProgressIncrementUpdate(1);
            modelCurvesToRemove = new List<ModelCurve>();
            List<ModelCurve> newModelCurves = new List<ModelCurve>();
            // A new FailureHandler, separate from the one used for wall creation, becomes this
            // transaction's failures preprocessor and is given the failure id constant for
            // overlapping room separation lines as its exceptional description id.
            FailureHandler failureHandler = new FailureHandler();
            Document document = app.GetDocument();
            using (Transaction transaction = new Transaction(document, "Convert to Room Separators Operation"))
            {
                transaction.Start();
                FailureHandlingOptions failurOpts = transaction.GetFailureHandlingOptions();
                failurOpts.SetFailuresPreprocessor(failureHandler);
                transaction.SetFailureHandlingOptions(failurOpts);
                failureHandler.ExceptionalDescriptionIds = new List<string>() { FailureIds.RoomSeparationLinesOverlap };

                SketchPlane associatedSketchPlane = SketchPlane.Create(document, plane);
                List<CurveArray> curvesArraysList = new List<CurveArray>();

                // Ids of curves already placed in an array, so each curve enters at most one
                // array.
                HashSet<string> alreadyProcessedIds = new HashSet<string>();

                // NewRoomBoundaryLines takes a view; when the active view has no GenLevel, the
                // first view whose level id value matches the target level is used instead.
                View? activeView = document.ActiveView?.GenLevel != null ? document.ActiveView : document.GetElementsOfClass<View>()?.FirstOrDefault(v => v.GenLevel?.Id?.GetValue() == level?.Id?.GetValue());
                if(activeView is null)
                {
                    listService?.UpdateIncomingMessage(MessageStrings.ViewWithNoLevelForCreation, DialogType.Error);
                    return newModelCurves;
                }

                // The inner loop appends every other curve not yet processed and marks it, so the
                // first outer pass gathers into one array all curves whose translation succeeds; a
                // curve whose translation throws in the inner loop stays unmarked for a later
                // outer pass.
                foreach (T_CD curve0 in curves)
                {
                    if (alreadyProcessedIds.Contains(curve0.Id))
                    {
                        continue;
                    }

                    // Each array starts with curve0, moved onto the plane the same way
                    // GetNewModelLines moves curves.
                    CurveArray curveArray = new CurveArray();
                    XYZ oldFirstPt0 = curve0.Curve.GetEndPoint(0);
                    XYZ updatedFirstPt0 = plane.ProjectOnto(oldFirstPt0);
                    var translationVector0 = updatedFirstPt0 - oldFirstPt0;
                    var curvetoCreate0 = curve0.Curve.CreateTransformed(Transform.CreateTranslation(translationVector0));

                    curveArray.Append(curvetoCreate0);

                    foreach (T_CD curve1 in curves)
                    {
                        if (curve0.Id != curve1.Id && !alreadyProcessedIds.Contains(curve1.Id))
                        {
                            try
                            {
                                XYZ oldFirstPt1 = curve1.Curve.GetEndPoint(0);
                                XYZ updatedFirstPt1 = plane.ProjectOnto(oldFirstPt1);
                                var translationVector1 = updatedFirstPt1 - oldFirstPt1;
                                var curvetoCreate1 = curve1.Curve.CreateTransformed(Transform.CreateTranslation(translationVector1));

                                curveArray.Append(curvetoCreate1);
                                alreadyProcessedIds.Add(curve1.Id);

                                if (curve1 is CurveIntersectionData cid)
                                {
                                    modelCurvesToRemove.AddRange(cid.AssociatedModelCurves);
                                }
                            }
                            catch { }
                        }
                    }                    
                    // curve0 is marked after its inner loop, and its source model curves are
                    // queued for deletion together with those of the curves appended to it.
                    alreadyProcessedIds.Add(curve0.Id);
                    if (curve0 is CurveIntersectionData cid0)
                    {
                        modelCurvesToRemove.AddRange(cid0.AssociatedModelCurves);
                    }
                    curvesArraysList.Add(curveArray);
                }
                listService?.ProgressIncrement();

                // Each array goes into one call; an exception empties the whole deletion list, so
                // no source model curve is deleted once any array fails.
                if (curvesArraysList?.Count > 0)
                {
                    foreach (CurveArray curveArray in curvesArraysList)
                    {
                        try
                        {
                            ModelCurveArray roomSeparatorsArray = document.Create?.NewRoomBoundaryLines(associatedSketchPlane, curveArray, activeView);
                            if (roomSeparatorsArray != null && roomSeparatorsArray.Size > 0)
                            {
                                foreach (ModelCurve roomSeparator in roomSeparatorsArray.OfType<ModelCurve>())
                                {
                                    newModelCurves.Add(roomSeparator);
                                }
                            }
                        }
                        catch (System.Exception e)
                        {
                            app?.ExceptionHandler?.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Create Room Separators Array", e.Message, e.StackTrace));
                            modelCurvesToRemove.Clear();
                        }
                    }
                }
                transaction.Commit();
            }
            return newModelCurves;
        }

        /// <summary>
        /// Entry point shared by all creation paths. It validates the creation level and wall type,
        /// then either repeats interactive picks until the user cancels or runs one batch analysis;
        /// IsByAxis chooses single axis lines over pairs of parallels in both modes. Failure text
        /// gathered by the handler is shown at the end.
        /// </summary>
        private List<T_Ele> CreateWallsByCurves<T_Ele>(
            ICollection<CurveIntersectionData> curves,
            RevitWallsByLinesCreationData revitOperationData,
            FailureHandler failureHandler,
            out List<ModelCurve> usedModelCurves,
            ListControlCoreService<T>? listService)
            where T_Ele : Element
        {
            listService?.ProgressIncrementUpdate(2);
            usedModelCurves = new List<ModelCurve>();
            List<T_Ele> createdWalls = new List<T_Ele>();
            if (curves == null || curves.Count <= 0)
            {
                return createdWalls;
            }

            // A null creation level and a level id value of -1 both count as missing and report
            // the same error as a view without a level.
            if (revitOperationData.CreationLevel is null || revitOperationData.CreationLevel.Id.GetValue() == -1)
            {
                listService?.UpdateIncomingMessage(MessageStrings.ViewWithNoLevelForCreation, DialogType.Error);
                listService?.ProgressIncrement(2);
                return createdWalls;
            }
            // Without a wall type nothing is created and no message is shown, also when T_Ele is
            // ModelCurve.
            if (revitOperationData.WallType is null)
            {
                listService?.ProgressIncrement(2);
                return createdWalls;
            }
            listService?.ProgressIncrement();

            
                // Picking mode: each loop pass asks for one pick and creates at most one object.
                // The loop ends only through the two Revit exceptions below;
                // OperationCanceledException is what the selection API throws when the user
                // cancels a pick.
                if (revitOperationData.CreationByRetrievalMode == CreationByRetrievalMode.Picking)
                {
                    string messageToUser = revitOperationData.IsByAxis ? MessageStrings.PickLinesforWalls : MessageStrings.ClickParallelLinesforWall;
                    // The prompt is shown while focus moves to the host viewport;
                    // RestoreMainContainerFocus after the loop gives focus back.
                    app?.StateManager?.FocusOnHostViewport(messageToUser);
                    while (true)
                    {
                        try
                        {
                            (T_Ele? createdObjectData, List<ModelCurve>? usedModelCurvesToRemove) =
                                revitOperationData.IsByAxis ? CreateObjectByCurvePicking<T_Ele>(curves, revitOperationData, failureHandler, listService) : CreateObjectByPointPicking<T_Ele>(curves, revitOperationData, failureHandler, listService);
                            // Used model curves reported by a pass are kept even when that pass
                            // created no object.
                            if (usedModelCurvesToRemove != null)
                            {
                                usedModelCurves.AddRange(usedModelCurvesToRemove);
                            }
                            if (createdObjectData is not null)
                            {
                                createdWalls.Add(createdObjectData);
                            }
                            // Goes straight to the next pick, so the user can place objects one
                            // after another.
                            continue;
                        }
                        catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                        {
                            // Cancelling the pick ends the loop, keeping every object created so
                            // far.
                            break;
                        }
                        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                        {
                            // An invalid-operation exception from Revit also ends the loop with
                            // the objects created so far.
                            break;
                        }
                    }
                    app?.StateManager?.RestoreMainContainerFocus();
                }
                else
                {
                    (List<T_Ele>? createdObjectsData, List<ModelCurve>? usedModelCurvesToRemove) = revitOperationData.IsByAxis
                        ? CreateObjectsByCurvesAxesAnalysis<T_Ele>(curves, revitOperationData, failureHandler, listService)
                        : CreateObjectsByCurvesAnalysis<T_Ele>(curves, revitOperationData, failureHandler, listService);
                    if (createdObjectsData is not null)
                    {
                        // The analysis result replaces the empty list, and its used model curves
                        // are appended.
                        createdWalls = createdObjectsData;
                    }
                    if (usedModelCurvesToRemove != null)
                    {
                        usedModelCurves.AddRange(usedModelCurvesToRemove);
                    }
                }
                listService?.ProgressIncrement();
                // Any failure text the handler gathered during all creation calls is posted as an
                // error message.
                listService?.UpdateIncomingMessage(failureHandler?.GetFailureString(), DialogType.Error);
            

            return createdWalls;
        }

        /// <summary>
        /// Builds one wall (or line) between the two parallel curves nearest to a picked point. The
        /// point is projected onto both curves; the reference curve, chosen by length, is offset by
        /// half the distance between the two projections toward the other curve, and that distance
        /// becomes the wall width.
        /// </summary>
        private (T_Ele?, List<ModelCurve>?) CreateObjectByPointPicking<T_Ele>(
            ICollection<CurveIntersectionData> curves,
            RevitWallsByLinesCreationData revitOperationData,
            FailureHandler failureHandler,
            ListControlCoreService<T>? listService)
            where T_Ele: Element
        {
            UIDocument uid = app.GetUIDocument();
            // The UI document is expected to be present here; its document is read without a null
            // check.
            Document document = uid!.Document;
            (T_Ele?, List<ModelCurve>?) creationData = new (null, null);

            if (curves == null || curves.Count <= 0)
            {
                return creationData;
            }

            listService?.ProgressIncrementUpdate(3);
            // No object snapping is used, so the point is exactly where the user clicked;
            // cancelling throws and ends the caller's picking loop.
            XYZ? pickedPointForSelection = uid?.Selection?.PickPoint(ObjectSnapTypes.None, MessageStrings.ClickParallelLinesforWall);

            (CurveIntersectionData? closestParallel, CurveIntersectionData? furthestParallel) = GetParallelCurvesClosesToPoint(curves, pickedPointForSelection, out var orderedCurvesFromDistances);
            listService?.ProgressIncrement();
            // GetParallelCurvesClosesToPoint returns both curves or neither, except when the point
            // lies exactly on a line, which returns whatever was found up to then; a missing curve
            // ends this pick without creating anything.
            if (closestParallel == null || furthestParallel == null || orderedCurvesFromDistances is null)
            {
                listService?.ProgressIncrement(2);
                return creationData;
            }

            // With the longest-line option, each curve of the pair is first grown by joining
            // collinear pieces that share an endpoint with it, repeating passes until one joins
            // nothing; the pieces' model curves are added to the curve's own so they are reported
            // as used.
            if (revitOperationData.IsLongestLineReference)
            {
                if (closestParallel.Curve is Line closestParallelCurve)
                {
                    bool prolongingLinePartsFound = true;
                    List<CurveIntersectionData> prolongingParts = new List<CurveIntersectionData>();
                    while (prolongingLinePartsFound == true)
                    {
                        prolongingLinePartsFound = false;
                        foreach (CurveIntersectionData part in orderedCurvesFromDistances)
                        {
                            if (part.Id != closestParallel.Id && 
                                part.Curve is Line part0 && part0.HasSameAxisInPlanView(closestParallelCurve, parallellTolerance))
                            {
                                XYZ? outboundPoint = null;
                                XYZ? commonPoint = null;

                                // Example: closest line (0,0)-(5,0) and piece (5,0)-(8,0); its end
                                // 1 matches the piece's end 0, so outboundPoint is (0,0) and
                                // commonPoint (8,0), giving (0,0)-(8,0).
                                if (closestParallelCurve.GetEndPoint(0).IsAlmostEqualTo(part0.GetEndPoint(0)))
                                {
                                    outboundPoint = part0.GetEndPoint(1);
                                    commonPoint = closestParallelCurve.GetEndPoint(1);
                                }
                                else if (closestParallelCurve.GetEndPoint(0).IsAlmostEqualTo(part0.GetEndPoint(1)))
                                {
                                    outboundPoint = part0.GetEndPoint(0);
                                    commonPoint = closestParallelCurve.GetEndPoint(1);
                                }
                                else if (closestParallelCurve.GetEndPoint(1).IsAlmostEqualTo(part0.GetEndPoint(0)))
                                {
                                    outboundPoint = closestParallelCurve.GetEndPoint(0);
                                    commonPoint = part0.GetEndPoint(1);
                                }
                                else if (closestParallelCurve.GetEndPoint(1).IsAlmostEqualTo(part0.GetEndPoint(1)))
                                {
                                    outboundPoint = closestParallelCurve.GetEndPoint(0);
                                    commonPoint = part0.GetEndPoint(0);
                                }

                                // The join is skipped when the joined line would be no longer than
                                // the short-curve tolerance, since Line.CreateBound rejects such
                                // short lines.
                                if (outboundPoint != null && commonPoint != null && outboundPoint.DistanceTo(commonPoint) > shortCurveTolerance)
                                {
                                    closestParallelCurve = Line.CreateBound(outboundPoint, commonPoint);
                                    prolongingLinePartsFound = true;
                                    prolongingParts.Add(part);

                                    closestParallel.Curve = closestParallelCurve;
                                    closestParallel.AssociatedModelCurves.AddRange(part.AssociatedModelCurves);
                                }
                            }
                        }
                        // Joined pieces are removed after the pass rather than during it, because
                        // the foreach is still enumerating that list.
                        if(prolongingParts.Count > 0)
                        {
                            orderedCurvesFromDistances.RemoveRange(prolongingParts);
                        }
                    }
                }

                // Same joining for the second curve of the pair.
                if (furthestParallel.Curve is Line furthestParallelCurve)
                {
                    bool prolongingLinePartsFound = true;
                    while (prolongingLinePartsFound == true)
                    {
                        prolongingLinePartsFound = false;
                        List<CurveIntersectionData> prolongingParts = new List<CurveIntersectionData>();
                        foreach (CurveIntersectionData part in orderedCurvesFromDistances)
                        {
                            if (part.Id != furthestParallel.Id && 
                                part.Curve is Line part0 && part0.HasSameAxisInPlanView(furthestParallelCurve, parallellTolerance))
                            {
                                XYZ? outboundPoint = null;
                                XYZ? commonPoint = null;

                                if (furthestParallelCurve.GetEndPoint(0).IsAlmostEqualTo(part0.GetEndPoint(0)))
                                {
                                    outboundPoint = part0.GetEndPoint(1);
                                    commonPoint = furthestParallelCurve.GetEndPoint(1);
                                }
                                else if (furthestParallelCurve.GetEndPoint(0).IsAlmostEqualTo(part0.GetEndPoint(1)))
                                {
                                    outboundPoint = part0.GetEndPoint(0);
                                    commonPoint = furthestParallelCurve.GetEndPoint(1);
                                }
                                else if (furthestParallelCurve.GetEndPoint(1).IsAlmostEqualTo(part0.GetEndPoint(0)))
                                {
                                    outboundPoint = furthestParallelCurve.GetEndPoint(0);
                                    commonPoint = part0.GetEndPoint(1);
                                }
                                else if (furthestParallelCurve.GetEndPoint(1).IsAlmostEqualTo(part0.GetEndPoint(1)))
                                {
                                    outboundPoint = furthestParallelCurve.GetEndPoint(0);
                                    commonPoint = part0.GetEndPoint(0);
                                }

                                if (outboundPoint != null && commonPoint != null && outboundPoint.DistanceTo(commonPoint) > shortCurveTolerance)
                                {
                                    furthestParallelCurve = Line.CreateBound(outboundPoint, commonPoint);
                                    prolongingLinePartsFound = true;
                                    prolongingParts.Add(part);

                                    furthestParallel.Curve = furthestParallelCurve;
                                    furthestParallel.AssociatedModelCurves.AddRange(part.AssociatedModelCurves);
                                }
                            }
                        }
                        if (prolongingParts?.Count > 0)
                        {
                            orderedCurvesFromDistances.RemoveRange(prolongingParts);
                        }
                    }
                }
            }
            listService?.ProgressIncrement();
            if (closestParallel is null || furthestParallel is null)
            {
                listService?.ProgressIncrement();
                return creationData;
            }

            // Each projection uses the curve's own start Z, so the pick's elevation does not
            // change the distance between the two points.
            Curve closestParallelCurveData = closestParallel.Curve;
            Curve furthestParallelCurveData = furthestParallel.Curve;
            XYZ closestIntersectionPoint = closestParallelCurveData.Project(pickedPointForSelection?.WithNewZValue(closestParallelCurveData.GetEndPoint(0).Z)).XYZPoint;
            XYZ furthestIntersectionPoint = furthestParallelCurveData.Project(pickedPointForSelection?.WithNewZValue(furthestParallelCurveData.GetEndPoint(0).Z)).XYZPoint;

            Curve longestCurve;
            XYZ wallExteriorPoint, wallInteriorPoint;
            // With the longest-line option the longer curve is the reference, otherwise the
            // shorter; ties go to the closest curve either way. The reference's projection becomes
            // the exterior point and the other projection the interior point.
            if ((revitOperationData.IsLongestLineReference && closestParallelCurveData.Length >= furthestParallelCurveData.Length) ||
               (!revitOperationData.IsLongestLineReference && closestParallelCurveData.Length <= furthestParallelCurveData.Length))
            {
                longestCurve = closestParallelCurveData;
                wallExteriorPoint = closestIntersectionPoint;
                wallInteriorPoint = furthestIntersectionPoint;
            }
            else
            {
                longestCurve = furthestParallelCurveData;
                wallExteriorPoint = furthestIntersectionPoint;
                wallInteriorPoint = closestIntersectionPoint;
            }

            // The segment between the two projections measures the wall width; its length is later
            // passed to CreateWall.
            Line midlineCurve = Line.CreateBound(wallExteriorPoint, wallInteriorPoint);
            double directionMultiplier = 1.0;
            // The reference direction crossed with Z gives a plan perpendicular. Example:
            // reference (0,0)-(10,0), exterior (5,0), interior (5,2), width 2: the perpendicular
            // is (0,-1,0), a step of 1 from the exterior reaches (5,-1), 3 from the interior and
            // so more than 2, so the multiplier becomes -1.
            XYZ directionDetectionLine = Line.CreateBound(longestCurve.GetEndPoint(0), longestCurve.GetEndPoint(1)).Direction.CrossProduct(XYZ.BasisZ);
            if (wallExteriorPoint.Add(directionDetectionLine.Multiply(midlineCurve.Length / 2)).DistanceTo(wallInteriorPoint) > midlineCurve.Length)
            {
                directionMultiplier = -1.0;
            }
            // The reference is offset by half the width (the distance from the exterior point to
            // the segment's midpoint), signed by the test above, giving a placement curve halfway
            // between the two parallels.
            var placementCurve = longestCurve.CreateOffset(directionMultiplier * wallExteriorPoint.DistanceTo(midlineCurve.GetMidPoint()), XYZ.BasisZ);

            // ================================================================================
            // WALL OR LINE CREATION
            // ================================================================================
            if (typeof(T_Ele) == typeof(ModelCurve))
            {
                // Line output: the placement curve is drawn as one model line or room separator at
                // the creation level's elevation, or at elevation 0 when no level is set.
                Plane plane = Plane.CreateByNormalAndOrigin(XYZ.BasisZ, new XYZ(0, 0, revitOperationData.CreationLevel?.Elevation ?? 0));
                if (revitOperationData.LineType == LineType.Line)
                {
                    var lines = GetNewModelLines(new List<CurveData>() { new CurveData(placementCurve) }, plane, out var modelCurvesToRemove);
                    // The as-cast works because T_Ele is ModelCurve in this branch.
                    creationData.Item1 = lines?.FirstOrDefault() as T_Ele;
                }
                else
                {
                    var lines = GetNewRoomSeparators(new List<CurveData>() { new CurveData(placementCurve) }, plane, revitOperationData.CreationLevel, out var modelCurvesToRemove, listService);
                    creationData.Item1 = lines?.FirstOrDefault() as T_Ele;
                }
            }
            else
            {
                // The measured distance is passed as the width, which CreateWall may use to choose
                // a matching wall type.
                creationData.Item1 = CreateWall(placementCurve, revitOperationData, midlineCurve.Length, failureHandler, listService) as T_Ele;
            }
            // -------------------------------------------------------------------------------
            List<ModelCurve> usedCurves = new List<ModelCurve>();
            // Both source curves, with any pieces joined into them, are reported as used.
            usedCurves.AddRange(closestParallel.AssociatedModelCurves);
            usedCurves.AddRange(furthestParallel.AssociatedModelCurves);
            creationData.Item2 = usedCurves;
            listService?.ProgressIncrement();
            return creationData;
        }

        /// <summary>
        /// Builds one wall (or line) directly on the curve nearest to a picked point, treating that
        /// curve as the wall axis. The width comes from the wall type, not from a measurement.
        /// </summary>
        private (T_Ele?, List<ModelCurve>?) CreateObjectByCurvePicking<T_Ele>(
            ICollection<CurveIntersectionData> curves,
            RevitWallsByLinesCreationData revitOperationData,
            FailureHandler failureHandler,
            ListControlCoreService<T>? listService)
            where T_Ele: Element
 
        {
            listService?.ProgressIncrementUpdate(3);
            UIDocument uid = app.GetUIDocument();
            Document document = uid!.Document;
            (T_Ele?, List<ModelCurve>?) creationData = new(null, null);
            T_Ele? wallObject = null;
            if (curves == null || curves.Count <= 0)
            {
                listService?.ProgressIncrement(3);
                return creationData;
            }
            // Nearest snapping lets the pick land on an existing line.
            XYZ? pickedPointForSelection = uid?.Selection?.PickPoint(ObjectSnapTypes.Nearest, MessageStrings.PickLinesforWalls);
            // Each curve records the foot of the point's projection and its distance, using the
            // curve's own start Z so the pick's elevation does not matter; these fields stay on
            // the shared objects after this pick.
            foreach (CurveIntersectionData curveData in curves)
            {
                IntersectionResult ir = curveData.Curve.Project(pickedPointForSelection?.WithNewZValue(curveData.Curve.GetEndPoint(0).Z));
                curveData.IntersectedPoint = ir.XYZPoint;
                curveData.DistanceToParallel = ir.Distance;
            }
            listService?.ProgressIncrement();
            // Ordering by that distance puts the curve nearest to the pick first.
            List<CurveIntersectionData> sortedCurves = curves.OrderBy(d => d.DistanceToParallel).ToList();
            CurveIntersectionData? closestParallel = sortedCurves.FirstOrDefault();
            if (closestParallel == null)
            {
                listService?.ProgressIncrement(2);
                return creationData;
            }

            // Same endpoint joining as in CreateObjectByPointPicking, applied only to the picked
            // curve.
            if (revitOperationData.IsLongestLineReference)
            {
                if (closestParallel.Curve is Line closestParallelCurve)
                {
                    bool prolongingLinePartsFound = true;
                    List<CurveIntersectionData> prolongingParts = new List<CurveIntersectionData>();
                    while (prolongingLinePartsFound == true)
                    {
                        prolongingLinePartsFound = false;
                        foreach (CurveIntersectionData part in sortedCurves)
                        {
                            if (part.Id != closestParallel.Id && part.Curve is Line part0 && part0.HasSameAxisInPlanView(closestParallelCurve, parallellTolerance))
                            {
                                XYZ? outboundPoint = null;
                                XYZ? commonPoint = null;

                                if (closestParallelCurve.GetEndPoint(0).IsAlmostEqualTo(part0.GetEndPoint(0)))
                                {
                                    outboundPoint = part0.GetEndPoint(1);
                                    commonPoint = closestParallelCurve.GetEndPoint(1);
                                }
                                else if (closestParallelCurve.GetEndPoint(0).IsAlmostEqualTo(part0.GetEndPoint(1)))
                                {
                                    outboundPoint = part0.GetEndPoint(0);
                                    commonPoint = closestParallelCurve.GetEndPoint(1);
                                }
                                else if (closestParallelCurve.GetEndPoint(1).IsAlmostEqualTo(part0.GetEndPoint(0)))
                                {
                                    outboundPoint = closestParallelCurve.GetEndPoint(0);
                                    commonPoint = part0.GetEndPoint(1);
                                }
                                else if (closestParallelCurve.GetEndPoint(1).IsAlmostEqualTo(part0.GetEndPoint(1)))
                                {
                                    outboundPoint = closestParallelCurve.GetEndPoint(0);
                                    commonPoint = part0.GetEndPoint(0);
                                }

                                if (outboundPoint != null && commonPoint != null && outboundPoint.DistanceTo(commonPoint) > shortCurveTolerance)
                                {
                                    closestParallelCurve = Line.CreateBound(outboundPoint, commonPoint);
                                    prolongingLinePartsFound = true;
                                    prolongingParts.Add(part);

                                    closestParallel.Curve = closestParallelCurve;
                                    closestParallel.AssociatedModelCurves.AddRange(part.AssociatedModelCurves);
                                }
                            }
                        }
                        if(prolongingParts?.Count > 0)
                        {
                            sortedCurves.RemoveRange(prolongingParts);
                        }
                    }
                }
            }
            listService?.ProgressIncrement();
            if (closestParallel is null)
            {
                listService?.ProgressIncrement();
                return creationData;
            }

            // Unlike point picking, no offset is applied; the curve itself, merged or not, is the
            // placement curve.
            Curve closestParallelCurveData = closestParallel.Curve;

            // ================================================================================
            // WALL OR LINE CREATION
            // ================================================================================
            if (typeof(T_Ele) == typeof(ModelCurve))
            {
                Plane plane = Plane.CreateByNormalAndOrigin(XYZ.BasisZ, new XYZ(0, 0, revitOperationData.CreationLevel?.Elevation ?? 0));
                if (revitOperationData.LineType == LineType.Line)
                {
                    var lines = GetNewModelLines(new List<CurveData>() { closestParallel }, plane, out var modelCurvesToRemove);
                    wallObject = lines?.FirstOrDefault() as T_Ele;
                }
                else
                {
                    var lines = GetNewRoomSeparators(new List<CurveData>() { closestParallel }, plane, revitOperationData.CreationLevel, out var modelCurvesToRemove, listService);
                    wallObject = lines?.FirstOrDefault() as T_Ele;
                }
            }
            else
            {
                // Zero is passed as width when the operation data has no wall type, a case
                // CreateWallsByCurves already returns on.
                wallObject = CreateWall(closestParallelCurveData, revitOperationData, revitOperationData.WallType?.Width ?? 0d, failureHandler, listService) as T_Ele;
            }
            // -------------------------------------------------------------------------------

            creationData = (wallObject, closestParallel.AssociatedModelCurves);
            listService?.ProgressIncrement();
            return creationData;
        }

        /// <summary>
        /// Batch path for pairs of parallels. It removes curves contained in others, merges
        /// collinear pieces across gaps up to MaxWidth, finds for each curve a parallel within
        /// MinWidth..MaxWidth, keeps one curve per pair, builds a placement curve between each
        /// pair, then joins, splits and extends those curves and measures widths before creating
        /// walls or lines. Contained curves are passed to RemoveRange on the input collection
        /// itself.
        /// </summary>
        private (List<T_Ele>?, List<ModelCurve>?) CreateObjectsByCurvesAnalysis<T_Ele>(
            ICollection<CurveIntersectionData> curves,
            RevitWallsByLinesCreationData revitOperationData,
            FailureHandler failureHandler,
            ListControlCoreService<T>? listService)
            where T_Ele: Element
        {
            Document document = app.GetDocument();
            (List<T_Ele>?, List<ModelCurve>?) creationData = new(null, null);
            List<T_Ele> createdWalls = new List<T_Ele>();
            List<CurveData> longestCurvesData = new List<CurveData>();
            List<ModelCurve> usedElements = new List<ModelCurve>();

            if (curves == null || curves.Count <= 0)
            {
                listService?.UpdateIncomingMessage(MessageStrings.NoWallPlacementForRequirements, DialogType.Error);
                return creationData;
            }

            listService?.ProgressIncrementUpdate(5);
            HashSet<string> completedObjectsIds = new HashSet<string>();
            List<CurveIntersectionData> extendedCids = new List<CurveIntersectionData>();
            List<CurveIntersectionData> overlappedCurves = new List<CurveIntersectionData>();
            // Copy of the input geometry taken before any removal or merging; widths are later
            // measured against these original curves.
            List<CurveData> originalCurvesData = curves.Select(c => new CurveData(c.Curve)).ToList();

            // Removing curves entirely contained in other overlapping curves
            foreach (CurveIntersectionData curve0 in curves)
            {
                if (!overlappedCurves.Contains(curve0))
                {
                    foreach (CurveIntersectionData curve1 in curves)
                    {
                        if (curve1.Id != curve0.Id && !overlappedCurves.Contains(curve1))
                        {
                            SetComparisonResult firstVsSecond = curve0.Curve.Intersect(curve1.Curve);
                            SetComparisonResult secondVsFirst = curve1.Curve.Intersect(curve0.Curve);
                            if (secondVsFirst == SetComparisonResult.Equal || secondVsFirst == SetComparisonResult.Superset || firstVsSecond == SetComparisonResult.Equal || firstVsSecond == SetComparisonResult.Superset)
                            {
                                if (curve0.Curve.Length >= curve1.Curve.Length)
                                {
                                    if ((curve0.Curve.Project(curve1.Curve.GetEndPoint(0)).Distance).IsValueEqual(0, revitOperationData.AlignmentTolerance) && (curve0.Curve.Project(curve1.Curve.GetEndPoint(1)).Distance).IsValueEqual(0, revitOperationData.AlignmentTolerance))
                                    {
                                        overlappedCurves.Add(curve1);
                                    }
                                }
                                else if ((curve1.Curve.Project(curve0.Curve.GetEndPoint(0)).Distance).IsValueEqual(0, revitOperationData.AlignmentTolerance) && (curve1.Curve.Project(curve0.Curve.GetEndPoint(1)).Distance).IsValueEqual(0, revitOperationData.AlignmentTolerance))
                                {
                                    overlappedCurves.Add(curve0);
                                }
                            }
                        }
                    }
                }
            }

            if (overlappedCurves?.Count > 0)
            {
                curves.RemoveRange(overlappedCurves);
            }
            listService?.ProgressIncrement();

            // Extending each line with its collinear neighbours within the maximum width range
            foreach (CurveIntersectionData cidCurves in curves)
            {
                if (!completedObjectsIds.Contains(cidCurves.Id))
                {
                    var ProcessedCurve = cidCurves.Curve;
                    if (ProcessedCurve is Line line)
                    {
                        List<CurveIntersectionData> sortedPossibleParallels = curves.Where(d => d.Curve is Line).OrderBy(d => line.Project(((Line)d.Curve).Origin).Distance).ToList();

                        bool prolongingLinePartsFound = true;
                        while (prolongingLinePartsFound == true)
                        {
                            prolongingLinePartsFound = false;
                            foreach (CurveIntersectionData part in sortedPossibleParallels)
                            {
                                if (part.Id != cidCurves.Id && !completedObjectsIds.Contains(part.Id))
                                {
                                    if (part.Curve is Line partLine && partLine.HasSameAxisInPlanView(line, parallellTolerance))
                                    {
                                        // The unbound copy lets the far endpoint of the piece be
                                        // projected beyond the line's current ends.
                                        Curve unboundLine = line.Clone();
                                        unboundLine.MakeUnbound();
                                        XYZ lineStart = line.GetEndPoint(0);
                                        XYZ lineEnd = line.GetEndPoint(1);
                                        XYZ partStart = partLine.GetEndPoint(0);
                                        XYZ partEnd = partLine.GetEndPoint(1);
                                        // Example: line (0,0)-(10,0) with MaxWidth 0.5 gives
                                        // (-0.5,0)-(10.5,0); a piece (10.3,0)-(15,0) has its start
                                        // on it, nearer the line's end, so the result runs from
                                        // (0,0) to the projection of (15,0), i.e. (0,0)-(15,0),
                                        // bridging the 0.3 gap.
                                        XYZ extendedStart = lineStart.Add(line.Direction.Negate().Multiply(revitOperationData.MaxWidth));
                                        XYZ extendedEnd = lineEnd.Add(line.Direction.Multiply(revitOperationData.MaxWidth));
                                        Line extendedLine = Line.CreateBound(extendedStart, extendedEnd);

                                        XYZ? outboundPoint = null;
                                        XYZ? commonPoint = null;

                                        if (lineStart.DistanceTo(partStart) < lineStart.DistanceTo(partEnd))
                                        {
                                            if (extendedLine.Project(partStart).Distance.IsValueEqual(0, revitOperationData.AlignmentTolerance))
                                            {
                                                if (lineStart.DistanceTo(partStart) < lineEnd.DistanceTo(partStart))
                                                {
                                                    outboundPoint = unboundLine.Project(partEnd).XYZPoint;
                                                    commonPoint = lineEnd;
                                                }
                                                else
                                                {
                                                    outboundPoint = lineStart;
                                                    commonPoint = unboundLine.Project(partEnd).XYZPoint;
                                                }
                                            }
                                        }
                                        else if (extendedLine.Project(partEnd).Distance.IsValueEqual(0, revitOperationData.AlignmentTolerance))
                                        {
                                            if (lineStart.DistanceTo(partEnd) < lineEnd.DistanceTo(partEnd))
                                            {
                                                outboundPoint = unboundLine.Project(partStart).XYZPoint;
                                                commonPoint = lineEnd;
                                            }
                                            else
                                            {
                                                outboundPoint = lineStart;
                                                commonPoint = unboundLine.Project(partStart).XYZPoint;
                                            }
                                        }

                                        // As elsewhere, a join that would give a line no longer
                                        // than the short-curve tolerance is skipped.
                                        if (outboundPoint != null && commonPoint != null && outboundPoint.DistanceTo(commonPoint) > shortCurveTolerance)
                                        {
                                            line = Line.CreateBound(outboundPoint, commonPoint);
                                            prolongingLinePartsFound = true;
                                            completedObjectsIds.Add(part.Id);

                                            cidCurves.Curve = line;
                                            cidCurves.AssociatedModelCurves.AddRange(part.AssociatedModelCurves);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Every processed curve is kept, line or not, grown or not; absorbed pieces
                    // are left out.
                    completedObjectsIds.Add(cidCurves.Id);
                    extendedCids.Add(cidCurves);
                }
            }
            listService?.ProgressIncrement();

            // Finding the closest valid parallel of each curve
            foreach (CurveIntersectionData cid in extendedCids)
            {
                // Candidates come from GetSurroundingCurves with the same value for all three
                // distance arguments; for a line only candidates on the same axis in plan remain.
                List<CurveIntersectionData>? surroundingCurves = cid.GetSurroundingCurves(extendedCids, 3.2808398950131235, 3.2808398950131235, 3.2808398950131235);
                if (cid.Curve is Line)
                {
                    surroundingCurves = surroundingCurves?.Where(c => c.Curve.HasSameAxisInPlanView(cid.Curve, parallellTolerance))?.ToList();
                }

                if (surroundingCurves?.Count > 0)
                {
                    double? minDistance = null;
                    foreach (CurveIntersectionData surroundingCurve in surroundingCurves)
                    {
                        if (cid.Id == surroundingCurve.Id)
                        {
                            continue;
                        }

                        double cidMidPointZ = cid.Curve.GetMidPoint().Z;
                        double surroundingMidPointZ = surroundingCurve.Curve.GetMidPoint().Z;
                        XYZ? intersectedPoint = null;
                        XYZ? parallelPoint = null;
                        double? distance = null;
                        bool validParallel = false;
                        // Sampling always runs on the shorter curve of the pair (cid on a tie) and
                        // projects onto the longer one at the longer one's mid Z.
                        bool isCidShorter = cid.Curve.Length <= surroundingCurve.Curve.Length;

                        List<XYZ> curveReferences;
                        Curve projectionCurve;
                        double projectionZ;
                        if (isCidShorter)
                        {
                            // Samples are the midpoint and two points inset from the ends by the
                            // smaller of 0.16404199475065617 and a third of the length, as a
                            // normalized parameter step. Example: length 0.3 gives a step of 0.1 /
                            // 0.3, so samples at one third, one half and two thirds; length 3
                            // gives about 0.0547, so samples near 5.5% and 94.5%.
                            double paramtrIncrement = (0.16404199475065617 > cid.Curve.Length / 3 ? cid.Curve.Length / 3 : 0.16404199475065617) / cid.Curve.Length;
                            curveReferences = new List<XYZ>()
                            {
                                cid.Curve.GetMidPoint(),
                                cid.Curve.Evaluate(cid.Curve.ComputeNormalizedParameter(cid.Curve.GetEndParameter(0)) + paramtrIncrement, true),
                                cid.Curve.Evaluate(cid.Curve.ComputeNormalizedParameter(cid.Curve.GetEndParameter(1)) - paramtrIncrement, true)
                            };
                            projectionCurve = surroundingCurve.Curve;
                            projectionZ = surroundingMidPointZ;
                        }
                        else
                        {
                            double paramtrIncrement = (0.16404199475065617 > surroundingCurve.Curve.Length / 3 ? surroundingCurve.Curve.Length / 3 : 0.16404199475065617) / surroundingCurve.Curve.Length;
                            curveReferences = new List<XYZ>()
                            {
                                surroundingCurve.Curve.GetMidPoint(),
                                surroundingCurve.Curve.Evaluate(surroundingCurve.Curve.ComputeNormalizedParameter(surroundingCurve.Curve.GetEndParameter(0)) + paramtrIncrement, true),
                                surroundingCurve.Curve.Evaluate(surroundingCurve.Curve.ComputeNormalizedParameter(surroundingCurve.Curve.GetEndParameter(1)) - paramtrIncrement, true)
                            };
                            projectionCurve = cid.Curve;
                            projectionZ = cidMidPointZ;
                        }

                        int pt = 0;
                        while (pt <= 2 && !validParallel)
                        {
                            IntersectionResult projection = projectionCurve.Project(curveReferences[pt].WithNewZValue(projectionZ));
                            distance = projection.Distance;
                            // IntersectedPoint always ends up on cid and ParallelPoint on the
                            // candidate, whichever curve was sampled.
                            if (isCidShorter)
                            {
                                intersectedPoint = curveReferences[pt];
                                parallelPoint = projection.XYZPoint;
                            }
                            else
                            {
                                intersectedPoint = projection.XYZPoint;
                                parallelPoint = curveReferences[pt];
                            }

                            // A sample is rejected when its distance is at or below the
                            // short-curve tolerance or outside MinWidth..MaxWidth; the next sample
                            // is tried.
                            if (distance <= shortCurveTolerance || distance < revitOperationData.MinWidth || distance > revitOperationData.MaxWidth)
                            {
                                pt++;
                                continue;
                            }

                            // For lines the segment between the two points must also be
                            // perpendicular to cid in plan, which rejects samples whose projection
                            // was clamped to an end of the other curve; other curve types accept
                            // the first in-range sample.
                            if (cid.Curve is Line cidLine)
                            {
                                if (Line.CreateBound(intersectedPoint, parallelPoint).Direction.IsPerpendicularAtPlane(cidLine.Direction, XYZ.BasisZ))
                                {
                                    validParallel = true;
                                }
                                else
                                {
                                    pt++;
                                }
                            }
                            else
                            {
                                validParallel = true;
                            }
                        }

                        if (validParallel)
                        {
                            // The first valid candidate is always taken. Afterwards a candidate
                            // replaces it only if both curves are non-lines and it is closer, or
                            // both are lines on the same axis and the current parallel is shorter;
                            // lines therefore favour the longer parallel rather than the nearer
                            // one.
                            if (minDistance.HasValue &&
                                !(cid.Curve is not Line && surroundingCurve.Curve is not Line && distance < minDistance) &&
                                !(cid.Curve is Line cidAxisLine && surroundingCurve.Curve is Line surroundingLine &&
                                  cidAxisLine.HasSameAxisInPlanView(surroundingLine, 0.1) && cid.Parallel?.Curve?.Length < surroundingCurve.Curve.Length))
                            {
                                continue;
                            }

                            // The winning candidate's points, distance and curve are written onto
                            // cid for the pairing and placement steps.
                            minDistance = distance;
                            cid.IntersectedPoint = intersectedPoint;
                            cid.DistanceToParallel = minDistance;
                            cid.Parallel = surroundingCurve;
                            cid.ParallelPoint = parallelPoint;
                        }
                    }
                }
            }
            listService?.ProgressIncrement();

            // Curves with no parallel in range drop out here.
            extendedCids = extendedCids.Where(c => c.Parallel != null).ToList();
            List<CurveIntersectionData> validCurvesData = GetValidCurves(extendedCids);
            if (validCurvesData == null || validCurvesData.Count <= 0)
            {
                listService?.ProgressIncrement(2);
                listService?.UpdateIncomingMessage(MessageStrings.NoWallPlacementForRequirements, DialogType.Error);
                return creationData;
            }

            // Getting the midline curve of each pair of parallels
            foreach (CurveIntersectionData validCurve in validCurvesData)
            {
                Curve? referenceCurve = null;
                XYZ? wallExteriorPoint = null;
                XYZ? wallInteriorPoint = null;
                // A curve flagged by GetValidCurves as alone uses its own projection points, with
                // itself as reference.
                if (validCurve.IsShortestAlone)
                {
                    referenceCurve = validCurve.Curve;
                    wallExteriorPoint = validCurve.IntersectedPoint;
                    wallInteriorPoint = validCurve.ParallelPoint;
                }
                else
                {
                    // For a pair, the longer curve (validCurve on a tie) is the reference and its
                    // point on itself the exterior point. When the parallel is longer, the
                    // parallel becomes the reference, its IntersectedPoint (on itself) the
                    // exterior point and its ParallelPoint the interior point.
                    bool isLongestCurve = validCurve.Curve.Length >= validCurve.Parallel?.Curve?.Length;
                    XYZ? curvePoint = isLongestCurve ? validCurve.IntersectedPoint : validCurve.Parallel?.ParallelPoint;
                    XYZ? parallelPoint = isLongestCurve ? validCurve.ParallelPoint : validCurve.Parallel?.IntersectedPoint;
                    if (isLongestCurve)
                    {
                        referenceCurve = validCurve.Curve;
                        wallExteriorPoint = curvePoint;
                        wallInteriorPoint = parallelPoint;
                    }
                    else
                    {
                        referenceCurve = validCurve.Parallel?.Curve;
                        wallExteriorPoint = parallelPoint;
                        wallInteriorPoint = curvePoint;
                    }
                }

                // Same side test and half-width offset as in CreateObjectByPointPicking; when the
                // offset distance cannot be computed, 1.0 is used.
                Line midlineCurve = Line.CreateBound(wallExteriorPoint, wallInteriorPoint);
                double directionMultiplier = 1.0;
                XYZ directionDetectionLine = Line.CreateBound(referenceCurve?.GetEndPoint(0), referenceCurve?.GetEndPoint(1)).Direction.CrossProduct(XYZ.BasisZ);
                if (wallExteriorPoint?.Add(directionDetectionLine.Multiply(midlineCurve.Length / 2)).DistanceTo(wallInteriorPoint) > midlineCurve.Length)
                {
                    directionMultiplier = -1.0;
                }
                Curve? placementCurve = referenceCurve?.CreateOffset((directionMultiplier * wallExteriorPoint?.DistanceTo(midlineCurve.GetMidPoint())) ?? 1.0, XYZ.BasisZ);

                // Source model curves of both curves in the pair are reported as used once a
                // placement curve exists.
                if (placementCurve != null)
                {
                    longestCurvesData.Add(new CurveData(placementCurve));
                    usedElements.AddRange(validCurve.AssociatedModelCurves);
                    usedElements.AddRange(validCurve.Parallel?.AssociatedModelCurves);
                }
            }

            if (longestCurvesData?.Count > 0)
            {
                // Each placement curve is wrapped with the fixed value 1.1482939632545932 and then
                // joined with the curves it crosses.
                List<CrossingCurvesInfo> crossingCurvesInfo = longestCurvesData.Select(c => new CrossingCurvesInfo(c, 1.1482939632545932)).ToList();
                P_SetCurvesJoin(crossingCurvesInfo);
                // Ends left loose after joining are matched with nearby curves; those curves are
                // split at the meeting points and the loose ends are extended to them.
                List<CurveExtensionData> looseCreatedCurves = P_GetLooseCreatedCurves(longestCurvesData, revitOperationData.MaxWidth, out string message);
                if (looseCreatedCurves?.Count > 0)
                {
                    List<CurveData> resultingCurves = P_PerformCurvesSplit(looseCreatedCurves, out message);
                    if (resultingCurves?.Count > 0)
                    {
                        // Every curve whose Id appears among the pieces is removed and all pieces
                        // are appended, so a split curve is represented by its pieces.
                        longestCurvesData.RemoveAll(n => resultingCurves.Any(r => r.Id == n.Id));
                        longestCurvesData.AddRange(resultingCurves);
                    }
                    P_PerformCurvesExtensions(looseCreatedCurves, out message);
                }
                // Each placement curve then gets a width measured against the original input
                // curves, and may be moved to the middle of the pair it measured.
                P_AssignWidthToCurves(longestCurvesData, originalCurvesData, revitOperationData);
            }

            listService?.ProgressIncrement();
            if (longestCurvesData?.Count > 0)
            {
                // Create walls with the midline curve and the widths extracted
                if (typeof(T_Ele) == typeof(ModelCurve))
                {
                    Plane plane = Plane.CreateByNormalAndOrigin(XYZ.BasisZ, new XYZ(0, 0, revitOperationData.CreationLevel?.Elevation ?? 0));
                    if (revitOperationData.LineType == LineType.Line)
                    {
                        // The as-cast succeeds because T_Ele is ModelCurve in this branch.
                        createdWalls = GetNewModelLines(longestCurvesData, plane, out var modelCurvesToRemove) as List<T_Ele>;
                    }
                    else
                    {
                        createdWalls = GetNewRoomSeparators(longestCurvesData, plane, revitOperationData.CreationLevel, out var modelCurvesToRemove, listService) as List<T_Ele>;
                    }
                }
                else
                {
                    foreach (CurveData curveData in longestCurvesData)
                    {
                        // Curves whose width stayed below the short-curve tolerance, including the
                        // width 0 given when no pair was found, get no wall.
                        if (curveData.Width >= shortCurveTolerance)
                        {
                            T_Ele? createdObjectData = CreateWall(curveData.Curve, revitOperationData, curveData.Width, failureHandler, listService) as T_Ele;
                            if (createdObjectData is not null)
                            {
                                createdWalls.Add(createdObjectData);
                            }
                        }
                    }
                }
            }

            creationData = (createdWalls, usedElements);
            listService?.ProgressIncrement();
            return creationData;
        }

        /// <summary>
        /// Batch path for axis lines: each curve is grown by joining collinear pieces that share an
        /// endpoint with it and is then used as a wall location with the wall type's width. All
        /// processed curves, with their joined pieces, are reported as used.
        /// </summary>
        private (List<T_Ele>?, List<ModelCurve>?) CreateObjectsByCurvesAxesAnalysis<T_Ele>(
            ICollection<CurveIntersectionData> curves,
            RevitWallsByLinesCreationData revitOperationData,
            FailureHandler failureHandler,
            ListControlCoreService<T>? listService)
            where T_Ele: Element
        {
            Document document = app.GetDocument();
            (List<T_Ele> createdElements, List<ModelCurve>? usedElements) creationData = new(null, null);
            List<T_Ele> createdWalls = new List<T_Ele>();
            List<ModelCurve> usedModelCurves = new List<ModelCurve>();

            if (curves == null || curves.Count <= 0)
            {
                listService?.UpdateIncomingMessage(MessageStrings.NoWallPlacementForRequirements, DialogType.Error);
                return creationData;
            }

            HashSet<string> completedObjectsIds = new HashSet<string>();
            Dictionary<Curve, double> curvesWallWidths = new Dictionary<Curve, double>();
            listService?.ProgressIncrementUpdate(2);
            foreach (CurveIntersectionData cidCurves in curves)
            {
                if (!completedObjectsIds.Contains(cidCurves.Id))
                {
                    var ProcessedCurve = cidCurves.Curve;
                    // The curve's midpoint is projected onto itself (distance 0), then onto every
                    // curve at that curve's start Z, and the curves are ordered by that distance;
                    // each outer pass overwrites the projection fields of all curves.
                    XYZ midpoint0 = ProcessedCurve.GetMidPoint();
                    IntersectionResult ir0 = ProcessedCurve.Project(midpoint0);
                    cidCurves.IntersectedPoint = ir0.XYZPoint;
                    cidCurves.DistanceToParallel = ir0.Distance;

                    foreach (CurveIntersectionData cidCurves2 in curves)
                    {
                        IntersectionResult ir = cidCurves2.Curve.Project(midpoint0.WithNewZValue(cidCurves2.Curve.GetEndPoint(0).Z));
                        cidCurves2.IntersectedPoint = ir.XYZPoint;
                        cidCurves2.DistanceToParallel = ir.Distance;
                    }

                    List<CurveIntersectionData> sortedPossibleParallels = curves.OrderBy(d => d.DistanceToParallel).ToList();

                    // Marking it here keeps later outer passes from processing it again or joining
                    // it as a piece.
                    completedObjectsIds.Add(cidCurves.Id);

                    if (ProcessedCurve is Line l0)
                    {
                        bool prolongingLinePartsFound = true;
                        while (prolongingLinePartsFound == true)
                        {
                            prolongingLinePartsFound = false;
                            foreach (CurveIntersectionData part in sortedPossibleParallels)
                            {
                                if (part.Id != cidCurves.Id && !completedObjectsIds.Contains(part.Id))
                                {
                                    if (part.Curve is Line l1 && l1.HasSameAxisInPlanView(l0, parallellTolerance))
                                    {
                                        XYZ? outboundPoint = null;
                                        XYZ? commonPoint = null;

                                        // Endpoint matching as in the picking methods: the two
                                        // coinciding ends are dropped and the line runs between
                                        // the remaining outer ends.
                                        if (l0.GetEndPoint(0).IsAlmostEqualTo(l1.GetEndPoint(0)))
                                        {
                                            outboundPoint = l1.GetEndPoint(1);
                                            commonPoint = l0.GetEndPoint(1);
                                        }
                                        else if (l0.GetEndPoint(0).IsAlmostEqualTo(l1.GetEndPoint(1)))
                                        {
                                            outboundPoint = l1.GetEndPoint(0);
                                            commonPoint = l0.GetEndPoint(1);
                                        }
                                        else if (l0.GetEndPoint(1).IsAlmostEqualTo(l1.GetEndPoint(0)))
                                        {
                                            outboundPoint = l0.GetEndPoint(0);
                                            commonPoint = l1.GetEndPoint(1);
                                        }
                                        else if (l0.GetEndPoint(1).IsAlmostEqualTo(l1.GetEndPoint(1)))
                                        {
                                            outboundPoint = l0.GetEndPoint(0);
                                            commonPoint = l1.GetEndPoint(0);
                                        }

                                        if (outboundPoint != null && commonPoint != null && outboundPoint.DistanceTo(commonPoint) > shortCurveTolerance)
                                        {
                                            l0 = Line.CreateBound(outboundPoint, commonPoint);
                                            prolongingLinePartsFound = true;
                                            completedObjectsIds.Add(part.Id);

                                            cidCurves.Curve = l0;
                                            cidCurves.AssociatedModelCurves.AddRange(part.AssociatedModelCurves);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The merged curve is the dictionary key and the wall type's width its value;
                    // no width is measured in this path.
                    curvesWallWidths.Add(cidCurves.Curve, revitOperationData.WallType?.Width ?? 0d);
                    usedModelCurves.AddRange(cidCurves.AssociatedModelCurves);
                }
            }
            listService?.ProgressIncrement();

            if (curvesWallWidths?.Count > 0)
            {
                // Create walls with the midline curve and the widths extracted
                if (typeof(T_Ele) == typeof(ModelCurve))
                {
                    Plane plane = Plane.CreateByNormalAndOrigin(XYZ.BasisZ, new XYZ(0, 0, revitOperationData.CreationLevel?.Elevation ?? 0));
                    if (revitOperationData.LineType == LineType.Line)
                    {
                        createdWalls = GetNewModelLines(curvesWallWidths.Keys.Select(c => new CurveData(c)), plane, out var modelCurvesToRemove) as List<T_Ele>;
                    }
                    else
                    {
                        createdWalls = GetNewRoomSeparators(curvesWallWidths.Keys.Select(c => new CurveData(c)), plane, revitOperationData.CreationLevel, out var modelCurvesToRemove, listService) as List<T_Ele>;
                    }
                }
                else
                {
                    foreach (Curve midlineCurve in curvesWallWidths.Keys)
                    {
                        T_Ele? createdObjectData = CreateWall(midlineCurve, revitOperationData, curvesWallWidths[midlineCurve], failureHandler, listService) as T_Ele;

                        if (createdObjectData is not null)
                        {
                            createdWalls.Add(createdObjectData);
                        }
                    }
                }
            }

            creationData = (createdWalls, usedModelCurves);
            listService?.ProgressIncrement();
            return creationData;
        }

        /// <summary>
        /// Creates one wall along the curve. When AdjustWallTypeToWidth is set and the operation is
        /// not by axis, wallLayerOperation picks a wall type for the given width, passing
        /// RoundingPlacesParam.Value; otherwise the configured wall type is used. Returns null when
        /// no single-wall creation data can be built or wall creation returns none.
        /// </summary>
        private Wall? CreateWall(
            Curve curve,
            RevitWallsByLinesCreationData revitCreationData,
            double wallWidth,
            FailureHandler failureHandler,
            ListControlCoreService<T>? listService)
        {
            listService?.ProgressIncrementUpdate(1);
            Wall? createdObject = null;
            WallType? wallType = revitCreationData.AdjustWallTypeToWidth && !revitCreationData.IsByAxis
            ? wallLayerOperation.GetProperWallTypeForCreationByParallelLines(revitCreationData.WallType, wallWidth, revitCreationData.RoundingPlacesParam.Value)
            : revitCreationData.WallType;

            SingleWallCreationData? operationData = revitCreationData.CreateSingleCreationData<Element>(curve, wallType);

            if (operationData != null)
            {
                createdObject = wallCreationOperation.CreateWall(operationData, failureHandler, null, out var wallAssociation);
            }
            listService?.ProgressIncrement();
            return createdObject;
        }

        /// <summary>
        /// Reduces curves that have a parallel to one representative per pair, keeping the longer
        /// curve. A second pass adds shorter curves whose pair ended up unrepresented, flagged
        /// IsShortestAlone, when none of their sample points projects perpendicularly onto their
        /// parallel's partner.
        /// </summary>
        private List<CurveIntersectionData> GetValidCurves(List<CurveIntersectionData> extendedCids)
        {
            List<CurveIntersectionData> validCurvesData = new List<CurveIntersectionData>();
            foreach (CurveIntersectionData cid in extendedCids)
            {
                if (cid.Parallel != null)
                {
                    CurveIntersectionData? validParallel = null;
                    // A curve at least as long as its parallel represents the pair itself and
                    // displaces the parallel if that was added earlier.
                    if (cid.Curve.Length >= cid.Parallel.Curve.Length)
                    {
                        validParallel = cid;
                        if (validCurvesData.Contains(cid.Parallel))
                        {
                            validCurvesData.Remove(cid.Parallel);
                        }
                    }
                    else
                    {
                        // A shorter curve hands the role to its parallel only if the parallel has
                        // no partner yet or its partner is shorter than this curve; the parallel's
                        // partner is then rewritten to point back here.
                        if (cid.Parallel.Parallel == null || cid.Parallel.Parallel.Curve?.Length < cid.Curve.Length)
                        {
                            validParallel = cid.Parallel;
                            cid.Parallel.Parallel = cid;
                            if (validCurvesData.Contains(cid))
                            {
                                validCurvesData.Remove(cid);
                            }
                        }
                    }

                    if (validParallel != null)
                    {
                        if (!validCurvesData.Contains(validParallel))
                        {
                            validCurvesData.Add(validParallel);
                        }
                    }
                }
            }

            // Second pass over curves shorter than their parallel where neither curve is in the
            // list but the parallel's own partner is.
            foreach (CurveIntersectionData cid in extendedCids)
            {
                if (cid.Parallel != null && cid.Curve.Length < cid.Parallel.Curve.Length)
                {
                    if (!validCurvesData.Contains(cid) && !validCurvesData.Contains(cid.Parallel))
                    {
                        if (validCurvesData.Contains(cid.Parallel.Parallel))
                        {
                            if(cid.Curve is Line cidLine)
                            {
                                if(cid.Parallel?.Parallel?.Curve is Line cidParallelLine)
                                {

                                    XYZ cidLineDirection = cidLine.Direction;
                                    List<XYZ> referencePoints = new List<XYZ>() { cidLine.GetMidPoint(), cidLine.GetEndPoint(0), cidLine.GetEndPoint(1) };
                                    int pt = 0;
                                    bool validDecision = false;
                                    // Midpoint and both ends are checked against that partner; a
                                    // point closer than the short-curve tolerance to its
                                    // projection is ignored. If no point gives a perpendicular
                                    // segment, the curve is added on its own with IsShortestAlone
                                    // set.
                                    while (pt <= 2)
                                    {
                                        XYZ? projectedReferencePoint = cidParallelLine.Project(referencePoints[pt])?.XYZPoint;
                                        if (projectedReferencePoint != null && referencePoints[pt].DistanceTo(projectedReferencePoint) > shortCurveTolerance)
                                        {
                                            Line referenceLine = Line.CreateBound(referencePoints[pt], projectedReferencePoint);
                                            if (referenceLine.Direction.IsPerpendicularAtPlane(cidLineDirection, XYZ.BasisZ))
                                            {
                                                validDecision = true;
                                            }
                                        }
                                        pt++;
                                    }
                                    if (!validDecision)
                                    {
                                        cid.IsShortestAlone = true;
                                        validCurvesData.Add(cid);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return validCurvesData;
        }

        /// <summary>
        /// Records distances between every pair of the given curves, then asks each curve to join
        /// with those it crosses.
        /// </summary>
        private void P_SetCurvesJoin(ICollection<CrossingCurvesInfo> curves)
        {
            P_SetCrossingCurves(ref curves);
            foreach (CrossingCurvesInfo cci in curves)
            {
                cci.JoinCrossingCurves(out bool _);
            }
        }

        /// <summary>
        /// Compares every ordered pair of distinct curves, so each pair is seen twice, once from
        /// each side; the collection itself is not replaced despite the ref.
        /// </summary>
        private void P_SetCrossingCurves(ref ICollection<CrossingCurvesInfo> curves)
        {
            if (curves?.Count > 0)
            {
                foreach (CrossingCurvesInfo ccid0 in curves)
                {
                    foreach (CrossingCurvesInfo ccid1 in curves)
                    {
                        if (ccid1.CurveData.Id != ccid0.CurveData.Id)
                        {
                            ccid0.SetMinorDistances(ccid1, shortCurveTolerance);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds curve ends to extend: an end qualifies when nothing connects to it, or when a
        /// curve it touches does not list this curve among its own connections, in which case this
        /// end is first shortened. Each qualifying end is recorded once with a target curve and the
        /// projected point on it.
        /// </summary>
        private List<CurveExtensionData> P_GetLooseCreatedCurves(List<CurveData> curvesData, double maxWallWidth, out string message)
        {
            message = string.Empty;
            List<CurveExtensionData> looseCreatedCurvesData = new List<CurveExtensionData>();
            // wallThickness is 30 / 304.8, about 0.098, and only serves as the shortening limit;
            // the extension tolerance is about 0.131.
            double wallThickness = 30 / 304.8;
            double extensionIntersectionTolerance = 40 / 304.8;
            double transformationLimit = wallThickness;
            if (curvesData?.Count > 0)
            {
                foreach (CurveData curveData in curvesData)
                {
                    if (curveData != null)
                    {
                        (List<CurveData>? cdStart, List<CurveData>? cdEnd) = curveData.GetConnectedCurves(curvesData);
                        // An end with no connected curve starts out checked, which here means
                        // waiting for a target.
                        bool startChecked = cdStart.Count <= 0;
                        bool endChecked = cdEnd.Count <= 0;

                        CurveData? cdStartSelected = null;
                        CurveData? cdEndSelected = null;

                        if (!startChecked)
                        {
                            foreach (CurveData cdFStart in cdStart)
                            {
                                (List<CurveData>? cdFStart0, List<CurveData>? cdFStart1) = cdFStart.GetConnectedCurves(curvesData);
                                // The touched curve lists this curve at neither of its ends, so
                                // the contact is one-sided; ReduceAtEnd is called with
                                // transformationLimit and the short-curve tolerance, and the
                                // touched curve becomes this end's target. Each such touched curve
                                // repeats this, the last one staying as the target.
                                if (cdFStart0.All(c => c.Id != curveData.Id) && cdFStart1.All(c => c.Id != curveData.Id))
                                {
                                    curveData.ReduceAtEnd(0, transformationLimit, shortCurveTolerance);
                                    cdStartSelected = cdFStart;
                                    startChecked = true;
                                }
                            }
                        }

                        if (!endChecked)
                        {
                            foreach (CurveData cdFEnd in cdEnd)
                            {
                                (List<CurveData>? cdFEnd0, List<CurveData>? cdFEnd1) = cdFEnd.GetConnectedCurves(curvesData);
                                if (cdFEnd0.All(c => c.Id != curveData.Id) && cdFEnd1.All(c => c.Id != curveData.Id))
                                {
                                    curveData.ReduceAtEnd(1, transformationLimit, shortCurveTolerance);
                                    cdEndSelected = cdFEnd;
                                    endChecked = true;
                                }
                            }
                        }

                        foreach (CurveData ccd in curvesData)
                        {
                            // Once neither end is still waiting for a target, the scan stops.
                            if (!startChecked && !endChecked)
                            {
                                break;
                            }

                            if (curveData.Id != ccd.Id)
                            {
                                // Example: a maximum width of 1.0 gives 0.5 + 40 / 304.8, about
                                // 0.631; a curve whose nearest point to a waiting end is closer
                                // than that becomes the end's target.
                                double limitedMaxWallWidth = maxWallWidth / 2 + extensionIntersectionTolerance;
                                var proj = ccd.Curve.Project(curveData.Curve.GetEndPoint(0));
                                // The remembered target matches by identity regardless of
                                // distance; otherwise the first curve in range does. Recording
                                // clears the flag, so no later in-range curve is recorded for the
                                // same end.
                                if ((cdStartSelected != null && ccd.Id == cdStartSelected.Id) || (startChecked && proj.Distance < limitedMaxWallWidth))
                                {
                                    looseCreatedCurvesData.Add(new CurveExtensionData(ccd, proj.XYZPoint, curveData, 0));
                                    startChecked = false;
                                }

                                var proj2 = ccd.Curve.Project(curveData.Curve.GetEndPoint(1));
                                if ((cdEndSelected != null && ccd.Id == cdEndSelected.Id) || (endChecked && proj2.Distance < limitedMaxWallWidth))
                                {
                                    looseCreatedCurvesData.Add(new CurveExtensionData(ccd, proj2.XYZPoint, curveData, 1));
                                    endChecked = false;
                                }
                            }
                        }
                    }
                }
            }
            return looseCreatedCurvesData;
        }

        /// <summary>
        /// Splits the curves that loose ends run into at the projected points and returns the
        /// pieces. Records sharing a reference curve reuse the pieces from that curve's earlier
        /// split, so a second split works on those pieces rather than on the whole curve.
        /// </summary>
        private List<CurveData> P_PerformCurvesSplit(List<CurveExtensionData> looseCreatedCurvesData, out string message)
        {
            message = string.Empty;
            List<CurveData> splittedCurves = new List<CurveData>();
            if (looseCreatedCurvesData?.Count > 0)
            {
                List<CurveExtensionData> processedLoosyCurves = new List<CurveExtensionData>();
                foreach (CurveExtensionData extensionData in looseCreatedCurvesData)
                {
                    CurveExtensionData? forCopyData = processedLoosyCurves.FirstOrDefault(d => d.ReferenceCurveData.Id == extensionData.ReferenceCurveData.Id);
                    if (forCopyData is not null)
                    {
                        extensionData.ComposingReferenceCurvesData.Clear();
                        extensionData.ComposingReferenceCurvesData.AddRange(forCopyData.ComposingReferenceCurvesData);
                    }
                    // SplitCurveAtPoint returns the piece named curveToExtend and, through out,
                    // the intersected piece; a null result leaves this record without a split.
                    CurveData? curveToExtend = extensionData.ComposingReferenceCurvesData.SplitCurveAtPoint(extensionData.ProjectedPoint, out CurveData? intersectedCurveData);
                    if (curveToExtend is not null)
                    {
                        // The intersected piece is re-added at the end so it appears once even
                        // when several splits touch it.
                        if (splittedCurves.Contains(intersectedCurveData))
                        {
                            splittedCurves.Remove(intersectedCurveData);
                        }
                        splittedCurves.Add(intersectedCurveData);
                        splittedCurves.Add(curveToExtend);

                        // A record that extends the start of the intersected piece is redirected
                        // to the new piece.
                        var curveID= looseCreatedCurvesData.Where(d => d.CurveDataToExtend.Id == intersectedCurveData.Id && d.EndToExtend == 0).FirstOrDefault();
                        if (curveID is not null)
                        {
                            curveID.CurveDataToExtend = curveToExtend;
                        }

                        // The new piece joins the composing list, and this record replaces the
                        // earlier one for the same reference curve.
                        extensionData.ComposingReferenceCurvesData.Add(curveToExtend);
                        if (forCopyData is not null)
                        {
                            processedLoosyCurves.Remove(forCopyData);
                        }
                        processedLoosyCurves.Add(extensionData);
                    }
                }
            }

            return splittedCurves;
        }

        /// <summary>
        /// Moves the recorded end of each curve to its projected point, passing false and the
        /// short-curve tolerance to ExtendEndToPoint.
        /// </summary>
        private void P_PerformCurvesExtensions(List<CurveExtensionData> looseCreatedCurves, out string message)
        {
            message = string.Empty;
            if (looseCreatedCurves?.Count > 0)
            {
                foreach (CurveExtensionData closeCurves in looseCreatedCurves)
                {
                    closeCurves.CurveDataToExtend.ExtendEndToPoint(closeCurves.ProjectedPoint, closeCurves.EndToExtend, false, shortCurveTolerance);
                }
            }
        }

        /// <summary>
        /// Sets Width on each new curve from the nearest pair of original parallels around it,
        /// sampled at three points; with AdjustWallTypeToWidth the curve is also moved onto the
        /// middle of that pair. Curves without surrounding parallels or without a pair get width 0.
        /// </summary>
        private void P_AssignWidthToCurves<T_CD>(ICollection<T_CD> newCurves, ICollection<T_CD> originalCurves, RevitWallsByLinesCreationData revitOperationData)
            where T_CD : CurveData
        {
            if (newCurves == null || newCurves.Count <= 0)
            {
                return;
            }

            foreach (T_CD curveData in newCurves)
            {
                // Neighbours are searched among the original curves, with the same three arguments
                // as in CreateObjectsByCurvesAnalysis, and for lines only same-axis ones remain.
                List<T_CD>? validCurves = curveData.GetSurroundingCurves(originalCurves, 3.2808398950131235, 3.2808398950131235, 3.2808398950131235);

                if (curveData.Curve is Line)
                {
                    validCurves = validCurves?.Where(c => c.Curve.HasSameAxisInPlanView(curveData.Curve, parallellTolerance))?.ToList();
                }

                if (validCurves == null || validCurves.Count <= 0)
                {
                    curveData.Width = 0;
                    continue;
                }

                // Same three samples as in CreateObjectsByCurvesAnalysis: the midpoint and two
                // points inset by the smaller of 0.16404199475065617 and a third of the length.
                double paramtrIncrement = (0.16404199475065617 > curveData.Curve.Length / 3 ? curveData.Curve.Length / 3 : 0.16404199475065617) / curveData.Curve.Length;
                List<XYZ> curveReferences = new List<XYZ>()
                {
                    curveData.Curve.GetMidPoint(),
                    curveData.Curve.Evaluate(curveData.Curve.ComputeNormalizedParameter(curveData.Curve.GetEndParameter(0)) + paramtrIncrement, true),
                    curveData.Curve.Evaluate(curveData.Curve.ComputeNormalizedParameter(curveData.Curve.GetEndParameter(1)) - paramtrIncrement, true)
                };

                Curve? originalCurve = null;
                Curve? secondaryReference = null;
                Line? middle = null;
                double mindistance = 0;
                // Each sample looks for a pair around it, restricted to the width range and to
                // curves parallel to this one; the shortest segment between the pair's projections
                // over all samples is kept.
                for (int pt = 0; pt <= 2; pt++)
                {
                    (CurveIntersectionData? originalRef, CurveIntersectionData? secondaryRef) = GetParallelCurvesClosesToPoint(validCurves, curveReferences[pt], out var orderedCurvesFromDistances, curveData.Curve, revitOperationData.MinWidth, revitOperationData.MaxWidth, revitOperationData.AlignmentTolerance);

                    originalCurve = originalRef?.Curve;
                    secondaryReference = secondaryRef?.Curve;

                    if (originalCurve != null && secondaryReference != null)
                    {
                        XYZ? originalPoint = null;
                        XYZ? secondaryPoint = null;
                        if (originalCurve.Length >= secondaryReference.Length)
                        {
                            originalPoint = originalCurve.Project(curveReferences[pt].WithNewZValue(originalCurve.GetEndPoint(0).Z))?.XYZPoint;
                            secondaryPoint = secondaryReference.Project(curveReferences[pt].WithNewZValue(secondaryReference.GetEndPoint(0).Z))?.XYZPoint;
                        }
                        else
                        {
                            originalPoint = originalCurve.Project(curveReferences[pt].WithNewZValue(originalCurve.GetEndPoint(0).Z))?.XYZPoint;
                            secondaryPoint = secondaryReference.Project(curveReferences[pt].WithNewZValue(secondaryReference.GetEndPoint(0).Z))?.XYZPoint;
                        }
                        double sampleDistance = originalPoint?.DistanceTo(secondaryPoint) ?? 0d;
                        // mindistance 0 stands for nothing found yet, so the first pair is always
                        // taken and later ones win only if strictly shorter.
                        if (mindistance == 0 || (originalPoint is not null && originalPoint.DistanceTo(secondaryPoint) < mindistance))
                        {
                            mindistance = sampleDistance;
                            middle = Line.CreateBound(originalPoint, secondaryPoint);
                        }
                    }
                }

                if(middle is null)
                {
                    curveData.Width = 0;
                    continue;
                }

                // Without width adjustment the wall type's width is used and the curve stays where
                // it is.
                if (!revitOperationData.AdjustWallTypeToWidth)
                {
                    curveData.Width = revitOperationData.WallType?.Width ?? 0d;
                    continue;
                }
                XYZ middlePoint = middle.GetMidPoint();
                // Width becomes the pair distance, and the curve is translated so its projection
                // of the segment midpoint lands on that midpoint. Example: a curve at Y 0.4
                // between parallels at Y 0 and Y 1 gets width 1 and moves by 0.1 to Y 0.5.
                curveData.Width = middle.Length;
                var projectedMidPoint = curveData.Curve.Project(middlePoint).XYZPoint;
                var transformRef = Transform.CreateTranslation(middlePoint.Subtract(projectedMidPoint));
                var newFinalPlacedCurve = curveData.Curve.CreateTransformed(transformRef);
                curveData.Curve = newFinalPlacedCurve;
            }
        }

        /// <summary>
        /// Finds two parallel curves around a point: the nearest acceptable one and a second one
        /// whose projection is far enough from it. With a reference curve, curves contained in
        /// others are first removed from the given collection, lines must share the reference's
        /// axis, and min and max widths bound the pair's distance. Outputs all curves ordered by
        /// distance from the point.
        /// </summary>
        private (CurveIntersectionData?, CurveIntersectionData?) GetParallelCurvesClosesToPoint<T_CD>(
            ICollection<T_CD> originalCurves,
            XYZ? point,
            out List<CurveIntersectionData>? orderedCurves,
            Curve? referenceCurve = null,
            double? minWallWidth = null,
            double? maxWallWidth = null,
            double alignmentTolerance = 1e-10)
            where T_CD : CurveData
        {
            orderedCurves = null;
            CurveIntersectionData? validCurveData = null;
            CurveIntersectionData? validCurveData0 = null;
            // CurveIntersectionData inputs are used as they are, so their projection fields are
            // overwritten; other CurveData inputs are wrapped in new objects.
            bool isCidType = typeof(T_CD) == typeof(CurveIntersectionData);

            // Containment removal follows the same rule as in CreateObjectsByCurvesAnalysis but
            // with the given alignment tolerance.
            if (referenceCurve is not null)
            {
                List<T_CD> cidsToBeRemoved = new List<T_CD>();
                foreach (T_CD cid in originalCurves)
                {
                    if (!cidsToBeRemoved.Contains(cid))
                    {
                        foreach (T_CD ccid in originalCurves)
                        {
                            if (ccid.Id != cid.Id && !cidsToBeRemoved.Contains(ccid))
                            {
                                SetComparisonResult firstVsSecond = cid.Curve.Intersect(ccid.Curve);
                                SetComparisonResult secondVsFirst = ccid.Curve.Intersect(cid.Curve);
                                if (secondVsFirst == SetComparisonResult.Equal || secondVsFirst == SetComparisonResult.Superset || firstVsSecond == SetComparisonResult.Equal || firstVsSecond == SetComparisonResult.Superset)
                                {
                                    if (cid.Curve.Length >= ccid.Curve.Length)
                                    {
                                        if ((cid.Curve.Project(ccid.Curve.GetEndPoint(0)).Distance).IsValueEqual(0, alignmentTolerance) && (cid.Curve.Project(ccid.Curve.GetEndPoint(1)).Distance).IsValueEqual(0, alignmentTolerance))
                                        {
                                            cidsToBeRemoved.Add(ccid);
                                        }
                                    }
                                    else
                                    {
                                        if ((ccid.Curve.Project(cid.Curve.GetEndPoint(0)).Distance).IsValueEqual(0, alignmentTolerance) && (ccid.Curve.Project(cid.Curve.GetEndPoint(1)).Distance).IsValueEqual(0, alignmentTolerance))
                                        {
                                            cidsToBeRemoved.Add(cid);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (cidsToBeRemoved?.Count > 0)
                {
                    originalCurves.RemoveRange(cidsToBeRemoved);
                }
            }

            List<CurveIntersectionData> curvesData = isCidType ? ((ICollection<CurveIntersectionData>)originalCurves).ToList() : originalCurves.Select(c => new CurveIntersectionData(c.Curve)).ToList();

            foreach (CurveIntersectionData cc in curvesData)
            {
                // The point takes each curve's midpoint Z before projection, so its own elevation
                // does not matter.
                IntersectionResult ir = cc.Curve.Project(point?.WithNewZValue(cc.Curve.GetMidPoint().Z));
                cc.IntersectedPoint = ir.XYZPoint;
                cc.DistanceToParallel = ir.Distance;
            }

            orderedCurves = curvesData.OrderBy(d => d.DistanceToParallel).ToList();
            CurveIntersectionData? lineCurveData = null;
            CurveIntersectionData? lineCurveData0 = null;
            CurveIntersectionData? nonLineCurveData = null;
            CurveIntersectionData? nonLineCurveData0 = null;
            for (int o = 0; o < orderedCurves.Count; o++)
            {
                if (orderedCurves[o].Curve is Line l0)
                {
                    // Lines not parallel in plan to the reference line are ignored, using the
                    // fixed tolerance 0.1.
                    if (referenceCurve is Line l1 && !l1.HasSameAxisInPlanView(l0, 0.1)) continue;
                    var direction = l0.Direction;
                    var intersectedPoint = orderedCurves[o].IntersectedPoint;
                    var parallelPoint = point?.WithNewZValue(l0.GetMidPoint().Z);
                    // When the point lies on a line, the results found so far are returned at
                    // once, without the both-or-neither clearing at the end.
                    if (intersectedPoint?.IsAlmostEqualTo(parallelPoint) == true)
                    {
                        return (validCurveData, validCurveData0);
                    }
                    // A line is skipped when the segment from its projection foot to the point is
                    // not perpendicular to it, which drops lines the point lies beyond, where the
                    // projection falls on an end.
                    if (intersectedPoint?.DistanceTo(parallelPoint) > shortCurveTolerance &&
                        !Line.CreateBound(intersectedPoint, parallelPoint).Direction.IsPerpendicularAtPlane(direction, XYZ.BasisZ))
                    {
                        continue;
                    }
                }

                // The first accepted curve becomes the provisional first result; a non-line also
                // starts the non-line pair.
                if (validCurveData == null)
                {
                    if (orderedCurves[o]?.Curve is not Line)
                    {
                        nonLineCurveData = orderedCurves[o];
                    }

                    validCurveData = orderedCurves[o];
                }
                else if (orderedCurves[o].IntersectedPoint?.DistanceTo(validCurveData.IntersectedPoint) > shortCurveTolerance)
                {
                    // Non-lines form their own pair: the first becomes nonLineCurveData, and a
                    // later one whose foot is far enough from it, and within the width range when
                    // given, becomes its partner.
                    if (orderedCurves[o]?.Curve is not Line)
                    {
                        if (nonLineCurveData == null)
                        {
                            nonLineCurveData = orderedCurves[o];
                        }
                        else if (orderedCurves[o].IntersectedPoint?.DistanceTo(nonLineCurveData.IntersectedPoint) > shortCurveTolerance)
                        {
                            if (minWallWidth is not null && maxWallWidth is not null)
                            {
                                if (orderedCurves[o].IntersectedPoint?.DistanceTo(nonLineCurveData.IntersectedPoint) <= maxWallWidth &&
                                    orderedCurves[o].IntersectedPoint?.DistanceTo(nonLineCurveData.IntersectedPoint) >= minWallWidth)
                                {
                                    nonLineCurveData0 = orderedCurves[o];
                                }
                            }
                            else
                            {
                                nonLineCurveData0 = orderedCurves[o];
                            }
                        }
                    }
                    else if (orderedCurves[o].Curve is Line currentLine)
                    {
                        // A line parallel to the first result becomes its partner when its foot is
                        // nearer to the point than to the first result's foot, roughly when the
                        // point lies between them. With width bounds the distance must be in range
                        // and the connecting segment, drawn from the shorter line, perpendicular
                        // to the reference line.
                        if (validCurveData.Curve is Line validLine && validLine.HasSameAxisInPlanView(currentLine, parallellTolerance))
                        {
                            double? distanceToPoint = orderedCurves[o].IntersectedPoint?.DistanceTo(point?.WithNewZValue(validLine.GetEndPoint(0).Z));
                            if (distanceToPoint < orderedCurves[o].IntersectedPoint?.DistanceTo(validCurveData.IntersectedPoint))
                            {
                                if (minWallWidth is not null && maxWallWidth is not null)
                                {
                                    if (orderedCurves[o].IntersectedPoint?.DistanceTo(validCurveData.IntersectedPoint) <= maxWallWidth &&
                                        orderedCurves[o].IntersectedPoint?.DistanceTo(validCurveData.IntersectedPoint) >= minWallWidth)
                                    {
                                        Line straightLine;
                                        if (currentLine.Length <= validLine.Length)
                                        {
                                            XYZ imageParallelPoint = validLine.Project(orderedCurves[o].IntersectedPoint).XYZPoint;
                                            straightLine = Line.CreateBound(orderedCurves[o].IntersectedPoint, imageParallelPoint);
                                        }
                                        else
                                        {
                                            XYZ imageParallelPoint = currentLine.Project(validCurveData.IntersectedPoint).XYZPoint;
                                            straightLine = Line.CreateBound(validCurveData.IntersectedPoint, imageParallelPoint);
                                        }

                                        if (referenceCurve is Line referenceLine && referenceLine.Direction.IsPerpendicularAtPlane(straightLine.Direction, XYZ.BasisZ))
                                        {
                                            validCurveData0 = orderedCurves[o];
                                        }
                                    }
                                }
                                else
                                {
                                    validCurveData0 = orderedCurves[o];
                                }
                            }
                        }
                        else if (lineCurveData == null)
                        {
                            lineCurveData = orderedCurves[o];
                        }
                        else if (orderedCurves[o].IntersectedPoint?.DistanceTo(lineCurveData.IntersectedPoint) > shortCurveTolerance &&
                            lineCurveData.Curve.HasSameAxisInPlanView(currentLine, parallellTolerance))
                        {
                            if (minWallWidth is not null && maxWallWidth is not null)
                            {
                                if (orderedCurves[o].IntersectedPoint?.DistanceTo(lineCurveData.IntersectedPoint) <= maxWallWidth &&
                                    orderedCurves[o].IntersectedPoint?.DistanceTo(lineCurveData.IntersectedPoint) >= minWallWidth)
                                {
                                    Line straightLine;
                                    if (currentLine.Length <= lineCurveData.Curve.Length)
                                    {
                                        XYZ imageParallelPoint = lineCurveData.Curve.Project(orderedCurves[o].IntersectedPoint).XYZPoint;
                                        straightLine = Line.CreateBound(orderedCurves[o].IntersectedPoint, imageParallelPoint);
                                    }
                                    else
                                    {
                                        XYZ imageParallelPoint = currentLine.Project(lineCurveData.IntersectedPoint).XYZPoint;
                                        straightLine = Line.CreateBound(lineCurveData.IntersectedPoint, imageParallelPoint);
                                    }

                                    if (referenceCurve is Line referenceAxis && referenceAxis.Direction.IsPerpendicularAtPlane(straightLine.Direction, XYZ.BasisZ))
                                    {
                                        lineCurveData0 = orderedCurves[o];
                                    }
                                }
                            }
                            else
                            {
                                lineCurveData0 = orderedCurves[o];
                            }
                        }
                    }
                }

                // A complete line pair takes precedence over a non-line pair and replaces the
                // provisional results.
                if (lineCurveData != null && lineCurveData0 != null)
                {
                    validCurveData = lineCurveData;
                    validCurveData0 = lineCurveData0;
                }
                else if (nonLineCurveData != null && nonLineCurveData0 != null)
                {
                    validCurveData = nonLineCurveData;
                    validCurveData0 = nonLineCurveData0;
                }

                // The scan stops at the first complete pair in distance order.
                if (validCurveData != null && validCurveData0 != null)
                {
                    break;
                }
            }

            // A half-found pair is discarded, so callers get both curves or neither.
            if (validCurveData == null || validCurveData0 == null)
            {
                validCurveData = null;
                validCurveData0 = null;
            }

            return (validCurveData, validCurveData0);
        }
    }
}
