/*
 * Creates floors or ceilings from room boundaries, creates sill floors under hosted frames, and
 * merges the two floors found on either side of a frame into one floor, all in the open Revit
 * document. Each public method forwards to a private worker that walks the selected items, skips
 * those whose element is missing or invalid, reports progress and operation counts to the list
 * service, and logs exceptions through app.ExceptionHandler instead of stopping. Room and merge
 * work run inside a TransactionGroup that is assimilated at the end, while sills share one
 * Transaction. Failure handlers attached as preprocessors collect failure text that is sent to the
 * list service last. Sill outlines come from GetSillCurves and merge inputs from
 * GetFloorGroupsFromFrame; both start from the host wall's location curve and the frame's position
 * on it.
 */
using System.Collections.ObjectModel;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Enums;
using MelriZa.Enums.Host;
using MelriZa.Extensions;
using MelriZa.Extensions.Data;
using MelriZa.Model;
using MelriZa.Model.Data;
using MelriZa.Model.Data.Operation;
using MelriZa.Model.Tree.Items;
using MelriZa.Resources.Constants;
using MelriZa.Resources.Strings;
using MelriZa.Services.Lists;
using MelriZa.Services.Operations.OldVersions;
using MelriZa.Utils;

using MelriZa;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;

using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Model.Tree.Items.Generic;


namespace MelriZa.Services.Operations
{
    /// <summary>
    /// Concentrates all horizontal element operations.
    /// </summary>
    public class HorizontalElemsOperation<T> : IHorizontalElemsOperation<T>
        where T : BimListItem<T>, IListItem<T>, new()
    {
        #region Private Fields

        /// <summary>
        /// Host application wrapper. The workers get the active document, the data retriever, the
        /// 3D view and the exception log from it.
        /// </summary>
        private readonly IRevitApp app;
        /// <summary>
        /// Built from the same app in the constructor. The room worker uses it to turn a room's
        /// boundary curves and their walls into the offset curve loops for the new floor or
        /// ceiling.
        /// </summary>
        private readonly WallFinishingsManager<T> finishingsManager;

        //Old Versions
        private readonly OldVersions_HorizontalElemsOperation<T> oldVersions_HorizontalElemsOperation;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new instance of HorizontalElemsOperation using IRevitApp (HostApp).
        /// </summary>
        /// <param name="app">A valid IRevitApp.</param>
        public HorizontalElemsOperation(IRevitApp app)
        {
            this.app = app;
            this.finishingsManager = new WallFinishingsManager<T>(app);

            //Old Versions
            this.oldVersions_HorizontalElemsOperation = new OldVersions_HorizontalElemsOperation<T>();

        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Creates horizontal elements for given room items with data provided by operationData.  
        /// </summary>
        /// <param name="selectedRoomItems">Room items to create horizontal elements for.</param>
        /// <param name="operationData">Data to use in creation process.</param>
        /// <param name="listService">UI service to update while processing.</param>
        /// <returns>Collection of valid created elements.</returns>
        public ObservableCollection<T> CreateHorizontalElementsForRooms(

            ICollection<T> selectedRoomItems,
            IHorizontalElemsCreationData operationData, 
            ListControlCoreService<T> listService)

            => P_CreateHorizontalElementsForRooms(selectedRoomItems, operationData, listService);


        /// <summary>
        /// Creates sills (floors) for given frames items with data provided by operationData.
        /// </summary>
        /// <param name="selectedFrameItems">Frames/Family Instance items to create sills for.</param>
        /// <param name="operationData">Data to use in creation process.</param>
        /// <param name="listService">UI service to update while processing.</param>
        public void CreateSills(
            ICollection<T> selectedFrameItems,
            IHorizontalElemsCreationData operationData,
            ListControlCoreService<T> listService)
            => P_CreateSills(selectedFrameItems, operationData, listService);

        /// <summary>
        /// Merges floors around given Frame/Family Instances items.
        /// </summary>
        /// <param name="frameItems">Frames/Family Instances items to look for floors to merge around them.</param>
        /// <param name="listService">UI service to update while processing.</param>
        public void MergeFloorsByFrames(
            ICollection<T> frameItems,
            ListControlCoreService<T> listService)
            => P_MergeFloorsByFrames(frameItems, listService);

        #endregion


        #region Private Services

        /// <summary>
        /// Works room by room inside one transaction group. A first transaction reads the room
        /// boundary, possibly at a raised computation height, and is then rolled back. A second
        /// transaction creates the floor or ceiling and is committed. Only elements that were
        /// created, and whose transaction handler reports no rollback, are wrapped as items in the
        /// returned collection. Rooms the offset could not fit into are reported in one message,
        /// and every handler's failure text is sent after the group closes.
        /// </summary>
        private ObservableCollection<T> P_CreateHorizontalElementsForRooms(

            ICollection<T> selectedRoomItems,
            IHorizontalElemsCreationData operationData,
            ListControlCoreService<T> listService)
        {
            // The progress total is set from the selection count before the emptiness check. An
            // empty selection therefore sets a total of zero and returns the empty collection.
            listService?.ProgressIncrementUpdate(selectedRoomItems.Count);

            // One handler per transaction is kept here, so all failure messages can be sent after
            // the transaction group is assimilated rather than in the middle of the loop.
            List<FailureHandler> failureHandlers = new List<FailureHandler>();
            var results = new ObservableCollection<T>();
            // Items whose offset outline the finishings manager flagged as impossible. They are
            // listed together in a single message once the loop ends.
            var invalidOffsetRooms = new List<T>();

            if (selectedRoomItems == null || selectedRoomItems.Count <= 0) 
                return results;
            
            Document document = app.GetDocument();
            // The retriever is cast to the Revit-specific type. Both the shared creation data and
            // the per-room overrides are resolved through it.
            var dataRetriever = app.Retriever as RevitDataRetriever;
            RevitHorizontalElemsCreationData revitData = operationData.GetRevitClass(dataRetriever);
            // The Finish location makes the boundary segments follow the finish faces of the
            // bounding elements.
            var spatialElementBoundaryOptions = new SpatialElementBoundaryOptions()
                {
                    SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish
            };

            // All per-room transactions are grouped so the run ends as one undo step. The group is
            // named for ceilings or floors depending on IsCeilingOperation.
            using (TransactionGroup transactionGroup = new TransactionGroup(
                document,
                revitData.IsCeilingOperation ? 
                TransactionStrings.CreateCeilings : 
                TransactionStrings.CreateFloors))
            {
                transactionGroup.Start();

                foreach (T item in selectedRoomItems)
                {
                    // getting data
                    ElementData<Room> roomData = item.GetElementData<T, Room>(document);
                    Room room = roomData?.Element;
                    // An item that no longer resolves to a valid room still counts toward progress
                    // and is skipped.
                    if (room == null || room?.IsValidObject != true)
                    {
                        listService?.ProgressIncrement(1);
                        continue;
                    }

                    // setting specific RoomItem data (if compatible)
                    RevitHorizontalElemsCreationData specificRevitData = item is RoomItem roomItem
                        ? revitData.GetHorizontalElemsDataWithRoomItemData(roomItem, dataRetriever)
                        : revitData;

                    // For a RoomItem, the shared data has just been combined with the item's own
                    // settings by GetHorizontalElemsDataWithRoomItemData. The single-creation data
                    // then fixes the type, level, elevation, offset, limit and global parameter
                    // for this room.
                    SingleHorizontalElemCreationData singleData = specificRevitData.CreateSingleCreationData(roomData);

                    // With no element type resolved for this room nothing can be created, so the
                    // room is skipped.
                    if (singleData.HorizontalElemType == null)
                    {
                        listService?.ProgressIncrement(1);
                        continue;
                    }

                    // getting room boundaries

                    List<CurveLoop> roomLoops = null;
                    // This transaction is only used to read geometry. Changing the level's
                    // computation height and regenerating need an open transaction, and rolling it
                    // back at the end undoes the height change.
                    using (Transaction transaction = new Transaction(document, "Extract Horizontal Element Data"))
                    {
                        transaction.Start();

                        var transFailureOptions = transaction.GetFailureHandlingOptions();
                        var boundaryWallFailureHandler = new FailureHandler();

                        // The handler is stored so its text is collected after the group ends,
                        // even though this transaction itself is rolled back.
                        failureHandlers.Add(boundaryWallFailureHandler);

                        transFailureOptions.SetFailuresPreprocessor(boundaryWallFailureHandler);

                        transaction.SetFailureHandlingOptions(transFailureOptions);

                        // boundaries taken at the requested elevation (reverted if the room is lost there)
                        if (singleData.Elevation > 0 && !room.Document.IsLinked)
                        {
                            // Only reached for a positive elevation in a document that is not
                            // linked. The room level's computation height is set to the requested
                            // elevation, and a failure to set it is only logged.
                            using (SubTransaction heightTransaction = new SubTransaction(document))
                            {
                                heightTransaction.Start();

                                try
                                {
                                    room.Level
                                        .get_Parameter(BuiltInParameter.LEVEL_ROOM_COMPUTATION_HEIGHT)?
                                        .Set(singleData.Elevation);
                                }
                                catch (Exception ex)
                                {
                                    app.ExceptionHandler.AppendToExceptionMessage(
                                        MessageUtils.FormatErrorLogMessagePart(
                                        string.Empty,
                                        "Change Computation Height",
                                        ex.Message, ex.StackTrace));
                                }

                                heightTransaction.Commit();
                            }

                            try
                            {
                                // Regeneration makes the room recompute its extent at the new
                                // height before the bounding box check. Any exception from it is
                                // ignored.
                                document.Regenerate();
                            }
                            catch { }

                            // A null bounding box in the active view is taken to mean the room is
                            // lost at that height. The height is then set back to zero and the
                            // model regenerated again before the boundary is read.
                            if (room.get_BoundingBox(document.ActiveView) == null)
                            {
                                using (SubTransaction resetTransaction = new SubTransaction(document))
                                {
                                    resetTransaction.Start();

                                    try
                                    {
                                        room.Level
                                            .get_Parameter(BuiltInParameter.LEVEL_ROOM_COMPUTATION_HEIGHT)?
                                            .Set(0d);
                                    }
                                    catch (Exception ex)
                                    {
                                        app.ExceptionHandler.AppendToExceptionMessage(
                                            MessageUtils.FormatErrorLogMessagePart(
                                            string.Empty,
                                            "Return Computation Height",
                                            ex.Message, ex.StackTrace));
                                    }

                                    resetTransaction.Commit();
                                }

                                try
                                {
                                    document.Regenerate();
                                }
                                catch { }
                            }
                        }

                        // Segments from all boundary loops are flattened into one list, so Revit's
                        // grouping into loops is not passed on.
                        List<BoundarySegment> boundaries = room
                            .GetBoundarySegments(spatialElementBoundaryOptions)
                            .SelectMany(s => s)
                            .ToList();

                        Dictionary<Curve, Element> boundaryWalls;
                        // For a room in a linked model, each curve is moved into host coordinates
                        // with the link transform. In both branches each curve is mapped to the
                        // element that produced its segment, looked up in the room's own document.
                        if (roomData?.LinkInstanceId != null && roomData?.LinkInstanceId != ElementId.InvalidElementId)
                        {

                            boundaryWalls = boundaries.ToDictionary(
                                b => b.GetCurve()?.CreateTransformed(roomData?.Transform),
                                b => room.Document.GetElement(b.ElementId));
                        }
                        else
                            boundaryWalls = boundaries.ToDictionary(
                                b => b.GetCurve(),
                                b => room.Document.GetElement(b.ElementId));


                        // The offset, the limit and the curtain wall flag come from the
                        // single-creation data. The out flag marks rooms too small for the offset,
                        // and a null result makes the room be skipped below.
                        roomLoops = finishingsManager
                            .GetCurveLoopsByBoundaries(
                            boundaryWalls,
                            singleData.OutlineOffset,
                            singleData.OutlineLimit,
                            singleData.PreventCurtainWallOffset,
                            out bool invalidOffsetRoom);


                        if (invalidOffsetRoom)
                            invalidOffsetRooms.Add(item);

                        //Rolls back the transaction to avoid unwanted changes.
                        transaction.RollBack();
                    }

                    // No loops means no element, so the room counts toward progress and is
                    // skipped.
                    if (roomLoops == null)
                    {
                        listService?.ProgressIncrement(1);
                        continue;
                    }

                    // creating the floor/ceiling
                    using (Transaction transaction = new Transaction(document, "Create Horizontal Element"))
                    {
                        transaction.Start();

                        var transFailureOptions = transaction.GetFailureHandlingOptions();
                        // A fresh handler is attached to the creation transaction so that a
                        // rolled-back creation can be detected afterwards through HasRolledBack.
                        var boundaryWallFailureHandler = new FailureHandler();

                        failureHandlers.Add(boundaryWallFailureHandler);

                        transFailureOptions.SetFailuresPreprocessor(boundaryWallFailureHandler);

                        transaction.SetFailureHandlingOptions(transFailureOptions);

                        HostObject floorOrCeiling;
                        
                        // The floor-or-ceiling choice follows the shared IsCeilingOperation flag,
                        // not the per-room data.
                        if (revitData.IsCeilingOperation == false)
                        {
                            // floor
                            floorOrCeiling = CreateFloor(document, roomLoops, singleData);
                        }
                        else
                        {
                            // ceiling
                            floorOrCeiling = CreateCeiling(document, roomLoops, singleData);
                        }

                        // Commit runs the failure preprocessing, so the handler's rollback state
                        // is only checked after it.
                        transaction.Commit();

                        // A null element means creation threw and was logged. Such rooms, and
                        // rooms whose creation was rolled back, are left out of both the results
                        // and the operation count.
                        if (floorOrCeiling != null && boundaryWallFailureHandler.HasRolledBack == false)
                        {
                            results.Add(floorOrCeiling.CreateItem<T>());
                            listService?.OperationsCountIncrement(1);
                        }
                    }

                    listService?.ProgressIncrement(1);
                }

                // rooms which are too small for the requested offsets
                if (invalidOffsetRooms?.Count > 0)
                {
                    // Builds one line per room after the header. For room A with id 5 and room B
                    // with id 9, the text is the header, then "A (id: 5);" and "B (id: 9);" on
                    // separate lines, and Remove trims the final newline.
                    var message = MessageStrings.ImpossibleOffset + "\n";

                    foreach (var invalidItem in invalidOffsetRooms)

                        message += $"{invalidItem.Name} (id: {invalidItem.IdValue});\n";
                    

                    // dialog about all failures gathered
                    message = message.Remove(message.Length - 1);
                    listService?.UpdateIncomingMessage(message, DialogType.Message);
                }


                // Assimilate merges every committed transaction of the group into one undo entry.
                // The rolled-back boundary transactions leave nothing behind.
                transactionGroup.Assimilate();
            }

            // Handlers are reported in creation order. A room that reached the creation step adds
            // two, and a room stopped after boundary extraction adds one.
            foreach (var failureHandler in failureHandlers)
            {
                listService?.UpdateIncomingMessage(failureHandler?.GetFailureString());
            }

            return results;
        }

        /// <summary>
        /// Creates one sill floor per valid frame inside a single transaction, from a rectangle
        /// along the host wall between the frame's sides. One handler collects the failures, which
        /// are reported once at the end. An exception for a single frame is logged and the loop
        /// moves to the next frame.
        /// </summary>
        private void P_CreateSills(
            ICollection<T> selectedFrameItems,
            IHorizontalElemsCreationData operationData,
            ListControlCoreService<T> listService)
        {
            if (selectedFrameItems == null || selectedFrameItems.Count <= 0)
                return;

            Document document = app.GetDocument();
            RevitDataRetriever dataRetriever = app.Retriever as RevitDataRetriever;
            RevitHorizontalElemsCreationData revitData = operationData.GetRevitClass(dataRetriever);

            // This single handler serves the whole batch of sills.
            FailureHandler failureHandler = new FailureHandler();

            

            using (Transaction transaction = new Transaction(document, TransactionStrings.CreateSills))
            {
                transaction.Start();

                var transFailureOptions = transaction.GetFailureHandlingOptions();
                transFailureOptions.SetFailuresPreprocessor(failureHandler);
                transaction.SetFailureHandlingOptions(transFailureOptions);

                // FloorsOverlap is set as the handler's only exceptional description id before any
                // sill is made.
                failureHandler.ExceptionalDescriptionIds = new List<string>() { FailureIds.FloorsOverlap };

                listService?.ProgressIncrement(selectedFrameItems.Count);

                foreach (T item in selectedFrameItems)
                {
                    ElementData<FamilyInstance> frameData = item.GetElementData<T, FamilyInstance>(document);
                    FamilyInstance frame = frameData?.Element;

                    if (frame == null || frame?.IsValidObject != true)
                    {
                        listService?.ProgressIncrement(1);
                        continue;
                    }


                    // A frame whose host is not a HostObject has no wall to build a sill from, so
                    // it is skipped.
                    if (frame.Host is not HostObject hostWall)
                    {
                        listService?.ProgressIncrement(1);
                        continue;
                    }

                    CurveLoop sillOuterLoop = new CurveLoop();

                    // The depth, position, type, level and elevation for this sill come from the
                    // shared data combined with the frame's element data.
                    SingleHorizontalElemCreationData singleData = revitData.CreateSingleCreationData(frameData);

                    try
                    {
                        // The wall data uses the frame's link instance id, or -1 when there is
                        // none, so the wall is resolved the same way as the frame.
                        var hostWallData = new ElementData<HostObject>(
                        hostWall.Id.GetValue(),
                        document,
                        frameData.LinkInstanceId?.GetValue() ?? -1);

                        // For a FaceWall the location curve is requested as a straight line. Other
                        // walls use their own location curve.
                        Curve wallCurve = hostWall is FaceWall ?
                            hostWallData.GetLocationCurve(document, getStraightLine: true) :
                            hostWallData.GetLocationCurve(document);


                        // The wall type width is passed in as the depth GetSillCurves uses when
                        // the requested depth is zero.
                        WallType type = hostWall.GetWallType();
                        List<Curve> curves = GetSillCurves(hostWallData,
                            type.Width,
                            wallCurve,
                            frame,
                            singleData.OutlineOffset,
                            singleData.OutlineLimit);

                        // Only a full four-sided outline is appended. Otherwise the loop stays
                        // empty, Floor.Create below receives it as is, and any exception is logged
                        // under Create Sill.
                        if (curves?.Count == 4)
                        {
                            sillOuterLoop.Append(curves[0]);
                            sillOuterLoop.Append(curves[1]);
                            sillOuterLoop.Append(curves[2]);
                            sillOuterLoop.Append(curves[3]);
                        }

                        Floor floor = null;
                        try
                        {
                            using SubTransaction sub = new SubTransaction(document);

                            // The sub-transaction keeps each sill separate inside the shared
                            // transaction. If an exception skips Commit, disposing the started
                            // sub-transaction rolls back that one sill.
                            sub.Start();

                            floor = Floor.Create(
                            document,
                            new List<CurveLoop>() { sillOuterLoop },
                            singleData.HorizontalElemType.Id,
                            singleData.Level.Id);

                            Parameter param = floor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM);

                            // The elevation is written directly only when assigning the global
                            // parameter did not succeed and the parameter exists and is writable.
                            if (param?.TryToAssignGlobalValue(singleData.ElevationGlobalParamId) != true
                            && param != null && !param.IsReadOnly)
                            {
                                param.Set(singleData.Elevation);
                            }

                            sub.Commit();
                        }
                        catch (Exception ex) 
                        {
                            floor = null;
                            app.ExceptionHandler.AppendToExceptionMessage(
                                MessageUtils.FormatErrorLogMessagePart(
                                string.Empty,
                                "Create Sill",
                                ex.Message, ex.StackTrace));
                        }

                        // Only a created, valid floor is counted, while progress still advances
                        // for every frame.
                        if (floor != null && floor.IsValidObject == true)
                            listService?.OperationsCountIncrement(1);
                    }
                    catch (Exception ex)
                    {
                        app.ExceptionHandler.AppendToExceptionMessage(
                            MessageUtils.FormatErrorLogMessagePart(
                            string.Empty,
                            "Append Sill Loop Curves",
                            ex.Message, ex.StackTrace));
                    }

                    listService?.ProgressIncrement(1);
                }

                // All sills are committed together, and the handler's failure text is then sent
                // once.
                transaction.Commit();
            }

            listService?.UpdateIncomingMessage(failureHandler?.GetFailureString());
        }


        /// <summary>
        /// For each frame, finds the floor under each side of the host wall and builds one outline
        /// that spans both floors across the opening. It then deletes the two floors, creates one
        /// floor with their common type, level and height offset, and rejoins it to the elements
        /// the old floors were joined to. Per-frame geometry errors are logged and the frame is
        /// skipped. The transaction group turns the whole run into one undo step.
        /// </summary>
        private void P_MergeFloorsByFrames(
            ICollection<T> frameItems,
            ListControlCoreService<T> listService)
        {
            Document document = app.GetDocument();
            FailureHandler failureHandler = new FailureHandler();
            listService?.ProgressIncrementUpdate(frameItems.Count);

            using (TransactionGroup transactionGroup = new TransactionGroup(document, TransactionStrings.MergeFloors))
            {
                transactionGroup.Start();

                foreach (T item in frameItems)
                {
                    List<CurveLoop> newLoops = new List<CurveLoop>();


                    ElementData<FamilyInstance> frameData = item.GetElementData<T, FamilyInstance>(document);
                    FamilyInstance frame = frameData?.Element;

                    if (frame == null || frame?.IsValidObject != true)
                    {
                        listService?.ProgressIncrement(1);
                        continue;
                    }

                    // Returns the two side groups plus the common floor type and height offset.
                    // When the sides do not match, validfloorType stays null.
                    List<FloorSketchGroup> sketchGroups = GetFloorGroupsFromFrame(document,
                        frameData,
                        out FloorType validfloorType,
                        out double validHeightOffset,
                        listService);

                    // Merging needs two groups, a shared type and curves on both sides. Anything
                    // less skips the frame.
                    if (sketchGroups == null ||
                        sketchGroups.Count < 2 ||
                        validfloorType == null ||
                        sketchGroups[0].NewCurves == null ||
                        sketchGroups[0].NewCurves?.Count <= 0 ||
                        sketchGroups[1].NewCurves == null ||
                        sketchGroups[1].NewCurves?.Count <= 0
                        )
                    {
                        listService?.ProgressIncrement(1);
                        continue;
                    }

                    //Collects all joined elements from both grous to join the new floor.
                    List<ElementId> allJoinedElements = sketchGroups.SelectMany(g => g.JoinedElements).ToList();

                    // The new floor goes on the first floor's level. Groups are only returned when
                    // both floors share a level.
                    ElementId level = sketchGroups[0].Floor.LevelId;


                    // Direction book
                    var firstPoint = sketchGroups[0].NewCurves.FirstOrDefault().GetEndPoint(0);
                    var secondPoint = sketchGroups[1].NewCurves.FirstOrDefault().GetEndPoint(0);

                    // firstPoint and lastFirstPoint keep group 0's original ends for the
                    // connecting lines, even though the group's curves may change below.
                    var lastFirstPoint = sketchGroups[0].NewCurves.LastOrDefault().GetEndPoint(1);
                    var lastSecondPoint = sketchGroups[1].NewCurves.LastOrDefault().GetEndPoint(1);

                    // If group 1 starts nearer to group 0's start than it ends, ReverseCurves is
                    // called on group 1. Example: group 0 starts at (0,0) and group 1 runs from
                    // (0,1) to (5,1). The distances are 1 and about 5.1, so group 1 is reversed.
                    if (secondPoint.DistanceTo(firstPoint) < lastSecondPoint.DistanceTo(firstPoint))
                        sketchGroups[1].ReverseCurves();

                    // Creates Outer Loop

                    try
                    {
                        // Group 0's first and last curves are kept as the starting curves for
                        // ordering the loop when both sides are the same floor.
                        Curve firstPointTail = sketchGroups[0].NewCurves.FirstOrDefault();
                        Curve lastPointTail = sketchGroups[0].NewCurves.LastOrDefault();

                        List<Curve> iCurvesForCapping = new List<Curve>();
                        List<Curve> jCurvesForCapping = new List<Curve>();

                        // Here both rays found the same floor, which surrounds the opening. A
                        // group 0 curve that overlaps a group 1 curve in either direction, and is
                        // longer by more than the fixed margin, is removed. The overlapping group
                        // 1 curves are appended to group 0's list instead, each curve kept once.
                        if (sketchGroups[0].Floor.Id.GetValue() == sketchGroups[1].Floor.Id.GetValue())
                        {
                            foreach (var firstCurve in sketchGroups[0].NewCurves)
                                foreach (var secondCurve in sketchGroups[1].NewCurves)
                                {
                                    SetComparisonResult firstResult = firstCurve.Intersect(secondCurve);
                                    SetComparisonResult secondResult = secondCurve.Intersect(firstCurve);

                                    if ((secondResult == SetComparisonResult.Overlap ||
                                        secondResult == SetComparisonResult.Superset ||
                                        firstResult == SetComparisonResult.Overlap ||
                                        firstResult == SetComparisonResult.Superset) &&
                                        firstCurve.Length > secondCurve.Length + 0.03280839895013123)
                                    {
                                        if (!iCurvesForCapping.Contains(firstCurve))
                                            iCurvesForCapping.Add(firstCurve);

                                        if (!jCurvesForCapping.Contains(secondCurve))
                                            jCurvesForCapping.Add(secondCurve);
                                    }
                                }

                            if (iCurvesForCapping.Count > 0)
                                sketchGroups[0].NewCurves.RemoveRange(iCurvesForCapping);

                            if (jCurvesForCapping.Count > 0)
                                sketchGroups[0].NewCurves.AddRange(jCurvesForCapping);
                        }


                        // The two bridging lines cross the opening. One runs from group 0's
                        // original last end to group 1's first start, the other from group 1's
                        // last end back to group 0's original first start.
                        var connectingLine = Line.CreateBound(
                            lastFirstPoint,
                            sketchGroups[1].NewCurves.FirstOrDefault().GetEndPoint(0));

                        var connectingLine2 = Line.CreateBound(
                            sketchGroups[1].NewCurves.LastOrDefault().GetEndPoint(1),
                            firstPoint);

                        List<Curve> curves = new List<Curve>();
                        curves.AddRange(sketchGroups[0].NewCurves);
                        curves.Add(connectingLine);
                        // Group 1's curves are added only when the floors differ. For a single
                        // floor, its overlapping curves have already gone into group 0's list.
                        if (sketchGroups[0].Floor.Id.GetValue() != sketchGroups[1].Floor.Id.GetValue())
                            curves.AddRange(sketchGroups[1].NewCurves);

                        curves.Add(connectingLine2);

                        CurveLoop outerCurveLoop = new CurveLoop();
                        CurveLoop discartedLoop = new CurveLoop();

                        // For a single floor the curves are ordered into a loop twice, once from
                        // each of group 0's end curves, and the second call gets a separate copy
                        // of the list. The ordering with the larger summed length becomes the
                        // outer loop and the other is kept as a second loop. Example: sums of 40
                        // and 12 put the 40 ordering outside.
                        if (sketchGroups[0].Floor.Id.GetValue() == sketchGroups[1].Floor.Id.GetValue())
                        {
                            List<Curve> ordered = curves.Select(c => c).ToList();

                            List<Curve> firstPointTailOrdered =
                                GeometryUtils.OrderCurvesInLoop(firstPointTail, curves);
                            List<Curve> lastPointTailOrdered = 
                                GeometryUtils.OrderCurvesInLoop(lastPointTail, ordered);


                            if (firstPointTailOrdered.GetSumOfAllLengths() >
                                lastPointTailOrdered.GetSumOfAllLengths())
                            {
                                foreach (var item1 in firstPointTailOrdered)
                                    outerCurveLoop.Append(item1);

                                foreach (var item1 in lastPointTailOrdered)
                                    discartedLoop.Append(item1);
                            }
                            else
                            {
                                foreach (var item2 in firstPointTailOrdered)
                                    discartedLoop.Append(item2);

                                foreach (var item2 in lastPointTailOrdered)
                                    outerCurveLoop.Append(item2);
                            }
                        }
                        else
                            foreach (Curve curve in curves)
                                outerCurveLoop.Append(curve);

                        // The outer loop is added first. The second loop is added only when it
                        // holds curves, which can happen only in the single-floor case.
                        newLoops.Add(outerCurveLoop);

                        if(discartedLoop.Count() > 0)
                            newLoops.Add(discartedLoop);
                    }
                    catch(Exception ex)
                    {
                        app.ExceptionHandler.AppendToExceptionMessage(
                            MessageUtils.FormatErrorLogMessagePart(
                                string.Empty,
                                "Append Floor Outer Loop for Merge",
                                ex.Message, ex.StackTrace));
                        // A failure while building the outline skips this frame before any floor
                        // is deleted.
                        continue;
                    }



                    // Creates Inner Loops
                    if (sketchGroups[0].InternalEdgeArrays != null && sketchGroups[0].InternalEdgeArrays.Count() > 0)
                    {
                        // The first floor's holes are carried over as extra loops built from its
                        // inner edge arrays. If this throws, the error is logged and the floor is
                        // still created with the loops gathered so far.
                        try
                        {
                            foreach (var edgeArray in sketchGroups[0].InternalEdgeArrays)
                            {
                                var edgeArrayCurveLoop = new CurveLoop();

                                foreach (Edge edge in edgeArray)
                                    edgeArrayCurveLoop.Append(edge.AsCurve());

                                if (edgeArrayCurveLoop.Count() > 0)
                                    newLoops.Add(edgeArrayCurveLoop);
                            }
                        }
                        catch(Exception ex) 
                        {
                            app.ExceptionHandler.AppendToExceptionMessage(
                                MessageUtils.FormatErrorLogMessagePart(
                                    string.Empty,
                                    "Append Floor[0] Loop for Merge",
                                    ex.Message, ex.StackTrace));
                        }
                    }

                    // The second floor's holes are added only when it is a different floor. For
                    // one floor, they were already taken from group 0.
                    if (sketchGroups[0].Floor.Id.GetValue() != sketchGroups[1].Floor.Id.GetValue())
                        if (sketchGroups[1].InternalEdgeArrays != null && sketchGroups[1].InternalEdgeArrays.Count() > 0)
                        {
                            try
                            {
                                foreach (var edgeArray in sketchGroups[1].InternalEdgeArrays)
                                {
                                    var edgeArrayCurveLoop = new CurveLoop();

                                    foreach (Edge edge in edgeArray)
                                        edgeArrayCurveLoop.Append(edge.AsCurve());

                                    if (edgeArrayCurveLoop.Count() > 0)
                                        newLoops.Add(edgeArrayCurveLoop);
                                }
                            }
                            catch(Exception ex)
                            {
                                app.ExceptionHandler.AppendToExceptionMessage(
                                    MessageUtils.FormatErrorLogMessagePart(
                                        string.Empty,
                                        "Append Floor[1] Loop for Merge",
                                        ex.Message, ex.StackTrace));
                            }
                        }

                    // Creates Merged Floor
                    Floor newFloor = null;

                    using Transaction transaction = new Transaction(document, "Merge Floors");

                    // success is set only after creation and the offset step finish. isException
                    // decides between rollback and commit.
                    var success = false;
                    bool isException = false;


                    transaction.Start();

                    var transFailureOptions = transaction.GetFailureHandlingOptions();
                    transFailureOptions.SetFailuresPreprocessor(failureHandler);
                    transaction.SetFailureHandlingOptions(transFailureOptions);


                    // The same handler is used by every frame's transaction, and its exceptional
                    // id list is set again before each one.
                    failureHandler.ExceptionalDescriptionIds = 
                        new List<string>() { FailureIds.FloorsOverlap };

                    // The two source floors are deleted in the same transaction that creates the
                    // new floor, so a rollback after a creation exception restores them. In the
                    // single-floor case both entries name the same floor.
                    GeometryUtils.DeleteElementsById(
                        document,
                        new List<ElementId>()
                        {
                            sketchGroups[0].Floor.Id,
                            sketchGroups[1].Floor.Id
                        });

                    try
                    {
                        newFloor = Floor.Create(document, newLoops, validfloorType.Id, level);

                        // application of elevation offset

                        Parameter param = newFloor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM);

                        // The height offset shared by the source floors is applied when the
                        // parameter is writable. There is no global parameter step here.
                        if (param != null && !param.IsReadOnly)
                        {
                            param.Set(validHeightOffset);
                        }

                        success = true;
                    }
                    catch (Exception ex)
                    {
                        isException = true;
                        app.ExceptionHandler.AppendToExceptionMessage(
                            MessageUtils.FormatErrorLogMessagePart(
                                string.Empty,
                                "Merge Floors",
                                ex.Message, ex.StackTrace));
                    }


                    // A rollback on exception also undoes the deletion. Otherwise the transaction
                    // is committed and its failures pass through the shared handler.
                    if (isException)
                        transaction.RollBack();
                    else
                        transaction.Commit();


                    // A merge is counted only when creation succeeded and the shared handler
                    // reports no rollback.
                    if (success && !failureHandler.HasRolledBack)
                        listService?.OperationsCountIncrement(1);

                    // Joins new floor to elements that were joined before merging

                    if (newFloor?.IsValidObject == true && allJoinedElements?.Count > 0)
                    {
                        // Rejoining runs in its own transaction, and only for a valid new floor.
                        // Elements that no longer exist or are already joined are skipped, and a
                        // join that throws is ignored.
                        using (var joinTransaction = new Transaction(document, "Join Elements"))
                        {
                            joinTransaction.Start();
                            foreach (ElementId eleId in allJoinedElements)
                            {
                                Element element = document.GetElement(eleId);

                                if (element != null &&
                                    JoinGeometryUtils.AreElementsJoined(document, newFloor, element) == false)
                                {
                                    try
                                    {
                                        JoinGeometryUtils.JoinGeometry(document, newFloor, element);
                                    }
                                    catch { }
                                }
                            }
                            joinTransaction.Commit();
                        }
                    }

                    listService?.ProgressIncrement(1);
                }

                // Assimilate folds all per-frame transactions into one MergeFloors undo entry.
                transactionGroup.Assimilate();
            }

            // The one handler has gathered failures from every frame, and they are sent as a
            // single message.
            listService?.UpdateIncomingMessage(failureHandler?.GetFailureString());
        }

        #endregion


        /// <summary>
        /// Creates the floor from the loops on the chosen type and level, then sets its height
        /// offset, trying the global parameter first. It returns null only when Floor.Create
        /// throws. If the offset step throws, the created floor is still returned and the error is
        /// logged.
        /// </summary>
        private Floor CreateFloor(
            Document document,
            List<CurveLoop> roomLoops,
            SingleHorizontalElemCreationData creationData)
        {
            Floor floor = null;

            try
            {
                floor = Floor.Create(
                document,
                roomLoops,
                creationData.HorizontalElemType.Id,
                creationData.Level.Id);

                // application of elevation offset

                Parameter param = floor.get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM);

                // The direct value is written only when the global parameter could not be assigned
                // and the parameter exists and is writable.
                if (param?.TryToAssignGlobalValue(creationData.ElevationGlobalParamId) != true
                    && param != null && !param.IsReadOnly)
                {
                    param.Set(creationData.Elevation);
                }

            }
            catch (Exception ex)
            {
                app.ExceptionHandler.AppendToExceptionMessage(
                    MessageUtils.FormatErrorLogMessagePart(
                    string.Empty,
                    "Create Floor",
                    ex.Message, ex.StackTrace));
            }

            return floor;
        }

        /// <summary>
        /// Same steps as CreateFloor, using Ceiling.Create and the ceiling height parameter. It
        /// returns null only when Ceiling.Create throws, and a created ceiling is returned even if
        /// setting the offset fails.
        /// </summary>
        private Ceiling CreateCeiling(
            Document document,
            List<CurveLoop> roomLoops,
            SingleHorizontalElemCreationData creationData)
        {
            Ceiling ceiling = null;

            try
            {
                ceiling = Ceiling.Create(
                document,
                roomLoops,
                creationData.HorizontalElemType.Id,
                creationData.Level.Id);

                // application of elevation offset
                Parameter param = ceiling.get_Parameter(BuiltInParameter.CEILING_HEIGHTABOVELEVEL_PARAM);

                if (param?.TryToAssignGlobalValue(creationData.ElevationGlobalParamId) != true 
                    && param != null && !param.IsReadOnly)
                {
                    param.Set(creationData.Elevation);
                }
            }
            catch (Exception ex)
            {
                app.ExceptionHandler.AppendToExceptionMessage(
                    MessageUtils.FormatErrorLogMessagePart(
                    string.Empty,
                    "Create Ceiling",
                    ex.Message, ex.StackTrace));
            }

            return ceiling;
        }

        /// <summary>
        /// Builds the sill outline as four curves in loop order: a segment on the first edge
        /// between the frame's sides, a line across, a segment on the second edge, and a line back.
        /// The band runs along the host wall with depth sillDepthValue, or the wall width when that
        /// is zero, and sillPoistion chooses where it sits across the wall. When the wall data has
        /// a transform, the curves are moved by it.
        /// </summary>
        private static List<Curve> GetSillCurves(
            ElementData<HostObject> hostWallData,
            double wallWidth,
            Curve wallCurve,
            FamilyInstance frame,
            double sillDepthValue,
            TLWallLocationLine sillPoistion)
        {
            HostObject hostWall = hostWallData.Element;
            var newCurves = new List<Curve>();

            Parameter wallWidthParam = hostWall.get_Parameter(BuiltInParameter.WALL_ATTR_WIDTH_PARAM);
            Parameter parameterD = frame.Symbol.get_Parameter(BuiltInParameter.FAMILY_WIDTH_PARAM);

            double wallWidthInches = wallWidthParam.AsDouble();
            double familyWidthInches = parameterD.AsDouble();

            // The frame's host parameter is turned into a 0-to-1 value so the half width can be
            // added to it and subtracted from it in the same units.
            double normalizedCurvePos = wallCurve.ComputeNormalizedParameter(frame.HostParameter);

            // halfWidth is half the frame width divided by the wall length, used as an offset
            // along the normalized wall curve. For example, a 3 ft frame in a 10 ft wall gives
            // 1.5 / 10 = 0.15.
            double halfWidth = (familyWidthInches / 2) / wallCurve.Length;
            // lcL and lcR are the points on the wall curve at the frame's two sides, found with
            // normalized evaluation.
            var lcL = wallCurve.Evaluate(normalizedCurvePos - halfWidth, true);
            var lcR = wallCurve.Evaluate(normalizedCurvePos + halfWidth, true);
            // The first exterior side face of the wall is the reference used when choosing between
            // the two test curves below.
            Face internalFace = HostObjectUtils
                .GetSideFaces(hostWall, ShellLayerType.Exterior)
                .Select(r => hostWall.GetGeometryObjectFromReference(r) as Face)
                .FirstOrDefault();

            var offsetCurves = new List<Curve>();
            double res;

            // A zero depth means the full wall width is used. Example: a wall width of 0.5 with
            // depth 0 gives res 0.5.
            if (sillDepthValue == 0)
                res = wallWidth;
            else
                res = sillDepthValue;

            Curve offsetCurve = null;
            Curve offsetCurve2 = null;

            // Centerline places the band symmetrically. For example, res 0.4 gives offsets of -0.2
            // and +0.2, and the second curve is reversed so the two run in opposite directions.
            if (sillPoistion == TLWallLocationLine.WallCenterline)
            {
                offsetCurve = wallCurve.CreateOffset(-res / 2, XYZ.BasisZ);
                offsetCurve2 = wallCurve.CreateOffset(res / 2, XYZ.BasisZ).CreateReversed();
            }
            else
            {
                // The two test curves lie half the wall width either side of the location curve.
                // One becomes the first edge, and offsetTestValue puts the second edge res away
                // from it, toward the other side. Example: width 0.5 and depth 0.3 give 0.25 - 0.2
                // = 0.05, so a first edge at -0.25 pairs with a second edge at +0.05.
                var offsetTest = wallCurve.CreateOffset(-wallWidth / 2, XYZ.BasisZ);
                var offsetTest2 = wallCurve.CreateOffset(wallWidth / 2, XYZ.BasisZ);
                var listTests = new List<Curve>() { offsetTest, offsetTest2 };
                double offsetTestValue = (wallWidth / 2) - (wallWidth - res);

                // WallMid takes the test curve farther from the exterior face point; any other
                // position takes the nearer one. Distance is measured from the wall midpoint's
                // projection on each curve to the face point, moved to the midpoint's height.
                if (sillPoistion == TLWallLocationLine.WallMid) 
                    offsetCurve = listTests.OrderByDescending(c => c.Project(
                        wallCurve.GetMidPoint()).XYZPoint.DistanceTo(
                            internalFace?.PointOnFace()?.WithNewZValue(wallCurve.GetMidPoint().Z))).FirstOrDefault();

                else
                    offsetCurve = listTests.OrderBy(c => c.Project(
                        wallCurve.GetMidPoint()).XYZPoint.DistanceTo(
                            internalFace?.PointOnFace()?.WithNewZValue(wallCurve.GetMidPoint().Z))).FirstOrDefault();

                // This is a reference comparison against an item of the list, so it tells which
                // side was chosen, and the second edge is placed with the opposite sign.
                if (offsetCurve == offsetTest)
                    offsetCurve2 = wallCurve.CreateOffset(offsetTestValue, XYZ.BasisZ).CreateReversed();

                else
                    offsetCurve2 = wallCurve.CreateOffset(-offsetTestValue, XYZ.BasisZ).CreateReversed();
            }

            offsetCurves.Add(offsetCurve);
            offsetCurves.Add(offsetCurve2);

            // The frame's side points are projected onto both edges and each pair of parameters is
            // sorted. Each clone is then bounded between the frame's sides whatever the curve's
            // direction.
            var parametersIO = new List<double>() { offsetCurves[0].Project(lcL).Parameter, offsetCurves[0].Project(lcR).Parameter };
            var parametersOI = new List<double>();
            parametersOI.Add(offsetCurves[1].Project(lcR).Parameter);
            parametersOI.Add(offsetCurves[1].Project(lcL).Parameter);
            var parametersOrderedIO = parametersIO.OrderBy(d => d).Select(d => d).ToList();
            var parametersOrderedOI = parametersOI.OrderBy(d => d).Select(d => d).ToList();

            var barCurveOneIO = offsetCurves[0].Clone();
            barCurveOneIO.MakeBound(parametersOrderedIO[0], parametersOrderedIO[1]);

            var barCurveTwoOI = offsetCurves[1].Clone();
            barCurveTwoOI.MakeBound(parametersOrderedOI[0], parametersOrderedOI[1]);

            // The connecting lines run from the first segment's end to the second segment's start,
            // and from the second segment's end back to the first segment's start, closing the
            // rectangle.
            var lowerConnectLine = Line.CreateBound(
                barCurveOneIO.GetEndPoint(1),
                barCurveTwoOI.GetEndPoint(0));

            var upperConnectLine = Line.CreateBound(
                barCurveTwoOI.GetEndPoint(1),
                barCurveOneIO.GetEndPoint(0));

            // When the wall data carries a transform, each curve is moved with it and the order is
            // kept.
            newCurves.Add(
                hostWallData.Transform != null ?
                barCurveOneIO.CreateTransformed(hostWallData.Transform) :
                barCurveOneIO
                );


            newCurves.Add(
                hostWallData.Transform != null ?
                lowerConnectLine.CreateTransformed(hostWallData.Transform) :
                lowerConnectLine
                );


            newCurves.Add(
                hostWallData.Transform != null ?
                barCurveTwoOI.CreateTransformed(hostWallData.Transform) :
                barCurveTwoOI
                );


            newCurves.Add(
                hostWallData.Transform != null ?
                upperConnectLine.CreateTransformed(hostWallData.Transform) :
                upperConnectLine
                );

            return newCurves;
        }

        /// <summary>
        /// Finds the floor under each side of the frame's host wall by casting down from points
        /// beyond the wall. If both floors share type, level and height offset, each is wrapped in
        /// a FloorSketchGroup with its outer boundary, holes, side points and joined elements. The
        /// out values stay null and zero unless that match is found. Any exception is logged and
        /// the groups collected so far are returned.
        /// </summary>
        internal List<FloorSketchGroup> GetFloorGroupsFromFrame(Document document,
            ElementData<FamilyInstance> frameData,
            out FloorType validfloorType,
            out double validHeightOffset,
            ListControlCoreService<T> listService)
        {
            validfloorType = null;
            validHeightOffset = 0;

            List<FloorSketchGroup> sketchGroups = new List<FloorSketchGroup>();
            List<Floor> floors = new List<Floor>();
            // ReferenceIntersector needs a 3D view, and the floor search below runs in this one.
            View3D view3d = app.Get3DView();

            try
            {
                FamilyInstance frame = frameData.Element;

                HostObject hostWall = frame?.Host as HostObject;
                double wallWidth = hostWall?.GetWallType()?.Width ?? 0;

                // The frame's insertion point is passed through frameData.GetPoint. A frame whose
                // location is not a LocationPoint throws here, which ends in the catch below.
                XYZ frameData_point = frameData.GetPoint(((LocationPoint)frame.Location).Point);

                var hostWallData = new ElementData<HostObject>(
                    hostWall.Id.GetValue(),
                    document,
                    frameData.LinkInstanceId?.GetValue() ?? -1);

                Curve wallCurve = hostWall is FaceWall ?
                        hostWallData.GetLocationCurve(document, getStraightLine: true) :
                        hostWallData.GetLocationCurve(document);

                Face internalFace = HostObjectUtils
                .GetSideFaces(hostWall, ShellLayerType.Interior)
                .Select(r => hostWall.GetGeometryObjectFromReference(r) as Face)
                .FirstOrDefault();

                Face externalFace = HostObjectUtils
                .GetSideFaces(hostWall, ShellLayerType.Exterior)
                .Select(r => hostWall.GetGeometryObjectFromReference(r) as Face)
                .FirstOrDefault();

                // The start point is raised a fixed height above the frame point and then moved
                // wallWidth along each side face's normal. This gives one probe point on each side
                // of the wall.
                XYZ originCheckUp = (frameData_point.WithNewZValue(frameData_point.Z + 1.6404199475065617));

                XYZ xInternalLoopFoward =
                    (originCheckUp.Add(internalFace.ComputeNormal(new UV(.5, .5)).Multiply(wallWidth)));

                XYZ xExternalLoopFoward =
                    (originCheckUp.Add(externalFace.ComputeNormal(new UV(.5, .5)).Multiply(wallWidth)));


                // The directions from the frame point to each probe point are kept for nudging the
                // side points later.
                XYZ directionINT = Line.CreateBound(frameData_point, xInternalLoopFoward).Direction;
                XYZ directionEXT = Line.CreateBound(frameData_point, xExternalLoopFoward).Direction;
                XYZ directionDOWN = XYZ.BasisZ.Negate();

                // Only Floor elements can be hit. FindReferenceTarget.All accepts any kind of
                // geometry reference.
                var referenceIntersector =
                    new ReferenceIntersector(
                    new ElementClassFilter(typeof(Floor)),
                        FindReferenceTarget.All,
                    view3d);

                // Hits are sorted by Proximity so the nearest floor below each probe point is
                // tried first.
                IList<ReferenceWithContext> refWithContextInside =
                    referenceIntersector.Find(xInternalLoopFoward, directionDOWN);

                List<ReferenceWithContext> rwcListInsideNew =
                    refWithContextInside?.OrderBy(c => c.Proximity).ToList();


                IList<ReferenceWithContext> refWithContextOutside =
                    referenceIntersector.Find(xExternalLoopFoward, directionDOWN);

                List<ReferenceWithContext> rwcListOutsideNew =
                    refWithContextOutside?.OrderBy(c => c.Proximity).ToList();

                Floor floorOne = null;
                Floor floorTwo = null;

                if (rwcListInsideNew != null)
                {
                    // The first hit that resolves to a Floor is taken. A hit that throws is logged
                    // and the next one is tried.
                    foreach (var item in rwcListInsideNew)
                    {
                        if (item == null) continue;

                        try
                        {
                            Reference refe = item.GetReference();
                            Floor floor = document.GetElement(refe) as Floor;

                            if (floor != null)
                            {
                                floorOne = floor;
                                floors.Add(floorOne);
                                break;
                            }
                        }
                        catch (Exception ex) 
                        {
                            app.ExceptionHandler.AppendToExceptionMessage(
                                MessageUtils.FormatErrorLogMessagePart(
                                    string.Empty,
                                    "Get Reference of Floor for Merge",
                                    ex.Message, ex.StackTrace));
                        }
                    }
                }


                // The same search runs from the exterior probe point, and its floor becomes the
                // second entry.
                if (rwcListOutsideNew != null)
                {
                    foreach (var item in rwcListOutsideNew)
                    {
                        if (item == null) continue;

                        try
                        {
                            Reference refe = item.GetReference();
                            Floor floor = document.GetElement(refe) as Floor;

                            if (floor != null)
                            {
                                floorTwo = floor;
                                floors.Add(floorTwo);
                                break;
                            }
                        }
                        catch (Exception ex) 
                        {
                            app.ExceptionHandler.AppendToExceptionMessage(
                                MessageUtils.FormatErrorLogMessagePart(
                                    string.Empty,
                                    "Get Reference of Floor for Merge",
                                    ex.Message, ex.StackTrace));
                        }
                    }
                }


                // Only exactly two found floors continue, and both may be the same floor when it
                // surrounds the opening. Type, level and height offset must match exactly.
                // Otherwise the empty list is returned and the out values keep their defaults.
                if (floors?.Count == 2)
                {
                    double floorOneHeightOffset = 
                        floors[0].get_Parameter(BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).AsDouble();
                    double floorTwoHeightOffset = 
                            floors[1].get_Parameter( BuiltInParameter.FLOOR_HEIGHTABOVELEVEL_PARAM).AsDouble();

                    if
                        (
                        floors[0].FloorType.Id.GetValue() != floors[1].FloorType.Id.GetValue() ||
                        floors[0].LevelId.GetValue() != floors[1].LevelId.GetValue() ||
                        floorOneHeightOffset != floorTwoHeightOffset
                        )
                        return sketchGroups;

                    validfloorType = floors[0].FloorType;
                    validHeightOffset = floorOneHeightOffset;


                    double wallWidthInches = hostWall.get_Parameter(BuiltInParameter.WALL_ATTR_WIDTH_PARAM).AsDouble();
                    double familyWidthInches = frame.Symbol.get_Parameter(BuiltInParameter.FAMILY_WIDTH_PARAM).AsDouble();

                    double normalizedCurvePos = wallCurve.ComputeNormalizedParameter(frame.HostParameter);

                    // halfWidth is a fraction of the normalized wall curve, made by dividing half
                    // the frame width by the wall length. For example, a 3 ft frame in a 10 ft
                    // wall gives 1.5 / 10 = 0.15.
                    double halfWidth = (familyWidthInches / 2) / wallCurve.Length;
                    // The frame's side points on the wall are passed through frameData.GetPoint
                    // and then nudged a fixed small distance toward each side.
                    var lcL = frameData.GetPoint(wallCurve.Evaluate(normalizedCurvePos - halfWidth, true));
                    var lcR = frameData.GetPoint(wallCurve.Evaluate(normalizedCurvePos + halfWidth, true));
                    XYZ offsetLeft = lcL.Add(directionINT.Multiply(0.03280839895013123));
                    XYZ offsetRight = lcR.Add(directionINT.Multiply(0.03280839895013123));

                    XYZ offsetLeftExt = lcL.Add(directionEXT.Multiply(0.03280839895013123));
                    XYZ offsetRightExt = lcR.Add(directionEXT.Multiply(0.03280839895013123));
                    int pointDetector = 0;

                    foreach (Floor floor in floors)
                    {
                        // pointDetector is 0 for the first floor, which gets the points moved
                        // along directionEXT. It is 1 for the second floor, which gets the points
                        // moved along directionINT.
                        XYZ pointToUse = pointDetector == 1 ? offsetLeft : offsetLeftExt;
                        XYZ ppointToUse = pointDetector == 1 ? offsetRight : offsetRightExt;

                        // The first top face gives the floor's boundary. Inner loops are the edge
                        // loops whose first start point differs from that of the outer loop.
                        Face actualFace = HostObjectUtils.GetTopFaces(floor).Select(r => floor.GetGeometryObjectFromReference(r) as Face).FirstOrDefault();
                        EdgeArray outerArray = actualFace?.GetOuterLoop();
                        XYZ outerArrayStartintPoint = outerArray.OfType<Edge>().FirstOrDefault().AsCurve().GetEndPoint(0);

                        List<EdgeArray> innerArrays = actualFace?.EdgeLoops.OfType<EdgeArray>()
                            .Where(a => !a.OfType<Edge>().FirstOrDefault().AsCurve().GetEndPoint(0).IsAlmostEqualTo(outerArrayStartintPoint))
                            .ToList();

                        List<Curve> boundaryCurves = new List<Curve>();
                        foreach (Edge face in outerArray)
                            boundaryCurves.Add(face.AsCurve());

                        // A floor whose outer loop has two curves or fewer produces no group,
                        // which makes the caller skip the frame.
                        if (boundaryCurves.Count > 2)
                        {
                            // The elements joined to the old floor are recorded so the merged
                            // floor can be rejoined to them.
                            List<ElementId> elementIds = JoinGeometryUtils.GetJoinedElements(document, floor).ToList();

                            sketchGroups.Add(new FloorSketchGroup(
                                floor,
                                boundaryCurves,
                                pointToUse,
                                ppointToUse,
                                innerArrays,
                                elementIds));
                        }
                        pointDetector++;
                    }
                }

            }
            catch (Exception ex)
            {
                app.ExceptionHandler.AppendToExceptionMessage(
                    MessageUtils.FormatErrorLogMessagePart(
                        string.Empty,
                        "Get Floor Sketch Groups for Merge",
                        ex.Message, ex.StackTrace));
            }

            return sketchGroups;
        }

    }
}
