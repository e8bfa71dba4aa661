/*
 * Builds a room-based model in the active Revit document in stages: core walls from room lines,
 * finishes on those walls, inner finishing walls, floors, ceilings, doors, windows, geometry joins
 * and parts. Each public stage forwards to a private one that opens its own TransactionGroup, logs
 * any exception to the app's exception handler and then assimilates the group. Stages share their
 * results through fields. The wall stage fills the room and wall sets that later stages check and
 * return on when empty, and the finishing-wall stage fills the inner-wall sets used by floors,
 * ceilings and joins. Walls must therefore be built first, and doors must come before windows,
 * because windows start from the walls picked for doors. Ceilings must come before joins and
 * parts, which work on the created ceilings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.Revit.DB;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Model;
using MelriZa.Model.Data.Operation;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Tree.Items;
using MelriZa.Resources.Strings;
using MelriZa.Services.Lists;
using MelriZa.Utils;

namespace MelriZa.Services.Operations
{
    /// <summary>
    /// Keeps the state of one build run between calls, so one instance should drive all stages of a
    /// run in order.
    /// </summary>
    public class BuildModelOperation : IBuildModelOperation<RoomItem>
    {
        /// <summary>
        /// Supplies the active document, a 3D view, the operation initializer and the exception
        /// handler used by every stage.
        /// </summary>
        private readonly IRevitApp app;

        private WallsOperation<RoomItem> wallsOperation;
        private HorizontalElemsOperation<RoomItem> horizontalElemsOperation;
        private FramesOperation<RoomItem> framesOperation;
        private InteractionChecker<RoomItem> interactionChecker;
        private SolidsOperation<RoomItem> solidsOperation;
        private PartsOperation<RoomItem> partsOperation;

        /// <summary>
        /// Rooms that received core walls in the wall stage, with those walls as children; every
        /// stage but floors, ceilings and doors returns early when this is null or empty.
        /// </summary>
        private ICollection<RoomItem> roomItemsWithWalls;
        /// <summary>
        /// Clones of the rooms whose children are the finishing walls set by the finishing-wall
        /// stage; floors and ceilings use this set when useCoreWalls is false.
        /// </summary>
        private ICollection<RoomItem> roomItemsWithCreatedInnerWalls;
        /// <summary>
        /// Core walls of all rooms with each wall id listed once, even when a wall bounds two
        /// rooms.
        /// </summary>
        private List<RoomItem> coreWallItems;
        /// <summary>
        /// Flattened children of roomItemsWithCreatedInnerWalls, added to the join set after the
        /// core walls.
        /// </summary>
        private List<RoomItem> innerWallItems;
        private ObservableCollection<RoomItem> createdFloorItems;
        private ObservableCollection<RoomItem>  createdCeilingItems;
        /// <summary>
        /// Walls picked by the door stage; the window stage starts a ray from the one that belongs
        /// to each room, so without a door stage no room gets a window.
        /// </summary>
        private List<RoomItem> wallItemsForDoorInsertion;
        /// <summary>
        /// Snapshot of the finishings manager taken right after the walls are built; the window
        /// stage reads its room curves.
        /// </summary>
        private ICollection<BoundaryFinishing> coreWallFinishings;

        /// <summary>
        /// Requests each sub-operation by its interface and casts it with as to the concrete class,
        /// so a field stays null when the initializer returns a different implementation.
        /// </summary>
        public BuildModelOperation(IRevitApp app)
        {
            this.app = app;

            wallsOperation = app.OperationInitializer.InitializeHostOperation<IWallsOperation<RoomItem>, RoomItem>() as WallsOperation<RoomItem>;
            horizontalElemsOperation = app.OperationInitializer.InitializeHostOperation<IHorizontalElemsOperation<RoomItem>, RoomItem>() as HorizontalElemsOperation<RoomItem>;
            framesOperation = app.OperationInitializer.InitializeHostOperation<IFramesOperation<RoomItem>, RoomItem>() as FramesOperation<RoomItem>;
            interactionChecker = app.OperationInitializer.InitializeHostOperation<IInteractionChecker<RoomItem>, RoomItem>() as InteractionChecker<RoomItem>;
            solidsOperation = app.OperationInitializer.InitializeHostOperation<ISolidsOperation<RoomItem>, RoomItem>() as SolidsOperation<RoomItem>;
            partsOperation = app.OperationInitializer.InitializeHostOperation<IPartsOperation<RoomItem>, RoomItem>() as PartsOperation<RoomItem>;
        }

        public void BuildWalls(ICollection<RoomItem> selectedRoomItems, XpressData operationData, ListControlCoreService<RoomItem> listService)
        {
            P_BuildWalls(selectedRoomItems, operationData, listService);
        }

        public void BuildFinishToWalls(XpressData operationData, ListControlCoreService<RoomItem> listService)
        {
            P_BuildFinishToWalls(operationData, listService);
        }

        public void BuildFinishingWalls(XpressData operationData, ListControlCoreService<RoomItem> listService)
        {
            P_BuildFinishingWalls(operationData, listService);
        }

        /// <summary>
        /// useCoreWalls selects the room set for the floor stage: the rooms with core walls, or the
        /// cloned rooms built by the finishing-wall stage.
        /// </summary>
        public void BuildFloors(bool useCoreWalls, XpressData operationData, ListControlCoreService<RoomItem> listService)
        {
            P_BuildFloors(useCoreWalls, operationData, listService);
        }

        public void BuildCeilings(bool useCoreWalls, XpressData operationData, ListControlCoreService<RoomItem> listService)
        {
            P_BuildCeilings(useCoreWalls, operationData, listService);
        }

        public void BuildDoors(XpressData operationData, ListControlCoreService<RoomItem> listService)
        {
            P_BuildDoors(operationData, listService);
        }

        public void BuildWindows(XpressData operationData, ListControlCoreService<RoomItem> listService)
        {
            P_BuildWindows(operationData, listService);
        }

        public void JoinGeometries(XpressData operationData, ListControlCoreService<RoomItem> listService)
        {
            P_JoinGeometries(operationData, listService);
        }

        public void BuildParts(XpressData operationData, ListControlCoreService<RoomItem> listService)
        {
            P_BuildParts(operationData, listService);
        }

        #region Private methods

        private void P_BuildWalls(ICollection<RoomItem> selectedRoomItems, XpressData operationData, ListControlCoreService<RoomItem> listService)
        {
            var activeDocument = app.GetDocument();

            // An empty selection returns before any group starts, so the previous run's fields are
            // left as they were.
            if (selectedRoomItems == null || selectedRoomItems.Count <= 0) return;

            using (var tg = new TransactionGroup(activeDocument, TransactionStrings.BuildWalls))
            {
                tg.Start();

                try
                {
                    // Clears the previous run's results so that later stages cannot act on stale
                    // rooms or walls; a field that was never assigned is null and is skipped by
                    // the null-conditional call.
                    roomItemsWithWalls?.Clear();
                    roomItemsWithCreatedInnerWalls?.Clear();
                    coreWallItems?.Clear();
                    innerWallItems?.Clear();
                    createdFloorItems?.Clear();
                    createdCeilingItems?.Clear();

                    wallItemsForDoorInsertion?.Clear();

                    // The separators' children are matched to room boundaries before walls are
                    // created from room lines, so each created wall can be tied to its boundary.
                    var separators = wallsOperation.RetrieveRoomSeparators(selectedRoomItems, listService);

                    wallsOperation.MatchRoomLinesAndBoundaries(separators.SelectMany(i => i.Children).ToList());

                    roomItemsWithWalls = wallsOperation.CreateWallsFromRoomLines(selectedRoomItems, operationData.GetWallsCreationData(), true, listService);

                    // Returns from inside the using block when no room got walls, so Assimilate is
                    // not reached for this group.
                    if (roomItemsWithWalls == null || roomItemsWithWalls.Count <= 0) return;

                    // Wall functions are set per room, and the returned set replaces the one from
                    // creation; the adjustment data is requested with null.
                    roomItemsWithWalls = wallsOperation.SetWallFunctionsForRooms(roomItemsWithWalls, operationData.GetWallTypeAdjustmentData(null), listService);

                    // Sets the progress count to the number of rooms with walls; the catch block
                    // sets it back to 0.
                    listService?.SetOperationsCount(roomItemsWithWalls.Count);

                    // ToList copies the finishings into a new list as they stand now, so later
                    // stages see the state right after wall creation.
                    coreWallFinishings = wallsOperation.FinishingsManager.GetFinishings().Select(f => f).ToList();

                    coreWallItems = new List<RoomItem>();

                    foreach (var roomItem in roomItemsWithWalls)
                    {
                        // Pushes each room's operation property values to its walls before they
                        // are collected.
                        roomItem.TransferOperationPropertyValuesToChildren();

                        // A wall dividing two rooms is a child of both, and is collected once: the joins
                        // and parts take each wall once.
                        coreWallItems.AddRange(roomItem.Children.Where(c => !coreWallItems.Any(w => w.IdValue == c.IdValue)));
                    }
                }
                catch (Exception ex)
                {
                    listService?.SetOperationsCount(0);

                    // The stage name is passed with the message and stack trace. Assimilate still
                    // runs afterwards, so transactions committed before the failure are kept as
                    // one undo step.
                    app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Build Walls", ex.Message, ex.StackTrace));
                }

                tg.Assimilate();
            }
        }

        private void P_BuildFinishToWalls(XpressData operationData, ListControlCoreService<RoomItem> listService)
        {
            var activeDocument = app.GetDocument();

            // The negated null-conditional test is true both when the field is null and when it is
            // empty.
            if (!(roomItemsWithWalls?.Count > 0)) return;

            using (var tg = new TransactionGroup(activeDocument, TransactionStrings.BuildFinishes))
            {
                tg.Start();

                try
                {
                    // Each side must be matched before its finishings are applied. The Interior
                    // match replaces the Exterior one, so the order of each pair matters. The
                    // exterior faces take the external layer in Filled mode: a wall between two
                    // rooms is left to the interior pass, which gives each side its room's finish.
                    wallsOperation.MatchRoomWallsAndFinishings(roomItemsWithWalls, operationData.GetWallTargetSideOperationData(TargetSide.Exterior), out _);

                    wallsOperation.ApplyFinishings(roomItemsWithWalls, operationData.GetWallFinishesCreationData(TargetSide.Filled), listService);

                    wallsOperation.MatchRoomWallsAndFinishings(roomItemsWithWalls, operationData.GetWallTargetSideOperationData(TargetSide.Interior), out _);

                    wallsOperation.ApplyFinishings(roomItemsWithWalls, operationData.GetWallFinishesCreationData(TargetSide.Interior), listService);
                }
                catch (Exception ex)
                {
                    app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Build Finish to Walls", ex.Message, ex.StackTrace));
                }

                tg.Assimilate();
            }
        }

        private void P_BuildFinishingWalls(XpressData operationData, ListControlCoreService<RoomItem> listService)
        {
            var activeDocument = app.GetDocument();

            if (!(roomItemsWithWalls?.Count > 0)) return;

            using (var tg = new TransactionGroup(activeDocument, TransactionStrings.BuildFinishes))
            {
                tg.Start();

                try
                {
                    // The same interior-side data is used both to match walls with finishings and,
                    // below, to set boundary finishings on the cloned rooms.
                    var wallTargetSideOperationData = operationData.GetWallTargetSideOperationData(TargetSide.Interior);

                    wallsOperation.MatchRoomWallsAndFinishings(roomItemsWithWalls, wallTargetSideOperationData, out _);

                    // Creates the finishing walls along the room boundaries that were just matched
                    // on the interior side.
                    wallsOperation.CreateWallsFromRoomBoundaries(operationData.GetWallFinishesCreationData(TargetSide.Interior), listService);

                    // The list service's operation count is the only sign checked here that walls
                    // were created; with a null list service, null > 0 is false and the inner-wall
                    // sets are not rebuilt.
                    if (listService?.GetOperationsCount() > 0)
                    {
                        var clonedRooms = new ObservableCollection<RoomItem>();

                        foreach (var roomItem in roomItemsWithWalls)
                        {
                            // Each room is deep-cloned and its core-wall children are cleared, so
                            // the clone carries the room's data alone; the rooms returned by
                            // SetBoundaryFinishingsForRooms supply the inner-wall children read
                            // below.
                            var clone = roomItem.Clone(true);

                            clone.Children.Clear();

                            clonedRooms.Add(clone);
                        }

                        roomItemsWithCreatedInnerWalls = wallsOperation.SetBoundaryFinishingsForRooms(clonedRooms, wallTargetSideOperationData, listService, false);

                        innerWallItems = roomItemsWithCreatedInnerWalls.SelectMany(r => r.Children).ToList();
                    }
                }
                catch (Exception ex)
                {
                    app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Build Finishing Walls", ex.Message, ex.StackTrace));
                }

                tg.Assimilate();
            }
        }

        private void P_BuildFloors(bool useCoreWalls, XpressData operationData, ListControlCoreService<RoomItem> listService)
        {
            var activeDocument = app.GetDocument();

            var roomItems = useCoreWalls ? roomItemsWithWalls : roomItemsWithCreatedInnerWalls;

            // A null or empty set returns early, for example when useCoreWalls is false and the
            // finishing-wall stage created nothing in this run.
            if (roomItems == null || roomItems.Count <= 0) return;

            using (var tg = new TransactionGroup(activeDocument, TransactionStrings.BuildFloors))
            {
                tg.Start();

                try
                {
                    // The creation data is requested with false here and with true in the ceiling
                    // stage; the result replaces createdFloorItems.
                    createdFloorItems = horizontalElemsOperation.CreateHorizontalElementsForRooms(roomItems, operationData.GetHorizontalElemsCreationData(false), listService);
                }
                catch (Exception ex)
                {
                    app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Build Floors", ex.Message, ex.StackTrace));
                }

                tg.Assimilate();
            }
        }

        private void P_BuildCeilings(bool useCoreWalls, XpressData operationData, ListControlCoreService<RoomItem> listService)
        {
            var activeDocument = app.GetDocument();

            var roomItems = useCoreWalls ? roomItemsWithWalls : roomItemsWithCreatedInnerWalls;

            if (roomItems == null || roomItems.Count <= 0) return;

            using (var tg = new TransactionGroup(activeDocument, TransactionStrings.BuildCeilings))
            {
                tg.Start();

                try
                {
                    // The result replaces createdCeilingItems, which the join and parts stages
                    // read later.
                    createdCeilingItems = horizontalElemsOperation.CreateHorizontalElementsForRooms(roomItems, operationData.GetHorizontalElemsCreationData(true), listService);
                }
                catch (Exception ex)
                {
                    app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Build Ceilings", ex.Message, ex.StackTrace));
                }

                tg.Assimilate();
            }
        }

        private void P_BuildDoors(XpressData operationData, ListControlCoreService<RoomItem> listService)
        {
            var activeDocument = app.GetDocument();

            // Doors need the core-wall list from the wall stage; without it nothing is opened.
            if (!(coreWallItems?.Count > 0)) return;

            using (var tg = new TransactionGroup(activeDocument, TransactionStrings.BuildDoors))
            {
                tg.Start();

                try
                {
                    // Narrows the core walls to the dividing walls known to the finishings
                    // manager; door placement only looks at these.
                    var dividingWallItems = wallsOperation.FinishingsManager.GetDividingWallItems(coreWallItems);

                    // The picked walls are kept in a field because the window stage starts from
                    // them.
                    wallItemsForDoorInsertion = GetValidWallsForDoorInsertion(roomItemsWithWalls, dividingWallItems);

                    framesOperation.CreateFramesByFiltering(wallItemsForDoorInsertion, operationData.GetFramesCreationData(FrameMode.Doors), listService);
                }
                catch (Exception ex)
                {
                    app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Build Doors", ex.Message, ex.StackTrace));
                }

                tg.Assimilate();
            }
        }

        private void P_BuildWindows(XpressData operationData, ListControlCoreService<RoomItem> listService)
        {
            var activeDocument = app.GetDocument();

            if (!(roomItemsWithWalls?.Count > 0)) return;

            using (var tg = new TransactionGroup(activeDocument, TransactionStrings.BuildWindows))
            {
                tg.Start();

                try
                {
                    // Windows are looked for on the wall across each room from its door wall, so
                    // the door picks from the same run drive the result.
                    var finalWallItemsForWindowInsertion = GetValidWallsForWindowInsertion(activeDocument, roomItemsWithWalls, wallItemsForDoorInsertion);

                    framesOperation.CreateFramesByFiltering(finalWallItemsForWindowInsertion, operationData.GetFramesCreationData(FrameMode.Windows), listService);
                }
                catch (Exception ex)
                {
                    app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Build Windows", ex.Message, ex.StackTrace));
                }

                tg.Assimilate();
            }
        }

        private void P_JoinGeometries(XpressData operationData, ListControlCoreService<RoomItem> listService)
        {
            var activeDocument = app.GetDocument();

            if (!(roomItemsWithWalls?.Count > 0)) return;

            // Joining is opt-in through the operation data; when it is off, no group is opened.
            if (operationData.IsJoinGeometryAllowed)
            {
                using (var tg = new TransactionGroup(activeDocument, TransactionStrings.SolidsOperation))
                {
                    tg.Start();

                    try
                    {
                        // Core walls go in first, so an inner wall item with the same id is
                        // dropped in favor of the core-wall item.
                        var itemsForJoin = new List<RoomItem>();

                        if (coreWallItems?.Count > 0)
                        {
                            itemsForJoin.AddRange(coreWallItems);
                        }

                        if (innerWallItems?.Count > 0)
                        {
                            // The rooms' boundaries can still hold core walls, and a wall between two
                            // rooms once per room; the join keys its items by id, so each is taken once.
                            itemsForJoin.AddRange(innerWallItems.Where(i => !itemsForJoin.Any(w => w.IdValue == i.IdValue)));
                        }

                        // One check data object is reused. It first runs against the floor
                        // category as a new check, and is then switched to the ceiling category
                        // with IsNewCheck cleared before the second check on the same items.
                        var interactionCheckData = operationData.GetInteractionCheckData(SolidsInteraction.IntersectionOrCutting, Category.GetCategory(activeDocument, BuiltInCategory.OST_Floors).Name);

                        interactionChecker.GetIntersectingOrCanCutItems(itemsForJoin, interactionCheckData);

                        interactionCheckData.InteractionCategoryName = Category.GetCategory(activeDocument, BuiltInCategory.OST_Ceilings).Name;
                        interactionCheckData.IsNewCheck = false;

                        interactionChecker.GetIntersectingOrCanCutItems(itemsForJoin, interactionCheckData);

                        // The same join data is used for the wall set here and for the ceiling set
                        // below.
                        var solidsOperationData = operationData.GetSolidsOperationData(SolidsInteraction.IntersectionOrCutting, SolidsOperation.Join);

                        solidsOperation.PerformOperation(itemsForJoin, solidsOperationData, listService);

                        // Resets the check to floors with a fresh start, then finds the created
                        // ceilings that intersect or can cut floors. These are joined as a
                        // separate set.
                        interactionCheckData.InteractionCategoryName = Category.GetCategory(activeDocument, BuiltInCategory.OST_Floors).Name;
                        interactionCheckData.IsNewCheck = true;

                        var itemsForJoinCeiling = interactionChecker.GetIntersectingOrCanCutItems(createdCeilingItems, interactionCheckData);

                        solidsOperation.PerformOperation(itemsForJoinCeiling, solidsOperationData, listService);
                    }
                    catch (Exception ex)
                    {
                        app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Join Built Geometries", ex.Message, ex.StackTrace));
                    }

                    tg.Assimilate();
                }
            }
        }

        public void P_BuildParts(XpressData operationData, ListControlCoreService<RoomItem> listService)
        {
            var activeDocument = app.GetDocument();

            if (!(roomItemsWithWalls?.Count > 0)) return;

            // Parts are built only when walls are finished as composites and part creation is
            // enabled; otherwise no group is opened.
            if (operationData.WallFinishMode == WallFinishMode.Composites && operationData.ShouldCreateParts)
            {
                using (var tg = new TransactionGroup(activeDocument, TransactionStrings.BuildParts))
                {
                    tg.Start();

                    try
                    {
                        // Builds parts from the core walls, each wall id once.
                        wallsOperation.CreateWallParts(coreWallItems, listService);

                        if (createdCeilingItems?.Count > 0)
                        {
                            // The parts edition data covers all materials, so the ceilings are
                            // divided whatever their material.
                            var partsEditionData = operationData.GetPartsEditionData(GeneralStrings.Material_AllMaterials);

                            // Ceilings get division groups from their dividing elements first.
                            // They are then divided, excluded parts are removed, and the remaining
                            // parts of each clipped ceiling are merged.
                            var selectedCeilingItems = partsOperation.SetDivisionGroupsForDividingElements(false, createdCeilingItems, partsEditionData, listService);

                            var clippedItems = partsOperation.DivideAndExcludePartsByDividingElements(selectedCeilingItems, partsEditionData, out _, listService);

                            if (clippedItems?.Count > 0)
                            {
                                foreach (var item in clippedItems)
                                {
                                    partsOperation.MergePartsByFiltering(item.Children, listService);
                                }
                            }
                        }

                        // Scans every Part in the document, not only the ones built in this run,
                        // and keeps those whose material name text equals ExternalMaterialName. A
                        // part without the parameter yields null and is compared as null. Each
                        // kept part is wrapped as a RoomItem for merging.
                        var itemsForMerging = activeDocument.GetElementsOfClass<Part>().Where(p => p.get_Parameter(BuiltInParameter.MATERIAL_NAME)?.AsValueString() == operationData.ExternalMaterialName).Select(p => p.CreateItem<RoomItem>()).ToList();

                        if (itemsForMerging?.Count > 0)
                        {
                            partsOperation.MergePartsByFiltering(itemsForMerging, listService);
                        }
                    }
                    catch (Exception ex)
                    {
                        app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Build Parts", ex.Message, ex.StackTrace));
                    }

                    tg.Assimilate();
                }
            }
        }

        /// <summary>
        /// Picks the walls that get doors from the dividing walls. Rooms with door type Any list
        /// every one of their dividing walls as candidates, and every other room takes one wall,
        /// preferring a listed one. A room that already shares a picked wall is skipped.
        /// </summary>
        private List<RoomItem> GetValidWallsForDoorInsertion(ICollection<RoomItem> roomItems, ICollection<RoomItem> dividingWalls)
        {
            var validWalls = new List<RoomItem>();

            var allDivisions = new List<RoomDivision>();

            // Null or empty rooms give an empty list before the dividing walls are read.
            if (roomItems == null  || roomItems.Count <= 0) return validWalls;

            foreach (var dividingWall in dividingWalls)
            {
                // Finds the rooms that hold this dividing wall, ordered by id so that RoomDivision
                // always receives them in the same order.
                var containingRooms = roomItems.Where(r => r.Children.Any(w => w.IdValue == dividingWall.IdValue)).OrderBy(r => r.IdValue).ToList();

                var roomDivision = new RoomDivision(dividingWall, containingRooms);

                allDivisions.Add(roomDivision);
            }

            // Keeps one division per IdComposition: after sorting by length descending, the first
            // of each group is the longest. For example, divisions 3 and 5 long with the same
            // composition keep the 5 one. The survivors are then ordered by TotalDividedArea,
            // largest first.
            var globalDivisions = allDivisions.OrderByDescending(d => d.Length).GroupBy(d => d.IdComposition).Select(g => g.FirstOrDefault()).OrderByDescending(d => d.TotalDividedArea).ToList();

            // Rooms with door type Any come first, so their candidate ids are listed before the
            // other rooms choose. Ties are broken by the number of dividing walls among a room's
            // children, then by larger internal area.
            var orderedItems = roomItems.OrderByDescending(r => r.DoorTypeName == GeneralStrings.Type_Any).ThenByDescending(r => r.Children.Count(w => dividingWalls.Any(d => d.IdValue == w.IdValue))).ThenByDescending(r => r.InternalAreaValue).ToList();

            var validWallsIds = new List<long>();

            foreach (var orderedItem in orderedItems)
            {
                // Skips a room if any of its walls is already picked. For example, if room A got
                // wall W and W also bounds room B, then B gets no second door.
                if (orderedItem.Children.Count(w => validWalls.Any(h => h.IdValue == w.IdValue)) > 0) continue;

                // Maps each global division to this room's own child with the same wall id, drops
                // divisions that are not on this room, and orders the rest by divided area, then
                // length.
                var divisionsForThisItem = globalDivisions.ToDictionary(d => d, d => orderedItem.Children.FirstOrDefault(w => w.IdValue == d.Wall.IdValue)).Where(g => g.Value != null).OrderByDescending(d => d.Key.TotalDividedArea).ThenByDescending(d => d.Key.Length).ToDictionary(g => g.Key, g => g.Value);

                if (divisionsForThisItem == null || divisionsForThisItem.Count <= 0) continue;

                // Rooms marked with the invalid entry constant get no door. The check comes after
                // the room's divisions are found, so it only affects rooms that have some.
                if (orderedItem.DoorTypeName == Resources.Constants.General.InvalidEntry) continue;

                if (orderedItem.DoorTypeName == GeneralStrings.Type_Any)
                {
                    // Type Any rooms add all their division walls to the candidate id list, not to
                    // the result, so they only steer the choice of later rooms.
                    validWallsIds.AddRange(divisionsForThisItem.Select(g => g.Value.IdValue));
                }
                else
                {
                    var hasBestWall = false;

                    // Takes the first wall, in area then length order, that a Type Any room
                    // listed. For example, if Any room A listed W1 and W2 and room B has W2 and
                    // W3, then B picks W2. With no listed wall, B takes its first division's wall.
                    foreach (var wall in divisionsForThisItem.Values)
                    {
                        if (!validWallsIds.Contains(wall.IdValue)) continue;

                        validWalls.Add(wall);

                        hasBestWall = true;

                        break;
                    }

                    if (!hasBestWall)
                    {
                        validWalls.Add(divisionsForThisItem.Values.FirstOrDefault());
                    }
                }
            }

            return validWalls;
        }

        /// <summary>
        /// For each room, finds an exterior wall of the same room across from its door wall by
        /// casting a ray through the room in the 3D view; otherwise it takes the room's first
        /// exterior-function wall.
        /// </summary>
        private List<RoomItem> GetValidWallsForWindowInsertion(Document activeDocument, ICollection<RoomItem> roomItems, ICollection<RoomItem> wallsForDoorInsertion)
        {
            var validWalls = new List<RoomItem>();

            var coreFinishings = coreWallFinishings;

            var threeDView = app.Get3DView();

            // Without the finishings snapshot from the wall stage, no room gets a window wall.
            if (roomItems == null || roomItems.Count <= 0 || coreFinishings == null || coreFinishings.Count <= 0) return validWalls;

            foreach (var roomItem in roomItems)
            {
                if (roomItem == null) continue;

                // Skips rooms whose walls all have the interior function; a room with null
                // children evaluates to false through the null-coalescing operator and is not
                // skipped.
                if (roomItem.Children?.All(w => w.Function == (int)WallFunctionRevit.Interior) ?? false) continue;

                // Takes the first door wall that is one of this room's children; rooms without one
                // are skipped.
                var wallItemForThisRoom = wallsForDoorInsertion != null ? wallsForDoorInsertion.FirstOrDefault(w => roomItem.Children?.Any(c => w.IdValue == c.IdValue) ?? false) : null;

                if (wallItemForThisRoom == null) continue;

                var roomFinishings = coreFinishings?.Where(f => f.RoomIdValue == roomItem.IdValue);

                // The finishing of this room on its door wall gives the room-side curve whose
                // midpoint is the ray's second point.
                var finishingForThisWall = roomFinishings?.FirstOrDefault(f => wallItemForThisRoom.IdValue == f.BoundaryIdValue);

                if (wallItemForThisRoom.GetElement(activeDocument) is not Wall currentDoorWall) continue;

                // The centroid of the wall's biggest solid sets the height; both points are moved
                // to that Z so the ray is horizontal.
                var currentWallMidPoint = GeometryUtils.GetBiggestSolid(currentDoorWall)?.ComputeCentroid();

                if (currentDoorWall.Location is not LocationCurve currentDoorWallLocationCurve || currentWallMidPoint == null) continue;

                var fromPoint = GeometryUtils.WithNewZValue(currentDoorWallLocationCurve.Curve.GetMidPoint(), currentWallMidPoint.Z);

                var roomFromPoint = finishingForThisWall?.RoomCurves?.FirstOrDefault()?.GetMidPoint();

                if (roomFromPoint == null) continue;

                var toPoint = GeometryUtils.WithNewZValue(roomFromPoint, currentWallMidPoint.Z);

                // The vector points from the door wall's location line toward the room curve, and
                // the search below starts at the room-side point, so it runs across the room away
                // from the door wall.
                var direction = toPoint - fromPoint;

                var refIntersector = new ReferenceIntersector(new ElementClassFilter(typeof(Wall)), FindReferenceTarget.Element, threeDView);

                // Hits are sorted by proximity, so the nearest qualifying wall is found first.
                var intersections = refIntersector.Find(toPoint, direction)?.OrderBy(c => c.Proximity).ToList();

                RoomItem oppositeWallItemForThisRoom = null;

                if (intersections?.Count > 0)
                {
                    foreach (var intersection in intersections)
                    {
                        if (intersection == null) continue;

                        // A failure on one hit is logged, and the loop moves on to the next hit.
                        try
                        {
                            var reference = intersection.GetReference();

                            var element = activeDocument.GetElement(reference);

                            if (element is not Wall closestWall) continue;

                            // Only walls whose type function is Exterior and which are children of
                            // this room are accepted; the first one stops the search.
                            if (closestWall.GetWallType()?.Function != WallFunction.Exterior) continue;

                            if (roomItem.Children?.Any(w => w.IdValue == closestWall.Id.GetValue()) ?? false)
                            {
                                oppositeWallItemForThisRoom = roomItem.Children.FirstOrDefault(w => w.IdValue == closestWall.Id.GetValue());

                                if (oppositeWallItemForThisRoom != null)
                                {
                                    validWalls.Add(oppositeWallItemForThisRoom);

                                    break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Get Opposite Wall for Window Insertion", ex.Message, ex.StackTrace));
                        }
                    }
                }

                // When the ray finds no wall, the room's first child whose function value equals
                // the exterior value is used, if there is one.
                if (oppositeWallItemForThisRoom == null)
                {
                    var validWall = roomItem.Children?.FirstOrDefault(w => w.Function == (int)WallFunctionRevit.Exterior);
                
                    if (validWall != null)
                    {
                        validWalls.Add(validWall);
                    }
                }
            }

            return validWalls;
        }

        #endregion
    }
}
