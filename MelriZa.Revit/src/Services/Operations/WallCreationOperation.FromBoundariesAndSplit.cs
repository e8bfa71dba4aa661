/*
 * Builds new walls along selected boundary elements, and splits existing walls into two stacked
 * walls, each inside one Revit transaction group that is assimilated into a single undo step. For
 * boundaries, a transaction that is rolled back only gathers one creation record per derived
 * curve. Grouping and creating the walls happen afterwards through other members of this partial
 * class, while the view's parts visibility is switched to original-only and later restored. For
 * splitting, a first committed transaction reshapes each original wall and records the constraints
 * of its counterpart, a second transaction creates those counterparts, and the results are then
 * joined. Failure handlers kept per transaction report their messages to the list service after
 * the group closes.
 */
using Autodesk.Revit.DB;

using System;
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
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources;
using MelriZa.Resources.Constants;
using MelriZa.Resources.Strings;
using MelriZa.Services.Lists;
using MelriZa.Utils;

namespace MelriZa.Services.Operations;

/// <summary>
/// Handles wall creation operations from boundary elements.
/// </summary>
/// <typeparam name="T">BIM item type.</typeparam>
internal partial class WallCreationOperation<T> where T : BimListItem<T>, IListItem<T>, new()
{
    /// <summary>
    /// Creates walls from boundary elements.
    /// </summary>
    private void P_CreateWallsFromBoundaries(ICollection<T> selectedBoundaryItems, IWallsCreationData operationData, ListControlCoreService<T> listService)
    {
        var doc = this.app.GetDocument();
        this.app.Get3DView();
        var retriever = this.app.Retriever as RevitDataRetriever;
        var operationRevitData = operationData.GetRevitClass(retriever);

        // Holds every failure handler installed here, so their messages can be shown once the
        // group is closed; only the first one is passed to wall creation.
        List<FailureHandler> successHandlers = [];
        // Replaced by the result of wall creation; being a set, it counts each created wall once
        // for the final operation count.
        HashSet<Wall> alreadyCreatedWalls = [];
        // Every element of the boundary categories in the document, used as neighbouring context
        // when each curve is trimmed to its inner curve.
        var allBoundaries = doc.GetElementsOfCategories<Element>(this.boundaryCategories);

        // Without a wall type, the method returns before any transaction is opened, so no message
        // is reported and no operation count is set.
        if (operationRevitData.WallType == null)
            return;

        // hide Wall parts by inlay
        var viewPartsVisibility = doc.ActiveView.PartsVisibility;
        using (TransactionGroup transGroup = new(doc, TransactionStrings.InsertWalls))
        {
            transGroup.Start();

            using (Transaction trans = new(doc, TransactionStrings.SetWallsFinishings))
            {
                trans.Start();
                doc.ActiveView.PartsVisibility = PartsVisibility.ShowOriginalOnly;
                trans.Commit();
            }

            List<SingleWallCreationData> wallsCreationSettingsData = [];

            // Rolled back at the end, so the deletion of nested objects and any other model change
            // made while collecting data does not persist; only the gathered creation records
            // leave this block.
            using (Transaction trans = new(doc, "Extract Walls Data"))
            {
                trans.Start();

                var failureOpts = trans.GetFailureHandlingOptions();
                // The handler receives the two failure ids in its second argument and becomes this
                // transaction's failures preprocessor; the same instance is later handed to wall
                // creation.
                FailureHandler successHandler = new(null, [
                    FailureIds.JoiningDisjointWarn, FailureIds.WallsOverlap
                    ], null);

                successHandlers.Add(successHandler);
                failureOpts.SetFailuresPreprocessor(successHandler);
                trans.SetFailureHandlingOptions(failureOpts);

                this.DeleItemsWallsNestedObjects(selectedBoundaryItems);
                listService?.ProgressIncrementUpdate(1);

                // BaseOffset lives on shared operation data and is changed per boundary below, so
                // its starting value is kept here and written back for each boundary and again
                // after the loop.
                var originalBaseOffset = operationRevitData.BaseOffset;
                foreach (var boundaryItem in selectedBoundaryItems)
                {
                    try
                    {
                        // Each boundary has its own try block: an exception is logged and the loop
                        // moves on to the next boundary.
                        var elemData = boundaryItem.GetElementData(doc);
                        var boundary = elemData?.Element;
                        if (boundary == null || boundary?.IsValidObject != true)
                            continue;

                        List<Curve> curves = [];
                        Curve? boundGeometryCurve = null;
                        Level? boundLevel = null;
                        XYZ? referenceXYZ = null;
                        double cutHeight = 0;
                        // True for every element that is not structural framing, walls included,
                        // so walls and non-framing instances take the floor paths below.
                        var isFloorCategory = !boundary.IsElementFromCategory(BuiltInCategory.OST_StructuralFraming);

                        // Only set for structural framing, so every other boundary falls to the
                        // default bottom-alignment case.
                        int? wallAlignmentValue = null;
                        switch (boundary)
                        {
                            case Wall boundaryWall:
                                {
                                    bool isVerticalCompound = boundaryWall.CrossSection == WallCrossSection.Vertical;
                                    // Takes the first exterior side face of the boundary wall, or
                                    // null when there is none.
                                    var compFaceOutside = HostObjectUtils.GetSideFaces(boundaryWall, ShellLayerType.Exterior)
                                        .Select(r => boundary.GetGeometryObjectFromReference(r) as Face)
                                        .FirstOrDefault();
                                    var compFaceInside = HostObjectUtils.GetSideFaces(boundaryWall, ShellLayerType.Interior)
                                        .Select(r => boundary.GetGeometryObjectFromReference(r) as Face)
                                        .FirstOrDefault();

                                    boundLevel = boundary.Document.GetElement(boundary.LevelId) as Level;
                                    // Only vertically compound walls get their curve here; other
                                    // walls keep a null curve and are handled later through the
                                    // face reference point.
                                    if (isVerticalCompound)
                                    {
                                        var comparingFace = operationRevitData.TargetSide == TargetSide.Inside
                                            ? compFaceInside
                                            : compFaceOutside;

                                        // The wall's mid-point is pushed two units along the
                                        // chosen face's horizontal normal. Example: mid-point
                                        // (10,0,0) with normal (0,1,0) gives (10,2,0). When the
                                        // face is null this call throws, and the boundary is
                                        // logged and skipped.
                                        var alignmentPoint = GeometryUtils.GetMidPoint(((LocationCurve)boundary.Location).Curve)
                                            + GeometryUtils.WithNewZValue(comparingFace.ComputeNormal(new UV(0.5, 0.5)), 0)
                                            .Multiply(2);

                                        double alignmentHeight;
                                        // With a transform, both the alignment point and the level
                                        // height are mapped through GetPoint. The height is the Z
                                        // value of the mapped point (0,0,level elevation), or 0 if
                                        // no point comes back.
                                        if (elemData.Transform != null)
                                        {
                                            alignmentPoint = elemData.GetPoint(alignmentPoint);
                                            alignmentHeight = elemData.GetPoint(GeometryUtils.WithNewZValue(XYZ.Zero, boundLevel?.Elevation ?? 0))?.Z ?? 0.0;
                                        }
                                        else
                                        {
                                            alignmentHeight = boundLevel?.Elevation ?? 0.0;
                                        }

                                        boundGeometryCurve = elemData.GetLongitudinalCurve(doc, alignmentHeight, referencePoint: alignmentPoint);
                                    }

                                    // Set for every wall, but used only when no curve was built
                                    // above, so for vertically compound walls this point has no
                                    // effect.
                                    referenceXYZ = operationRevitData.TargetSide == TargetSide.Inside
                                        ? compFaceInside != null ? compFaceInside?.PointOnFace() : null
                                        : compFaceOutside != null ? compFaceOutside.PointOnFace() : null;
                                    break;
                                }

                            case FamilyInstance fi:
                                {
                                    // Non-framing instances take their level from LEVEL_PARAM,
                                    // framing from the instance reference level; a missing
                                    // parameter leaves the id null.
                                    var levelId = isFloorCategory
                                        ? fi.get_Parameter(BuiltInParameter.LEVEL_PARAM)?.AsElementId()
                                        : fi.get_Parameter(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM)?.AsElementId();

                                    // The section height comes from the height above level for
                                    // non-framing instances and from the start-end elevation for
                                    // framing; a missing parameter gives 0.
                                    cutHeight = isFloorCategory
                                        ? fi.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM)?.AsDouble() ?? 0
                                        : fi.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION)?.AsDouble() ?? 0;

                                    wallAlignmentValue = isFloorCategory
                                        ? null
                                        : fi.get_Parameter(BuiltInParameter.Z_JUSTIFICATION)?.AsInteger();

                                    // Left null when the id does not resolve to a Level, and that
                                    // null level is passed on to the creation record.
                                    boundLevel = fi.Document.GetElement(levelId!) as Level;
                                    break;
                                }
                        }

                        // embedding baseOffset for wall alignment types
                        operationRevitData.BaseOffset = originalBaseOffset;
                        // Each boundary starts from the run's original offset, so the shift below
                        // applies to one boundary only; the offset is read when this boundary's
                        // records are created further down.
                        switch (wallAlignmentValue)
                        {
                            case 0: // top alignment
                                // BaseOffset is changed on the shared operation data, but it is
                                // reset to the run's starting value for each boundary, so each
                                // beam lowers it only once. Example: height 3.0 with two
                                // top-justified beams gives an offset of -3.0 for each.
                                operationRevitData.BaseOffset -= operationRevitData.ProperHeight;
                                break;
                            // Center and origin justification lower the base by half the height.
                            // Example: ProperHeight 3.0 gives an offset 1.5 below the original.
                            case 1: // center alignment
                            case 2: // origin alignment
                                operationRevitData.BaseOffset -= operationRevitData.ProperHeight / 2.0;
                                break;
                            // Null and any other value leave the offset unchanged.
                            default: // bottom alignment
                                break;
                        }

                        // When the boundary is a Wall category, the geometry line has already been generated.
                        // Smart structures require also an analisys of doors/windows instances considering this very position.
                        if (boundGeometryCurve == null)
                        {
                            // Non-compound walls whose side face was found: the longitudinal curve
                            // is taken through the face point, first mapped through the transform
                            // when there is one.
                            if (referenceXYZ != null)
                            {
                                if (elemData.Transform != null)
                                    referenceXYZ = elemData.GetPoint(referenceXYZ);

                                boundGeometryCurve = elemData.GetLongitudinalCurve(doc, referencePoint: referenceXYZ);
                                curves.Add(boundGeometryCurve);
                            }
                            else if (isFloorCategory)
                            {
                                // Gets the cross section curves
                                var sectionCurves = elemData.GetCrossSectionCurves(doc, out _, cutHeight);

                                // Adds for the huge creation of curves (if category floor)
                                if (sectionCurves?.Count > 0)
                                    curves.AddRange(sectionCurves);
                            }
                            else
                            {
                                // Framing without a reference point yields two records, one from
                                // the longitudinal curve and one from the same call with
                                // takeOpposite set.
                                var originalCurve = elemData.GetLongitudinalCurve(doc, referencePoint: XYZ.Zero);
                                curves.Add(originalCurve);

                                var originalCurveFlipped = elemData.GetLongitudinalCurve(doc, referencePoint: XYZ.Zero, takeOpposite: true);
                                curves.Add(originalCurveFlipped);
                            }
                        }
                        else
                        {
                            curves.Add(boundGeometryCurve);
                        }

                        // Each derived curve becomes one creation record for the same boundary,
                        // level and element data.
                        foreach (var normalCurve in curves)
                        {
                            // A new list is built per curve, so records never share the same id
                            // list.
                            var singleTypeId = new List<long> { boundary.Id.GetValue() };
                            Curve? innerCurve = null;
                            try
                            {
                                // Any exception while trimming the curve against neighbouring
                                // boundaries falls back to the untrimmed curve instead of dropping
                                // the record.
                                innerCurve = this.GetContextualInnerCurve(normalCurve, boundary, allBoundaries);
                            }
                            catch
                            {
                                innerCurve = normalCurve;
                            }

                            // Called while BaseOffset still holds this boundary's alignment shift,
                            // which is why the offset is reset before each boundary.
                            var wallCreationMapping = operationRevitData.CreateSingleCreationData(innerCurve, operationRevitData.WallType, boundLevel, elemData, originalBoundaryIdValues: singleTypeId);
                            wallsCreationSettingsData.Add(wallCreationMapping);
                        }
                    }
                    catch (Exception e)
                    {
                        // The log entry names this stage; records already added for earlier curves
                        // of the same boundary are kept.
                        this.app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Setting Wall Creation Groups", e.Message, e.StackTrace));
                    }
                }

                // Restores the shared offset so the shared operation data leaves the loop as it
                // entered.
                operationRevitData.BaseOffset = originalBaseOffset;
                listService?.ProgressIncrement(1);
                trans.RollBack();
            }

            // All records start out in one group; the grouping call below splits them into the
            // final creation groups.
            List<List<SingleWallCreationData>> creationGroupsList = [wallsCreationSettingsData];

            // The first flag is true when walls go on the outside, the second asks for continuous
            // walls.
            var allCreationGroups = this.GetAllFinalGroups(creationGroupsList, operationRevitData.TargetSide == TargetSide.Outside, operationRevitData.IsCreateContinuousWalls);
            listService?.ProgressIncrementUpdate(allCreationGroups.Count);
            // Groups are passed by ref; the set keeps the second item of each returned pair, the
            // created wall.
            alreadyCreatedWalls = [.. this.CreateAndReturnWallsbyCreationGroups(successHandlers.FirstOrDefault(), ref allCreationGroups, operationRevitData, listService).Select(t => t.Item2)];

            // Runs inside the same group, so restoring the view setting is part of the same undo
            // step.
            using (Transaction trans = new(doc, TransactionStrings.SetWallsFinishings))
            {
                trans.Start();
                doc.ActiveView.PartsVisibility = viewPartsVisibility;
                trans.Commit();
            }

            transGroup.Assimilate();
        }

        // Messages are sent after the group is assimilated; a null handler yields a null message.
        foreach (var handler in successHandlers)
            listService?.UpdateIncomingMessage(handler?.GetFailureString(), DialogType.Taskdialog);

        listService?.SetOperationsCount(alreadyCreatedWalls?.Count ?? 0);
    }

    /// <summary>
    /// Applies wall splitting operation.
    /// </summary>
    private void P_SplitWalls(ICollection<T> selectedWallItems, IWallsSplitData operationData, ListControlCoreService<T> listService)
    {
        var doc = this.app.GetDocument();
        var operationRevitData = operationData.GetRevitClass(this.app.Retriever as RevitDataRetriever);

        List<FailureHandler> successHandlers = [];

        // The first progress run covers every selected wall, including walls that are skipped.
        listService?.ProgressIncrementUpdate(selectedWallItems.Count);

        // One record per wall reshaped in stage 1; stage 2 creates one new wall from each record.
        List<WallConstraintsInfo> wallConstraintsData = [];
        // Ids of original walls already handled in this loop, so a wall listed twice is skipped
        // with only a progress step.
        HashSet<long> alreadyCreatedIds = [];
        List<WallAssociation> associatedCreatedWalls = [];
        // Vertical gap between the two parts. The arithmetic below leaves a gap of its absolute
        // value in both modes, but a negative value shortens a different part than a positive one.
        var offSetCrossSections = operationRevitData.VerticalGap;

        using (var trSplitWalls = new TransactionGroup(doc, TransactionStrings.SplitWalls))
        {
            trSplitWalls.Start();

            // Stage 1: Collect data and change existing walls
            using (Transaction trans = new(doc, "Change Walls Height"))
            {
                trans.Start();

                var failOpt = trans.GetFailureHandlingOptions();
                FailureHandler successHandler = new(null, [FailureIds.RoomNotEnclosed, FailureIds.RoomsInSameRegionRooms], null);
                successHandlers.Add(successHandler);
                failOpt.SetFailuresPreprocessor(successHandler);
                trans.SetFailureHandlingOptions(failOpt);

                foreach (var wallItem in selectedWallItems)
                {
                    var wall = wallItem.GetElement(doc) as Wall;
                    if (wall?.IsValidObject != true || alreadyCreatedIds.Contains(wall.Id.GetValue())) // created walls are not supposed to be iterated
                    {
                        listService?.ProgressIncrement(1);
                        continue;
                    }

                    // Walls in linked documents are not changed: the header text is added only
                    // when no message exists yet, then the wall id is appended.
                    if (wall.Document.IsLinked)
                    {
                        var warningMessage = string.Empty;

                        if (listService?.GetIncomingMessage() == null)
                            warningMessage = MessageStrings.MessagePart_LinkedElementsError;

                        warningMessage += wall.Id.GetValue().ToString() + "; ";

                        listService?.UpdateIncomingMessage(warningMessage, DialogType.Taskdialog);
                        listService?.ProgressIncrement(1);

                        continue;
                    }

                    // Added before the try block, so a wall that fails below is not tried again.
                    alreadyCreatedIds.Add(wall.Id.GetValue());

                    try
                    {
                        var wallHeightParam = wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM);
                        // Any global parameter driving the height is dissociated so the height can
                        // be set directly.
                        var wallHeightGlobalParamId = wallHeightParam.GetAssociatedGlobalParameter();
                        if (wallHeightGlobalParamId != null &&
                            wallHeightGlobalParamId != ElementId.InvalidElementId)
                        {
                            wallHeightParam.DissociateFromGlobalParameter();
                        }

                        var baseOffsetParam = wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET);
                        var baseOffsetGlobalParamId = baseOffsetParam.GetAssociatedGlobalParameter();
                        var topOffsetParam = wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET);
                        var topOffsetGlobalParamId = topOffsetParam.GetAssociatedGlobalParameter();

                        var actualWallHeight = wallHeightParam != null ? wallHeightParam.AsDouble() : 0;
                        // A HeightOffset of zero splits the wall at half its current height.
                        var workingHeight = operationRevitData.HeightOffset == 0
                            ? actualWallHeight / 2d
                            : operationRevitData.HeightOffset;

                        if (operationRevitData.LocationMode == LocationMode.Unconnected)
                        {
                            var topOffset = topOffsetParam?.AsDouble() ?? 0;
                            var baseOffset = baseOffsetParam?.AsDouble() ?? 0;

                            // Clearing the top constraint turns the original into an unconnected
                            // wall so its height can be set. Its former top constraint is read
                            // just before this reset.
                            var topConstraintId = wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId();
                            wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE)
                                ?.Set(ElementId.InvalidElementId);

                            // Example in this mode: height 3.0, base offset 0, no HeightOffset and
                            // gap 0.1 give a working height of 1.5. The original keeps height 1.5,
                            // and the new wall starts at 1.6 with height 1.4. With gap -0.1 the
                            // original becomes 1.4 high and the new wall starts at 1.5 with height
                            // 1.5.
                            var upperComponentBaseOffset = offSetCrossSections >= 0
                                ? baseOffset + workingHeight + offSetCrossSections
                                : baseOffset + workingHeight;

                            var lowerComponentHeight = offSetCrossSections >= 0
                                ? actualWallHeight - workingHeight - offSetCrossSections
                                : actualWallHeight - workingHeight;

                            // The top-offset global parameter is removed from the original here
                            // and re-associated to the new wall in stage 2 through the id stored
                            // in the record.
                            if (topOffsetGlobalParamId != null &&
                                topOffsetGlobalParamId != ElementId.InvalidElementId)
                            {
                                topOffsetParam?.DissociateFromGlobalParameter();
                            }

                            WallConstraintsInfo info = new(wall,
                                upperComponentBaseOffset,
                                null,
                                lowerComponentHeight,
                                topConstraintId,
                                topOffset,
                                topOffsetGlobalParamId);

                            // The record is kept only when the height can be written, so a wall
                            // with a read-only height gets no counterpart.
                            if (wallHeightParam != null && !wallHeightParam.IsReadOnly)
                            {
                                var lowerHeightEffective = offSetCrossSections >= 0
                                    ? workingHeight
                                    : workingHeight - -offSetCrossSections;

                                wallHeightParam?.Set(lowerHeightEffective);
                                wallConstraintsData.Add(info);
                            }
                        }
                        else
                        {
                            // In this mode the original becomes the upper part and the new wall
                            // takes the original base. Example: height 3.0, base 0, working height
                            // 1.5 and gap 0.1 move the original up to base 1.6 with height 1.4,
                            // and the new wall gets base 0 with height 1.5.
                            var baseOffset = baseOffsetParam.AsDouble();

                            var upperComponentHeight = offSetCrossSections >= 0
                                ? workingHeight
                                : workingHeight - -offSetCrossSections;

                            // The base-offset global parameter leaves the original here and is
                            // re-associated to the new wall in stage 2, so it keeps driving the
                            // part at the original base.
                            if (baseOffsetGlobalParamId != null &&
                                baseOffsetGlobalParamId != ElementId.InvalidElementId)
                            {
                                baseOffsetParam.DissociateFromGlobalParameter();
                            }

                            WallConstraintsInfo info = new(wall,
                                baseOffset,
                                baseOffsetGlobalParamId,
                                upperComponentHeight,
                                wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId(),
                                0,
                                null);

                            var topParamWallHeight = offSetCrossSections >= 0
                                ? baseOffset + workingHeight + offSetCrossSections
                                : baseOffset + workingHeight;

                            baseOffsetParam?.Set(topParamWallHeight);

                            if (wallHeightParam != null && !wallHeightParam.IsReadOnly)
                            {
                                // The height is read after the base offset was raised, and is
                                // reduced by the working height plus any positive gap.
                                var baseOffsetParsFirst = offSetCrossSections >= 0
                                    ? wallHeightParam.AsDouble() - workingHeight - offSetCrossSections
                                    : wallHeightParam.AsDouble() - workingHeight;

                                wallHeightParam.Set(baseOffsetParsFirst);
                            }

                            wallConstraintsData.Add(info);
                        }
                    }
                    catch (Exception e)
                    {
                        this.app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Change Wall Constraints", e.Message, e.StackTrace));
                    }

                    // Reached after success, failure and exception alike, so progress advances
                    // once per handled wall.
                    listService?.ProgressIncrement(1);
                }

                // Commit here to not interfere into the duplicating process
                trans.Commit();
            }

            // Stage 2: Create new walls with updated constraints
            using (Transaction trans = new(doc, "Create Walls Operation"))
            {
                trans.Start();

                var failOpt = trans.GetFailureHandlingOptions();
                FailureHandler successHandler = new(null, [FailureIds.RoomNotEnclosed, FailureIds.RoomsInSameRegionRooms], null);
                successHandlers.Add(successHandler);
                failOpt.SetFailuresPreprocessor(successHandler);
                trans.SetFailureHandlingOptions(failOpt);

                listService?.ProgressIncrementUpdate(wallConstraintsData.Count);

                // Process each wall
                foreach (var data in wallConstraintsData)
                {
                    Wall? createdWall = null;
                    try
                    {
                        // The original's location curve is reused, so both parts share the same
                        // line in plan.
                        var originalCurve = ((LocationCurve)data.Wall.Location).Curve;
                        // A sub-transaction disposed without commit undoes its changes, so a wall
                        // that throws midway leaves nothing partly set.
                        using (SubTransaction subTrans = new(doc))
                        {
                            subTrans.Start();

                            // Built on the original's level from the height and base offset in the
                            // record, unflipped and non-structural.
                            createdWall = Wall.Create(doc, originalCurve,
                                operationRevitData.WallType?.Id,
                                data.Wall.LevelId,
                                data.Height,
                                data.BaseOffset,
                                false,
                                false);

                            // In unconnected mode the new wall gets back the original's former top
                            // constraint and its top offset, or the stored global parameter when
                            // the offset can take one.
                            if (operationRevitData.LocationMode == LocationMode.Unconnected && data.TopRestriction != null)
                            {
                                var topConstraintParam = createdWall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE);
                                if (topConstraintParam != null && !(topConstraintParam?.IsReadOnly ?? true))
                                {
                                    topConstraintParam?.Set(data.TopRestriction);
                                }

                                var topOffsetParam = createdWall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET);
                                if (topOffsetParam != null && !(topOffsetParam?.IsReadOnly ?? true))
                                {
                                    if (topOffsetParam.CanBeAssociatedWithGlobalParameters()
                                        && data.TopOffsetGlobalParamId != null && data.TopOffsetGlobalParamId != ElementId.InvalidElementId)
                                        topOffsetParam.AssociateWithGlobalParameter(data.TopOffsetGlobalParamId);
                                    else
                                        topOffsetParam.Set(data.TopOffset);
                                }
                            }
                            else
                            {
                                if (data.BaseOffsetGlobalParamId != null && data.BaseOffsetGlobalParamId != ElementId.InvalidElementId)
                                {
                                    var baseOffsetParam = createdWall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET);
                                    if (baseOffsetParam != null && !(baseOffsetParam?.IsReadOnly ?? true)
                                        && baseOffsetParam.CanBeAssociatedWithGlobalParameters())
                                        baseOffsetParam.AssociateWithGlobalParameter(data.BaseOffsetGlobalParamId);
                                }
                            }

                            // Copies the original's location line setting so both parts align on
                            // the same reference.
                            var wallAlignmentPosition = data.Wall.get_Parameter(BuiltInParameter.WALL_KEY_REF_PARAM).AsInteger();
                            createdWall.get_Parameter(BuiltInParameter.WALL_KEY_REF_PARAM)?.Set(wallAlignmentPosition);

                            subTrans?.Commit();
                        }

                        // Each valid new wall is paired with its original's id for the joining
                        // step.
                        if (createdWall != null && createdWall.IsValidObject)
                        {
                            var associatedIdValues = new List<long> { data.Wall.Id.GetValue() };
                            WallAssociation wallAssociation = new(createdWall, associatedIdValues, 1.4763779527559056);
                            associatedCreatedWalls.Add(wallAssociation);
                        }
                    }
                    catch (Exception e)
                    {
                        this.app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Vertically Insert Walls", e.Message, e.StackTrace));
                    }

                    listService?.ProgressIncrement(1);
                }

                trans.Commit();
            }

            // With more than two new walls, the last one's id is added to the id list of the first
            // association.
            if (associatedCreatedWalls?.Count > 2)
            {
                var mainOriginalId = associatedCreatedWalls.FirstOrDefault()!.AssociatedIdValues;
                var lastCreatedWall = associatedCreatedWalls.LastOrDefault()!.Wall;
                mainOriginalId.Add(lastCreatedWall.Id.GetValue());
            }

            // Joining runs after both transactions commit and still inside the group, so it is
            // part of the same undo step.
            this.JoinInsertedWalls(associatedCreatedWalls, operationRevitData, listService);

            trSplitWalls.Assimilate();
        }

        // Counts new walls, not the originals that were reshaped.
        listService?.SetOperationsCount(associatedCreatedWalls?.Count ?? 0);

        foreach (var handler in successHandlers)
            listService?.UpdateIncomingMessage(handler?.GetFailureString(), DialogType.Taskdialog);
    }
}
