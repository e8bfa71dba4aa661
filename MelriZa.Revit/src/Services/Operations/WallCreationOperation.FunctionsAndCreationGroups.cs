/*
 * Adjusts the types of existing walls to the function they serve, flips walls whose room boundary
 * runs the other way, and creates, replaces and joins walls from grouped creation data, all
 * through Revit transactions. The room-based path reads each room's boundary segments inside a
 * transaction that is rolled back. It turns them into per-wall segment data, records dividing
 * walls in finishingsManager.DividingWallIds, optionally flips reversed walls, then retypes all of
 * them through ChangeWallTypeByFunction. The creation path builds each group's walls, deletes the
 * walls they replace, then joins each group by end joins or geometry joins. DividingWallIds is
 * state shared with finishingsManager; both retyping entry points clear it before refilling it.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services.Host;
using MelriZa.Enums;
using MelriZa.Enums.Host;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Extensions.Data;
using MelriZa.Factory;
using MelriZa.Model;
using MelriZa.Model.Data;
using MelriZa.Model.Data.Operation;
using MelriZa.Model.Dtos.Features.Base;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Tree.Items;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Constants;
using MelriZa.Resources.Strings;
using MelriZa.Services.Lists;
using MelriZa.Utils;
namespace MelriZa.Services.Operations
{
    /// <summary>
    /// Handles wall-related operations within a Revit environment.
    /// </summary>
    internal partial class WallCreationOperation<T> where T : BimListItem<T>, IListItem<T>, new()
    {
        #region SET 

        /// <summary>
        /// Retypes the walls that bound the given rooms and returns the finishing results for
        /// RoomItem lists, or an empty collection for any other T. All model steps run in one
        /// transaction group that is assimilated, so they form a single undo item.
        /// </summary>
        private ObservableCollection<T> P_SetWallFunctionsForRooms(
            ICollection<T> roomItems,
            IWallTypeAdjustmentData operationData,
            ListControlCoreService<T> listService)
        {
            var activeDocument = app.GetDocument();
            var revitOperationData = operationData?.GetRevitClass();
            // With no operation data, flipping reversed walls defaults to allowed.
            var isFlipReversedExternalWallsAllowed = revitOperationData?.IsFlipReversedExternalWallsAllowed ?? true;

            var failureHandler = new FailureHandler();
            var boundaryDataDict = new Dictionary<T, List<BoundarySegment>>();
            var resultObservableCollection = new ObservableCollection<T>();

            // Captured before any transaction so the last transaction in the group can restore the
            // active view's parts visibility.
            var initialPartsVisibility = activeDocument.ActiveView.PartsVisibility;
            // Progress total is one tick per room plus two; for example, 3 rooms give 5 ticks:
            // three in the loop, one after it and one after retyping.
            listService?.ProgressIncrementUpdate(roomItems.Count + 2);
            // Cleared so dividing wall ids from an earlier run are not reused; refilled below from
            // this run's segment data.
            finishingsManager.DividingWallIds?.Clear();

            using (var transactionGroup = new TransactionGroup(activeDocument, TransactionStrings.AdjustTypeToWallFunction))
            {
                transactionGroup.Start();

                // Retrieve boundary data for rooms (Wall Functions etc)

                using (var transaction = new Transaction(activeDocument, "Extract Rooms Data"))
                {
                    // This transaction exists only to read boundary data and is rolled back below,
                    // so nothing done during extraction stays in the model.
                    transaction.Start();

                    var failureOptions = transaction.GetFailureHandlingOptions();
                    // Failures raised while extracting go to failureHandler, whose text is
                    // appended to the exception message at the end of the method.
                    failureOptions.SetFailuresPreprocessor(failureHandler);
                    transaction.SetFailureHandlingOptions(failureOptions);

                    foreach (var roomItem in roomItems)
                    {
                        // The computation height falls back to 0 when no operation data is given.
                        var boundaryData = GetBoundaryDataForSingleRoom(roomItem, revitOperationData?.ComputationHeight ?? 0);
                        // Rooms that yield no boundary data are skipped; Dictionary.Add throws on
                        // a repeated key, so each room item must appear only once.
                        if (boundaryData != null)
                            boundaryDataDict.Add(roomItem, boundaryData);

                        listService?.ProgressIncrement(1);
                    }

                    listService?.ProgressIncrement(1);
                    transaction.RollBack();
                }

                // Converts the per-room boundary segments into per-wall segment data that carries
                // the dividing and reversed flags used below.
                var wallsSegmentData = GetWallsSegmentData(boundaryDataDict);
                var normalSideWalls = new List<Wall>();
                var externalSideWalls = new List<Wall>();

                foreach (var segmentData in wallsSegmentData)
                {
                    long wallIdAsLong = segmentData.Boundary.Id.GetValue();

                    if (segmentData.IsDividing)
                    {
                        // The Contains check keeps each dividing wall id once even when several
                        // segments refer to the same wall.
                        if (finishingsManager.DividingWallIds?.Contains(wallIdAsLong) != true)
                            finishingsManager.DividingWallIds?.Add(wallIdAsLong);
                    }

                    // Only reversed segments are queued for flipping, but every segment's wall,
                    // reversed or not, is queued for retyping.
                    if (segmentData.IsBoundaryReversed)
                        normalSideWalls.Add(segmentData.Boundary as Wall);

                    externalSideWalls.Add(segmentData.Boundary as Wall);
                }

                // Flipping passes the wall center line so the location line is set to it before
                // each flip.
                if (isFlipReversedExternalWallsAllowed && normalSideWalls?.Count > 0)
                    P_FlipWalls(normalSideWalls, TLWallLocationLine.WallCenterLine, listService);

                if (externalSideWalls?.Count > 0)
                {
                    // Retyping happens after any flip; the operations count is set to the number
                    // of queued walls.
                    ChangeWallTypeByFunction(externalSideWalls, true);
                    listService?.SetOperationsCount(externalSideWalls.Count);
                }

                listService?.ProgressIncrement(1);

                // Set Wall Finishings
                using (var transaction = new Transaction(activeDocument, TransactionStrings.SetWallsFinishings))
                {
                    transaction.Start();
                    // Restores the parts visibility read before the group started.
                    activeDocument.ActiveView.PartsVisibility = initialPartsVisibility;
                    transaction.Commit();
                }
                transactionGroup.Assimilate();
            }

            // Finishes are only applied when the list holds RoomItem; for other item types the
            // result stays the empty collection created above.
            if (typeof(T) == typeof(RoomItem))
            {
                IDataRetriever dataRetriever = null;
                // The computation height parameter is built with a value of 0 and
                // RequiredButCleared, and the target side is copied from the incoming operation
                // data.
                WallFinishesCreationData castedOperationData = new()
                {
                    TargetSide = operationData?.TargetSide,
                    ComputationHeightParam = ParamsFactory.CreateMillimeterParam(ref dataRetriever, 0, ValueRequirement.RequiredButCleared)
                };

                resultObservableCollection = finishingsManager.SetBoundaryFinishingsForRooms(roomItems, castedOperationData, listService, false);
            }

            // Appends failures collected during the rolled-back extraction transaction.
            app.ExceptionHandler.AppendToExceptionMessage(failureHandler?.GetFailureString());

            return resultObservableCollection;
        }
        /// <summary>
        /// Applies a function to the given walls and returns a new collection holding all input
        /// items, not only the changed ones. Items whose TypeId is null or not positive are left
        /// out of retyping and of the property refresh. An empty or null input returns an empty
        /// collection.
        /// </summary>
        private ObservableCollection<T> P_SetWallFunctionsByDemand(ICollection<T> allWallItems, TargetSide? requiredFunction, ListControlCoreService<T> listService)

        {
            var activeDocument = app.GetDocument();
            var failureHandler = new FailureHandler();
            var allowanceObservableCollection = new ObservableCollection<T>();

            // Clearing happens before the empty check, so even a call with no walls resets the
            // dividing wall ids.
            finishingsManager?.DividingWallIds?.Clear();

            if (allWallItems == null || allWallItems.Count <= 0)
                return allowanceObservableCollection;

            // This query is deferred: GetElement runs again each time targetTypes or wallIdsValue
            // is enumerated, including by AddRange, ToList and each Contains in the refresh loop
            // below.
            var targetTypes = allWallItems
                .Where(i => i.TypeId != null && i.TypeId.Value > 0)
                .Select(i => i.GetElement(activeDocument) as Wall);

            var wallIdsValue = targetTypes.Select(i => i.Id.GetValue());

            using (var transactionGroup = new TransactionGroup(activeDocument, TransactionStrings.AdjustTypeToWallFunction))
            {
                transactionGroup.Start();

                // For the internal function, all selected walls are registered as dividing walls,
                // which ChangeWallTypeByFunction gives the Interior function.
                if (requiredFunction == TargetSide.Internal)
                {
                    // For Internal, every filtered wall id is registered as dividing; for any
                    // other value the set stays empty after the clear above.
                    finishingsManager?.DividingWallIds?.AddRange(wallIdsValue);
                }

                var revitWallItems = targetTypes.ToList();

                if (revitWallItems?.Count > 0)
                {
                    ChangeWallTypeByFunction(revitWallItems, true);
                    listService?.SetOperationsCount(revitWallItems.Count);
                }

                // A single progress tick is taken whatever the number of walls.
                listService?.ProgressIncrement(1);

                transactionGroup.Assimilate();
            }

            foreach (var wallItem in allWallItems)
            {
                // Only items whose walls passed the TypeId filter get their Revit properties
                // refreshed.
                if (!wallIdsValue.Contains(wallItem.IdValue))
                    continue;

                wallItem.UpdateRevitProperties(activeDocument);
            }

            app.ExceptionHandler.AppendToExceptionMessage(failureHandler?.GetFailureString());

            // Wraps every input item, including those that were skipped.
            return new(allWallItems);
        }
        #endregion

        /// <summary>
        /// Flips Walls when in 'Wall Center Line' to disallow them to flip whenever they are changed to a Function which will result in a new Flipped Orientation.
        /// </summary>
        private void P_FlipWalls(ICollection<Wall> walls, TLWallLocationLine locationLine, ListControlCoreService<T> listService)
        {
            var activeDocument = app.GetDocument();
            var failureHandlers = new List<FailureHandler>();

            // A negative location line skips setting it; otherwise the first transaction sets and
            // commits the location line on every wall before any wall is flipped.
            if (locationLine >= 0)
            {
                using (var transaction = new Transaction(activeDocument, TransactionStrings.FlipWalls))
                {
                    transaction.Start();

                    var failOptions = transaction.GetFailureHandlingOptions();

                    FailureHandler failureHandler = new();
                    failureHandlers.Add(failureHandler);
                    failOptions.SetFailuresPreprocessor(failureHandler);
                    transaction.SetFailureHandlingOptions(failOptions);

                    foreach (var wall in walls)
                    {
                        // Each wall gets its own subtransaction so an exception logged for one
                        // wall does not stop the rest; the subtransaction is committed either way.
                        using var subTransaction = new SubTransaction(activeDocument);
                        subTransaction.Start();
                        // Walls without the location line parameter are passed over silently by
                        // the null-conditional call.
                        try { wall.get_Parameter(BuiltInParameter.WALL_KEY_REF_PARAM)?.Set((int)locationLine); }
                        catch (Exception e)
                        {
                            app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Change Wall Location Line", e.Message, e.StackTrace));
                        }
                        subTransaction.Commit();
                    }

                    transaction.Commit();
                }
            }

            // The flip transaction runs whatever the location line value.
            using (var transaction = new Transaction(activeDocument, TransactionStrings.FlipWalls))
            {
                transaction.Start();

                var failOptions = transaction.GetFailureHandlingOptions();

                FailureHandler failureHandler = new();
                failureHandlers.Add(failureHandler);
                failOptions.SetFailuresPreprocessor(failureHandler);
                transaction.SetFailureHandlingOptions(failOptions);

                foreach (var wall in walls)
                {
                    using var subTransaction = new SubTransaction(activeDocument);
                    subTransaction.Start();
                    try
                    {
                        wall.Flip();
                        // Counted only when the flip did not throw.
                        listService?.OperationsCountIncrement(1);
                    }
                    catch (Exception e)
                    {
                        app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Flip Wall", e.Message, e.StackTrace));
                    }
                    subTransaction.Commit();
                }

                transaction.Commit();
            }

            // The failure text of both transactions' handlers is sent to the list service after
            // both have committed.
            foreach (var failureHandler in failureHandlers)
                listService?.UpdateIncomingMessage(failureHandler?.GetFailureString());
        }


        /// <summary>
        /// Creates the walls for each creation group and returns an (id, wall) pair for every wall
        /// actually created. In Replace mode the existing walls to remove are gathered per creation
        /// item and deleted only after all groups are built. Joining then runs group by group. The
        /// group lists are passed by ref, and the in-place reversal below changes the caller's
        /// lists.
        /// </summary>
        private List<(long idValue, Wall wall)> CreateAndReturnWallsbyCreationGroups(
            FailureHandler failureHandler,
            ref List<List<SingleWallCreationData>> finalWallsCreationGroups,
            IRevitWallsCreationData revitOperationData,
            ListControlCoreService<T> listService)
        {
            var associatedWallGroups = new List<HashSet<WallAssociation>>();
            var wallAssociations = new List<(long idValue, Wall wall)>();
            HashSet<ElementId> wallsToReplaceCollection = [];

            var activeDocument = app.GetDocument();
            var view3D = app.Get3DView();

            listService?.ProgressIncrementUpdate(finalWallsCreationGroups.Count);

            foreach (var creationDataGroup in finalWallsCreationGroups)
            {
                var associatedWallGroup = new HashSet<WallAssociation>();

                // For the Internal side, groups of two or more items are reversed in place, so
                // walls are created in the opposite order.
                if (revitOperationData.TargetSide == TargetSide.Internal && creationDataGroup.Count > 1)
                    creationDataGroup.Reverse();

                foreach (var creationData in creationDataGroup)
                {
                    if (revitOperationData.PlacementMode == PlacementMode.Replace)
                    {
                        // Lookup for the walls to replace runs before this item's wall is created.
                        var matchedWallIds = GetWallToBeReplaced(activeDocument, view3D, creationData);

                        if (matchedWallIds?.Count > 0)
                            wallsToReplaceCollection?.AddRange(matchedWallIds);
                    }

                    // Only walls that were actually created (non-null) are added to the returned
                    // list and to the group's association set.
                    var finalWallTuple = P_CreateWall(creationData, failureHandler, associatedWallGroup, out WallAssociation finalWallAssociation);

                    if (finalWallTuple.newWall != null)
                    {
                        wallAssociations.Add(finalWallTuple);
                        associatedWallGroup.Add(finalWallAssociation);
                    }
                }

                // With three or more associations, the last wall's id is added to the first
                // association's ids; for walls A, B and C in enumeration order, A also lists C.
                if (associatedWallGroup?.Count > 2)
                    associatedWallGroup.FirstOrDefault().AssociatedIdValues?.Add(associatedWallGroup.LastOrDefault().Wall.Id.GetValue());

                associatedWallGroups.Add(associatedWallGroup);

                listService?.ProgressIncrement(1);
            }

            // Replaced walls are deleted once, after every group has been created.
            if(wallsToReplaceCollection?.Count > 0)
                GeometryUtils.DeleteElementsById(activeDocument, wallsToReplaceCollection);

            // Joining runs only when the data also implements IWallsAllowanceData and either end
            // joining or geometry joining is allowed; each group is joined on its own.
            if (revitOperationData is IWallsAllowanceData wallAllowanceRevitData && associatedWallGroups.Count > 0)
            {
                if (revitOperationData.IsJoinEndAllowed || revitOperationData.IsJoinGeometryAllowed)
                {
                    foreach (var associatedGroup in associatedWallGroups)
                        JoinInsertedWalls(associatedGroup, wallAllowanceRevitData, listService);
                }
            }

            return wallAssociations;
        }

        /// <summary>
        /// For each original boundary that is a wall with a location curve, casts a ray straight up
        /// from the new curve's midpoint against walls in the 3D view. Of the nearest two hits, it
        /// collects any active-document wall other than that boundary wall whose location line, at
        /// the midpoint's projection, lies below the creation data's ProperHeight. The HashSet
        /// removes repeated ids across boundary ids.
        /// </summary>
        private static HashSet<ElementId> GetWallToBeReplaced(Document activeDocument, View3D view3D, SingleWallCreationData creationData)
        {
            var finalCollection = new HashSet<ElementId>();

            if (creationData.OriginalBoundaryIdValues?.Count > 0)
            {
                foreach (var originalBoundaryIdValue in creationData.OriginalBoundaryIdValues)
                {
                    // Ids are looked up in the linked document when a link instance is set; if the
                    // link instance is missing or its document is not loaded, the lookup yields
                    // null and the id is skipped.
                    var documentView = creationData.LinkInstanceId != null
                        ? ((activeDocument.GetElement(creationData.LinkInstanceId) as RevitLinkInstance)?.GetLinkDocument())
                        : activeDocument;

                    var boundaryElement = documentView?.GetElement(originalBoundaryIdValue.NewElementId()) as Wall;
                    
                    if (boundaryElement is Wall boundaryWall)
                    {
                        if (boundaryWall?.Location is LocationCurve locationCurve)
                        {
                            ReferenceIntersector referenceIntersector = new(new ElementClassFilter(typeof(Wall)), FindReferenceTarget.Element, view3D);
                            var curveMidPoint = GeometryUtils.GetMidPoint(creationData.Curve);

                            // Hits are sorted by proximity so the nearest come first.
                            var results = referenceIntersector.Find(curveMidPoint, XYZ.BasisZ)?.OrderBy(c => c.Proximity);

                            if (results != null && results.Count() > 0)
                            {
                                var index = 0;
                                foreach (var result in results)
                                {
                                    // Only indices 0 and 1 are examined; the index grows for every
                                    // hit, wall or not.
                                    if (index > 1)
                                        break;

                                    var itemRef = result.GetReference();

                                    if (activeDocument.GetElement(itemRef) is Wall wallItem)
                                    {
                                        var resultElementIdValue = wallItem?.Id?.GetValue();
                                        var boundaryIdValue = boundaryWall?.Id?.GetValue();

                                        if (resultElementIdValue != boundaryIdValue)
                                        {
                                            // z is the height of the hit wall's location curve at
                                            // the point closest to the midpoint.
                                            var z = ((wallItem?.Location as LocationCurve)?.Curve?.Project(curveMidPoint)?.XYZPoint.Z);

                                            // A null z makes this comparison false, so the wall is
                                            // not collected; with ProperHeight 10, a z of 0 is
                                            // collected and a z of 12 is not.
                                            if (z < creationData.ProperHeight)
                                                finalCollection.Add(wallItem.Id);
                                        }
                                    }

                                    index++;
                                }   
                            }
                        }
                    }
                }
            }

            return finalCollection;
        }

        /// <summary>
        /// Joins one group of new walls. When end joins are allowed, it sets a miter or no-join
        /// type through P_SetWallsJoin. Otherwise it records crossing walls and disallows joins at
        /// both ends of every wall. Geometry joining then follows if it is allowed. An empty or
        /// null group returns at once.
        /// </summary>
        private void JoinInsertedWalls(ICollection<WallAssociation> wallAssociations,
            IWallsAllowanceData operationData, ListControlCoreService<T> listService)
        {
            List<FailureHandler> failureHandlers = [];

            var activeDocument = app.GetDocument();

            if (wallAssociations == null || wallAssociations.Count <= 0)
                return;

            var wallsList = wallAssociations.Select(a => a.Wall).ToList();

            if (operationData.IsJoinEndAllowed)
            {
                var joinOption = operationData.IsMiterJoinAllowed ? TLJoinType.Miter : TLJoinType.NoJoin;
                P_SetWallsJoin(wallAssociations, joinOption, listService);
            }
            else
            {
                // Fills each association's crossing wall info, which the geometry join reads only
                // when end joins are off.
                SetCrossingWalls(ref wallAssociations);

                using (var transaction = new Transaction(activeDocument, "Disallow Join"))
                {
                    transaction.Start();

                    var failOptions = transaction.GetFailureHandlingOptions();

                    FailureHandler failureHandler = new(exceptionalDescriptionIds: [FailureIds.JoiningDisjointWarn]);
                    failureHandlers.Add(failureHandler);
                    failOptions.SetFailuresPreprocessor(failureHandler);
                    transaction.SetFailureHandlingOptions(failOptions);

                    foreach (var wall in wallsList)
                    {
                        // Indices 0 and 1 are the start and end of each wall's location curve.
                        WallUtils.DisallowWallJoinAtEnd(wall, 0);
                        WallUtils.DisallowWallJoinAtEnd(wall, 1);
                    }

                    transaction.Commit();
                }
            }

            // The end-join flag is passed on so crossing walls are added as join targets only when
            // end joins were disallowed.
            if (operationData.IsJoinGeometryAllowed)
                JoinGeometryBySubTransactions(wallAssociations, operationData.IsJoinEndAllowed, failureHandlers);
        }

        /// <summary>
        /// Geometry-joins new walls in one transaction, each join in its own subtransaction. Walls
        /// without associated ids are joined to every room-bounding wall whose bounding box
        /// overlaps theirs in the active view. Walls with associated ids are joined to those walls,
        /// plus their crossing walls when end joins are off. Only the first join exception is
        /// logged; later ones are silently dropped.
        /// </summary>
        private void JoinGeometryBySubTransactions(ICollection<WallAssociation> wallAssociations, bool isJoinEndAllowed, ICollection<FailureHandler> failureHandlers)
        {
            var document = app.GetDocument();

            // Room-bounding walls are collected once, before the transaction, as candidates for
            // the bounding-box branch.
            var wallItemsToTest = document
                .GetElementsOfClass<Wall>()
                .Where(w => w is not null && w.get_Parameter(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING) is not null
                    && w.get_Parameter(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING).AsInteger() != 0).ToList();

            var anyJoinFailed = false;

            using (var transaction = new Transaction(document, TransactionStrings.JoinWalls))
            {
                transaction.Start();

                var failOptions = transaction.GetFailureHandlingOptions();

                FailureHandler failureHandler = new(exceptionalDescriptionIds: [FailureIds.JoiningDisjointWarn, FailureIds.CantKeepElementsJoined]);
                failureHandlers.Add(failureHandler);
                failureHandler.PreventRollBackInError = true;
                failOptions.SetFailuresPreprocessor(failureHandler);
                transaction.SetFailureHandlingOptions(failOptions);

                foreach (var association in wallAssociations)
                {
                    if (association.AssociatedIdValues == null)
                    {
                        // Walls that have no bounding box in the active view are skipped.
                        var boundingBox = association.Wall.get_BoundingBox(document.ActiveView);

                        if (boundingBox != null)
                        {
                            var outline = new Outline(boundingBox.Min, boundingBox.Max);
                            var bBoxFilter = new BoundingBoxIntersectsFilter(outline);

                            foreach (var wallToTest in wallItemsToTest
                                .Where(wall => bBoxFilter.PassesFilter(document, wall))
                                .ToList())
                            {
                                // Pairs that are already joined are left alone.
                                if (!JoinGeometryUtils.AreElementsJoined(document, association.Wall, wallToTest))
                                {
                                    using var subTransaction = new SubTransaction(document);
                                    subTransaction.Start();
                                    try
                                    {
                                        JoinGeometryUtils.JoinGeometry(document, association.Wall, wallToTest);
                                    }
                                    catch (Exception e)
                                    {
                                        // anyJoinFailed is shared by both branches, so only one
                                        // join error per call reaches the log.
                                        if (!anyJoinFailed)
                                        {
                                            app.ExceptionHandler.AppendToExceptionMessage(MessageUtils
                                                .FormatErrorLogMessagePart(string.Empty, "Join Walls Geometry", e.Message, e.StackTrace));
                                            anyJoinFailed = true;
                                        }
                                    }
                                    // In this branch the subtransaction is committed whether or
                                    // not the join threw.
                                    subTransaction.Commit();

                                    // Regeneration after each join lets later join checks see the
                                    // updated geometry; any regeneration exception is ignored.
                                    try { document.Regenerate(); }
                                    catch { }
                                }
                            }
                        }
                    }
                    else
                    {
                        var wallsToTest = new HashSet<Element>();

                        // Crossing walls are only used when end joins are off, the only path that
                        // fills them.
                        if (!isJoinEndAllowed)
                        {
                            if (association.CrossingWallsInfo?.CrossingWallAt0 != null)
                                wallsToTest.Add(association.CrossingWallsInfo.CrossingWallAt0.Wall);

                            if (association.CrossingWallsInfo?.CrossingWallAt1 != null)
                                wallsToTest.Add(association.CrossingWallsInfo.CrossingWallAt1.Wall);
                        }

                        // Associated id values are resolved in the active document; ids that
                        // resolve to nothing give null entries, which the null check below skips.
                        if (association.AssociatedIdValues?.Select(i => document.GetElement(i.NewElementId()))?.Count() > 0)
                            wallsToTest.AddRange(association.AssociatedIdValues.Select(i => document.GetElement(i.NewElementId())));

                        foreach (var executedWall in wallsToTest)
                        {
                            if (executedWall != null && !JoinGeometryUtils.AreElementsJoined(document, association.Wall, executedWall))
                            {
                                using var subTransaction = new SubTransaction(document);
                                subTransaction.Start();
                                try
                                {
                                    JoinGeometryUtils.JoinGeometry(document, association.Wall, executedWall);
                                }
                                catch (Exception e)
                                {
                                    if(!anyJoinFailed)
                                    {
                                        app.ExceptionHandler.AppendToExceptionMessage(MessageUtils
                                            .FormatErrorLogMessagePart(string.Empty, "Join Walls Geometry", e.Message, e.StackTrace));
                                        anyJoinFailed = true;
                                    }
                                    // A failed join is rolled back and regeneration is skipped for
                                    // that pair.
                                    subTransaction.RollBack();
                                    continue;
                                }
                                subTransaction.Commit();

                                try { document.Regenerate(); }
                                catch { }
                            }
                        }
                    }
                }

                // All joins from both branches are committed together.
                transaction.Commit();
            }
        }
    }
}
