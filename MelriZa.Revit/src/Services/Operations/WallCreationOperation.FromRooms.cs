/*
 * Creates Revit walls either around selected rooms or along finishing boundaries that
 * finishingsManager reports as checked. In the room path, each room's finish-face boundary is read
 * inside a temporary transaction that is always rolled back. That transaction may also change the
 * level offset parameter first. The loops from finishingsManager become one list of
 * SingleWallCreationData per loop. Both paths pass their groups through GetAllFinalGroups and
 * CreateAndReturnWallsbyCreationGroups inside a TransactionGroup that is assimilated into a single
 * undo step. Failure texts are then passed to listService. The room path also switches the active
 * view to show original elements and restores the captured setting before the group closes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using MelriZa.Model;
using MelriZa.Extensions;
using MelriZa.Extensions.Data;
using MelriZa.Model.Data;
using MelriZa.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Utils;
using MelriZa.Resources.Strings;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Services.Lists;
using MelriZa.Enums;
using MelriZa.Enums.Host;
using System.Collections;
using Autodesk.Revit.DB.Architecture;
using MelriZa.Resources.Constants;
using System.Collections.ObjectModel;
using Autodesk.Revit.DB.Structure;

namespace MelriZa.Services.Operations
{
    internal partial class WallCreationOperation<T> where T : BimListItem<T>, IListItem<T>, new()
    {
        /// <summary>
        /// Returns only the selected room items that received walls, with each item's Children
        /// replaced by items for its new walls. A null or empty selection returns an empty
        /// collection before any transaction starts.
        /// </summary>
        private ObservableCollection<T> P_CreateWallsFromRooms(ICollection<T> selectedRoomItems, IWallsCreationData operationData, ListControlCoreService<T> listService)
        {
            Document document = app.GetDocument();
            var result = new ObservableCollection<T>();
            // One handler is made per room's temporary transaction, and every one is reported at
            // the end, but only the first is handed to wall creation.
            var failureHandlers = new List<FailureHandler>();

            // Collects rooms whose boundaries finishingsManager flagged as not offsetable; they
            // are still processed and are listed to the user afterwards.
            List<T> notOffsetableRooms = new();

            if (selectedRoomItems == null || selectedRoomItems.Count <= 0)
                return result;

            // Progress is sized by room count; a room that is skipped for a missing element or
            // empty loops advances it by one.
            listService?.ProgressIncrementUpdate(selectedRoomItems.Count);

            var roomCreationData = operationData.GetRevitClass(app.Retriever as RevitDataRetriever);

            // Captured before any change so the same value can be written back at the end.
            PartsVisibility originalPartsVisibility = document.ActiveView.PartsVisibility;

            // Assimilate merges every committed inner transaction into one undo entry; if an
            // exception leaves this block before that, disposing the started group rolls it back.
            using (TransactionGroup finalWallCreationTransGroup = new(document, TransactionStrings.CreateWallsFromRooms))
            {
                finalWallCreationTransGroup.Start();

                using (Transaction setPartsVisible = new Transaction(document, TransactionStrings.SetWallsVIsibility))
                {
                    setPartsVisible.Start();

                    document.ActiveView.PartsVisibility = PartsVisibility.ShowOriginal;

                    setPartsVisible.Commit();
                }

                // Each inner list holds the wall requests for one curve loop of one room, so a
                // room with two loops adds two lists.
                var singleWallCreationGroups = new List<List<SingleWallCreationData>>();

                foreach (var selectedRoomElement in selectedRoomItems)
                {
                    try
                    {
                        ElementData<Room>? roomData = selectedRoomElement.GetElementData<T, Room>(document);

                        Room? selectedRoom = roomData?.Element;

                        // A room whose data or element is missing, or whose element is no longer
                        // valid, is skipped without error.
                        if (selectedRoom is null || !selectedRoom.IsValidObject)
                        {
                            listService?.ProgressIncrement(1);
                            continue;
                        }

                        List<CurveLoop> roomCurveLoops;

                        bool isNotOffsetable;

                        // Everything done in this transaction, including the offset change and
                        // regenerations, is undone by the rollback after the loops are extracted.
                        // Only the in-memory curve loops and the not-offsetable flag survive it.
                        using (Transaction tempTrans = new(document, "Extract Boundaries Data"))
                        {
                            tempTrans.Start();

                            var failureHandlingOptions = tempTrans.GetFailureHandlingOptions();

                            // The handler is built with the disjoint-join and walls-overlap
                            // failure ids and registered as this transaction's failures
                            // preprocessor.
                            var fHandler = new FailureHandler(null, [FailureIds.JoiningDisjointWarn, FailureIds.WallsOverlap]);

                            failureHandlers.Add(fHandler);

                            failureHandlingOptions.SetFailuresPreprocessor(fHandler);

                            tempTrans.SetFailureHandlingOptions(failureHandlingOptions);

                            // #-# Temporarily Change Base Offset
                            if (!selectedRoom.Document.IsLinked && roomCreationData.BaseOffset > 0)
                            {
                                // Only reached for a host-document room with a positive
                                // BaseOffset, since a linked room's level cannot be changed from
                                // the host. The subtransaction commits even if Set throws, in
                                // which case the error is only logged.
                                using (SubTransaction st = new SubTransaction(document))
                                {
                                    st.Start();

                                    try
                                    {
                                        selectedRoom.Level.get_Parameter(BuiltInParameter.ROOM_LEVEL_OFFSET_PARAM)?.Set(roomCreationData.BaseOffset);
                                    }
                                    catch (Exception e)
                                    {
                                        app.ExceptionHandler.AppendToExceptionMessage(
                                            MessageUtils.FormatErrorLogMessagePart(
                                                string.Empty,
                                                "Change Computation Height",
                                                e.Message,
                                                e.StackTrace));
                                    }

                                    st.Commit();
                                }

                                try 
                                { 
                                    // Regeneration makes the room recompute its boundary for the
                                    // new offset before the bounding box check and segment query;
                                    // a failure here is ignored.
                                    document.Regenerate(); 
                                }
                                catch { }

                                // A missing bounding box means the room no longer exists
                                if (selectedRoom.get_BoundingBox(document.ActiveView) == null)
                                {
                                    // Writes 0.0 rather than a stored earlier value. The offset is
                                    // only reset when the raised offset left the room without a
                                    // bounding box, and the rollback later discards both changes
                                    // anyway.
                                    using (SubTransaction st = new SubTransaction(document))
                                    {
                                        st.Start();

                                        try
                                        {
                                            selectedRoom.Level.get_Parameter(BuiltInParameter.ROOM_LEVEL_OFFSET_PARAM)?.Set(0.0);
                                        }
                                        catch (Exception e)
                                        {
                                            app.ExceptionHandler.AppendToExceptionMessage(
                                                MessageUtils.FormatErrorLogMessagePart(
                                                    string.Empty,
                                                    "Return Computation Height",
                                                    e.Message,
                                                    e.StackTrace));
                                        }

                                        st.Commit();
                                    }

                                    try 
                                    {  
                                        document.Regenerate(); 
                                    }
                                    catch { }
                                }    
                            }

                            // Finish location asks for boundary curves on the finish faces of
                            // bounding elements, so the walls follow the visible room edge.
                            var segmentsOption = new SpatialElementBoundaryOptions()
                            {
                                SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish
                            };

                            // All boundary loops are flattened into one list; the loop structure
                            // is rebuilt from the curve-to-element map by finishingsManager.
                            var roomBoundarySegments = selectedRoom
                                .GetBoundarySegments(segmentsOption)
                                .SelectMany(s => s)
                                .ToList();

                            Dictionary<Curve, Element> roomSegmentsDictionary;

                            // A room in a linked model has a transform, so its curves are moved
                            // into host coordinates. The segment elements are looked up in the
                            // room's own document.
                            if (roomData.Transform is not null)
                                roomSegmentsDictionary = roomBoundarySegments
                                    .ToDictionary(b =>b.GetCurve().CreateTransformed(roomData.Transform),
                                                  b => selectedRoom.Document.GetElement(b.ElementId));
                            else
                                roomSegmentsDictionary = roomBoundarySegments
                                    .ToDictionary(b => b.GetCurve(),
                                                  b => document.GetElement(b.ElementId));


                            // Called with a zero offset, centerline location and false; the out
                            // flag only marks the room for the report, and any loops returned are
                            // still used.
                            roomCurveLoops = finishingsManager.GetCurveLoopsByBoundaries(
                                roomSegmentsDictionary,
                                0.0,
                                TLWallLocationLine.WallCenterline,
                                false,
                                out isNotOffsetable);

                            if (isNotOffsetable)
                                notOffsetableRooms.Add(selectedRoomElement);

                            // Rolling back rather than committing keeps the model unchanged by the
                            // extraction step.
                            tempTrans.RollBack();
                        }

                        // A null or empty loop list skips the room, so it gets no creation group.
                        if (!(roomCurveLoops?.Count > 0))
                        {
                            listService?.ProgressIncrement(1);
                            continue;
                        }

                        foreach (var curveLoop in roomCurveLoops)
                        {
                            var wallCreationList = new List<SingleWallCreationData>();

                            foreach (var curve in curveLoop)
                            {
                                // Each curve becomes one wall request carrying the room's level,
                                // its element data and its IdValue, with null passed for the angle
                                // argument.
                                SingleWallCreationData wallCreationData =
                                    roomCreationData.CreateSingleCreationData(
                                                        curve,
                                                        roomCreationData.WallType,
                                                        selectedRoom.Level,
                                                        roomData,
                                                        null,
                                                        selectedRoomElement.IdValue);

                                wallCreationList.Add(wallCreationData);
                            }

                            singleWallCreationGroups.Add(wallCreationList);
                        }

                    }
                    catch (Exception e)
                    {
                        // An exception for one room is logged and the loop moves to the next room,
                        // keeping groups already built for earlier rooms.
                        app.ExceptionHandler.AppendToExceptionMessage(
                            MessageUtils.FormatErrorLogMessagePart(
                                string.Empty,
                                "Getting Room Curve Loops",
                                e.Message,
                                e.StackTrace));

                        continue;
                    }
                }

                if (notOffsetableRooms?.Count > 0)
                {
                    // For rooms A with IdValue 1 and B with IdValue 2, the message becomes the
                    // header line, then "A (id: 1);" and "B (id: 2);" on their own lines. The
                    // final Remove drops only the trailing newline.
                    string notOffsetableRoomsList = $"{MessageStrings.ImpossibleOffset}\n";

                    foreach (var notOffsetableRoom in notOffsetableRooms)
                        notOffsetableRoomsList += $"{notOffsetableRoom.Name} (id: {notOffsetableRoom.IdValue});\n";

                    notOffsetableRoomsList = notOffsetableRoomsList.Remove(notOffsetableRoomsList.Length - 1);

                    listService?.UpdateIncomingMessage(notOffsetableRoomsList);
                }

                // Passing true keeps each room's loops in separate groups, which is the same flag
                // the boundary path passes for interior and strict-inside sides.
                var allFinalGroups = GetAllFinalGroups(singleWallCreationGroups, true, roomCreationData.IsCreateContinuousWalls);

                // The progress total is reset to the number of final groups for the creation
                // phase.
                listService?.ProgressIncrementUpdate(allFinalGroups.Count);

                // The groups are passed by ref, so the call may replace the list.
                var groupedTuples = CreateAndReturnWallsbyCreationGroups(
                                        failureHandlers.FirstOrDefault(),
                                        ref allFinalGroups,
                                        roomCreationData,
                                        listService);

                if(groupedTuples?.Count > 0) 
                {
                    // Created walls are grouped by the id value returned with each wall so they
                    // can be matched to selected room items.
                    var groupedHostIdsDictionary = groupedTuples.GroupBy(t => t.idValue).ToList();

                    foreach (var group in groupedHostIdsDictionary)
                    {
                        // Looks up the selected room item whose IdValue equals the group key.
                        var op = selectedRoomItems.FirstOrDefault(i => i.IdValue == group.Key);
                        // Clearing first means a repeated run replaces, rather than adds to, the
                        // item's wall children.
                        op.Children.Clear();

                        foreach (var wallTuple in group)
                        {
                            op.Children.Add(
                                wallTuple.wall.CreateItem<T>(-1L));
                        }

                        result.Add(op);
                    }
                }

                // Restore the original parts visibility
                using (Transaction setPartsVisible = new Transaction(document, TransactionStrings.SetWallsVIsibility))
                {
                    setPartsVisible.Start();

                    // Restored inside the transaction group, so the visibility switch and its undo
                    // fall into the same undo step as the walls.
                    document.ActiveView.PartsVisibility = originalPartsVisibility;

                    setPartsVisible.Commit();
                }

                // Until this point every change is held in the group; after it, all of them appear
                // as one undo entry.
                finalWallCreationTransGroup.Assimilate();
            }

            // Messages are sent only after the group is closed; a null handler yields a null
            // message through the null-conditional call.
            foreach (var failureHandler in failureHandlers)
                listService?.UpdateIncomingMessage(failureHandler?.GetFailureString());
            

            return result;
        }    

        /// <summary>
        /// Builds walls along finishing boundaries grouped by room, with no return value; the
        /// outcome is reported through listService as failure text and a wall count.
        /// </summary>
        private void P_CreateWallsFromRoomBoundaries(IWallFinishesCreationData operationData, ListControlCoreService<T> listService)
        {
            // One handler serves the whole run and is the only one passed to wall creation.
            FailureHandler failureHandler = new(null, [FailureIds.JoiningDisjointWarn, FailureIds.WallsOverlap]);

            // A set of walls, so the count reported at the end counts each created wall once even
            // if returned more than once.
            var hostTuples = new HashSet<Wall>();

            Document document = app.GetDocument();

            var wallCreationData = operationData.GetRevitClass(app.Retriever as RevitDataRetriever);

            var dividingElsIds = new HashSet<long>();
            // Dividing finishings are collected only for the Center side, because that is the only
            // side for which they are skipped.
            if (wallCreationData.TargetSide == TargetSide.Center)
            {
                var dividingElements = finishingsManager.GetDividingFinishingIds();
                if(dividingElements?.Count > 0 )
                    dividingElsIds.AddRange(dividingElements);
            }

            using (TransactionGroup finalWallCreationTransGroup = new TransactionGroup(document, TransactionStrings.InsertWalls))
            {
                finalWallCreationTransGroup.Start();

                var checkedFinishingsGroups = finishingsManager.GetCheckedFinishingsByRoomId();

                var singleWallCreationGroups = new List<List<SingleWallCreationData>>();

                foreach (var finishingGroup in checkedFinishingsGroups)
                {
                    var singleCreationGroup = new List<SingleWallCreationData>();

                    foreach (var finishing in finishingGroup)
                    {
                        try
                        {
                            // A finishing with no boundary element cannot produce a wall and is
                            // skipped.
                            if (finishing.BoundaryData.Element is null)
                                continue;

                            if (
                                wallCreationData.TargetSide == TargetSide.Center &&
                                dividingElsIds.Contains(finishing.BoundaryIdValue)
                                )
                                continue;

                            // The slant angle is negated for the Center side; a finishing slant of
                            // 5 becomes -5 there and stays 5 for other sides.
                            var addableAngle = wallCreationData.TargetSide == TargetSide.Center ?
                                                    -finishing.SlantAngle :
                                                    finishing.SlantAngle;

                            var level = finishing.Room.Level;

                            // Strict-inside finishings that came from room items get creation data
                            // derived from the finishing itself; every other case reuses the
                            // shared data.
                            var wallFinishesCreationData = ((finishing.IsFromRoomItem) && wallCreationData.TargetSide == TargetSide.StrictInside) ?
                                                                    wallCreationData.GetWallFinishDataWithFinishingData(finishing) :
                                                                    wallCreationData;

                            List<Curve> curvesToProcess = new List<Curve>();

                            // The side is read from the possibly derived data. Center builds along
                            // the finishing's external curves, and any other side uses its room
                            // curves.
                            if (wallFinishesCreationData.TargetSide == TargetSide.Center)
                                curvesToProcess = finishing.ExternalCurves;
                            else
                                curvesToProcess = finishing.RoomCurves;

                            foreach (var boundaryCurve in curvesToProcess)
                            {
                                // A fresh list per curve, seeded with the boundary element's id,
                                // so requests never share one list.
                                List<long> elementsDividedIds = new() 
                                { 
                                    finishing.BoundaryIdValue 
                                };

                                // The room's IdValue is passed with each request so the resulting
                                // walls stay associated with their room.
                                SingleWallCreationData singleWallCreationData = wallFinishesCreationData.CreateSingleCreationData(
                                                                        boundaryCurve,
                                                                        wallFinishesCreationData.WallType,
                                                                        level,
                                                                        finishing.BoundaryData,
                                                                        addableAngle,
                                                                        finishing.RoomIdValue,
                                                                        elementsDividedIds);

                                singleCreationGroup.Add(singleWallCreationData);
                            }

                        }
                        catch (Exception e)
                        {
                            // A failing finishing is logged and skipped, and the rest of its
                            // room's group is still built.
                            app.ExceptionHandler.AppendToExceptionMessage(
                                MessageUtils.FormatErrorLogMessagePart(
                                    string.Empty,
                                    "Setting and Add WallCreation Group",
                                    e.Message,
                                    e.StackTrace));

                            continue;
                        }

                    }

                    // The room's group is added even when every finishing was skipped, so it may
                    // be empty.
                    singleWallCreationGroups.Add(singleCreationGroup);

                }

                // Finishes inside the rooms (interior and strict-inside) stay in one group per room,
                // as in the room-based path, so no wall is joined to another room's walls.
                var allFinalGroups = GetAllFinalGroups(
                                        singleWallCreationGroups,
                                        wallCreationData.TargetSide is TargetSide.StrictInside or TargetSide.Interior,
                                        wallCreationData.IsCreateContinuousWalls);

                // Actually create Walls
                hostTuples = CreateAndReturnWallsbyCreationGroups(
                                        failureHandler,
                                        ref allFinalGroups,
                                        wallCreationData,
                                        listService)
                                     .Select(t => t.wall)
                                     .ToHashSet();

                // Merges all creation transactions into one undo entry before failures and the
                // count are reported.
                finalWallCreationTransGroup.Assimilate();
            }

            // Handle Failures
            listService?.UpdateIncomingMessage(failureHandler?.GetFailureString());

            // Close When Finished
            listService?.SetOperationsCount(hostTuples?.Count ?? 0);
        }
    }
}
