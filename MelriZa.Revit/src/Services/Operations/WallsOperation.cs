/*
 * Groups wall-related Revit work behind one generic service: room finishings, wall creation and
 * splitting, line conversion, wall profiles, join types, division groups with height adjustment,
 * parts and wall type deletion. The constructor builds one WallFinishingsManager and hands it to
 * the WallCreationOperation and WallLayerOperation. CurvesOperation receives both of those. Most
 * public methods only forward to these helpers; the rest run Revit transactions here, usually
 * inside a TransactionGroup that is assimilated into one undo step or rolled back. Failures are
 * logged through app.ExceptionHandler and progress goes to an optional ListControlCoreService. The
 * groups list is filled by SetDivisionGroupsForDividingElements and read by
 * AdjustWallsHeightByDividingElements, so the first must run before the second.
 */
using System.Collections.ObjectModel;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI.Selection;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Enums;
using MelriZa.Enums.Host;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Extensions.Data;
using MelriZa.Model;
using MelriZa.Model.Data;
using MelriZa.Model.Data.Operation;
using MelriZa.Model.Dtos.Features.Listing;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Constants;
using MelriZa.Resources.Strings;
using MelriZa.Services.Lists;
using MelriZa.Utils;

namespace MelriZa.Services.Operations
{
    /// <summary>
    /// Every public method takes or returns list items of type T and maps them to Revit elements
    /// through GetElement, IdValue or CreateItem&lt;T&gt;.
    /// </summary>
    public class WallsOperation<T> : IWallsOperation<T>
    where T : BimListItem<T>, IListItem<T>, new()
    {
        /// <summary>
        /// Supplies the active Document, the data retriever (cast to RevitDataRetriever wherever
        /// creation data is resolved) and the exception handler that collects log messages.
        /// </summary>
        private readonly IRevitApp app;
        /// <summary>
        /// State kept between calls for the life of this instance: a non-addition call to
        /// P_SetDivisionGroupsForDividingElements clears it, an addition call appends to it, and
        /// P_AdjustWallsHeightByDividingElements iterates it.
        /// </summary>
        private readonly ICollection<DivisionGroup<T>> groups;
        internal WallCreationOperation<T> WallCreationOperation { get; private set; } 
        internal WallLayerOperation<T> WallLayerOperation { get; private set; }
        internal CurvesOperation<T> CurvesOperation { get; private set; }
        internal WallFinishingsManager<T> FinishingsManager { get; set; }

        /// <summary>
        /// Construction order matters: FinishingsManager must exist before the creation and layer
        /// operations that receive it, and CurvesOperation comes last because it takes both of
        /// those operations.
        /// </summary>
        public WallsOperation(IRevitApp app)
        {
            this.app = app;
            FinishingsManager = new WallFinishingsManager<T>(app);
            WallCreationOperation = new WallCreationOperation<T>(this.app, FinishingsManager);
            WallLayerOperation = new WallLayerOperation<T>(this.app, FinishingsManager);
            CurvesOperation = new CurvesOperation<T>(app, WallCreationOperation, WallLayerOperation);
            // The collection expression gives an empty List, so the groups field is never null
            // after construction.
            groups = [];
        }

        //0. CommonMethods
        public void ClearFinishings()
        {
            FinishingsManager.ClearFinishings();
        }

        public void SetFinishingsByWalls(ICollection<T> wallItems, IWallTargetSideOperationData operationData)
        {
            FinishingsManager.SetFinishingsByWalls(wallItems, operationData);
        }

        public void MatchWallsAndFinishings(ICollection<T> wallItems)
        {
            FinishingsManager.MatchWallsAndFinishings(wallItems);
        }

        /// <summary>
        /// The noFinishingToMatch flag comes straight from FinishingsManager and tells the caller
        /// whether there was any finishing to pair with the room walls.
        /// </summary>
        public void MatchRoomWallsAndFinishings
        (
            ICollection<T> allRoomItems, 
            IWallTargetSideOperationData operationData,
            out bool noFinishingToMatch
        ) 
        {
            FinishingsManager.MatchRoomWallsAndFinishings(allRoomItems, operationData, out noFinishingToMatch);
        }

        public ObservableCollection<T> RetrieveRoomSeparators
        (
            ICollection<T> selectedRoomItems,
            ListControlCoreService<T> listService
        )
        {
            return FinishingsManager.RetrieveRoomSeparators(selectedRoomItems, listService);
        }

        public void MatchRoomLinesAndBoundaries(ICollection<T> checkedBoundaryItems)
        {
            FinishingsManager.MatchRoomLinesAndBoundaries(checkedBoundaryItems);
        }

        /// <summary>
        /// With keepPreviousHighlights left at false, the manager is told not to keep earlier
        /// highlights; the returned collection is the manager's own result.
        /// </summary>
        public ObservableCollection<T> SetBoundaryFinishingsForRooms
        (
            ICollection<T> roomItems, 
            IWallTargetSideOperationData operationData, 
            ListControlCoreService<T> listService,
            bool keepPreviousHighlights = false
        )
        {
            return FinishingsManager.SetBoundaryFinishingsForRooms(roomItems, operationData, listService, keepPreviousHighlights);
        }

        //1. Create
        public ObservableCollection<T> SplitWallsOfRooms
        (
            ICollection<T> roomItemsWithChildren, 
            IWallFinishesCreationData operationData, 
            ListControlCoreService<T> listService
        )
        {
            return P_SplitWallsOfRooms(roomItemsWithChildren, operationData, listService);
        }

        public ObservableCollection<T> CreateObjectsFromLines
        (
            ICollection<T> selectedItems, 
            LinesListingData listingData,
            IWallsByLinesCreationData operationData, 
            out List<long> usedModelCurvesIds, 
            ListControlCoreService<T> listService
        )
        {
            // This call announces one progress step and completes it after resolving the creation
            // data; CreateWallsFromLines then announces and completes two more steps.
            listService?.ProgressIncrementUpdate(1);
            Document doc = app.GetDocument();
            var wallCreationData = operationData.GetRevitClass(app.Retriever as RevitDataRetriever);

            listService?.ProgressIncrement(1);
            return CreateWallsFromLines(selectedItems, listingData, wallCreationData, out usedModelCurvesIds, listService);
        }

        public List<T> CreateRooms(ICollection<T> wallItems, IRoomsCreationData operationData, ListControlCoreService<T> listService)
        {
            return WallCreationOperation.CreateRooms(wallItems, operationData, listService);
        }

        public ObservableCollection<T> SetWallFunctionsForRooms
        (
            ICollection<T> roomItems,
            IWallTypeAdjustmentData operationData,
            ListControlCoreService<T> listService
        )
        {
            // Walls T-joined inside the rooms' combined bounding box are split first, in their own
            // transaction group, so the wall functions are set on the split segments. Whether any
            // split happened is not checked here.
            SplitWallsIntersectingRooms(roomItems);

            return WallCreationOperation.SetWallFunctionsForRooms(roomItems, operationData, listService);
        }

        public ObservableCollection<T> SetWallFunctionsByDemand
        (
            ICollection<T> allWallItems, 
            TargetSide? requiredFunction, 
            ListControlCoreService<T> listService
        )
        {
            return WallCreationOperation.SetWallFunctionsByDemand(allWallItems, requiredFunction, listService);
        }

        public ObservableCollection<T> CreateWallsFromRoomLines
        (
            ICollection<T> roomItemsWithCheckedBoundaries, 
            IWallsCreationData operationData, 
            bool setFinishesForCreatedWalls,
            ListControlCoreService<T> listService
        )
        {
            return WallCreationOperation.CreateWallsFromRoomLines(roomItemsWithCheckedBoundaries, operationData, setFinishesForCreatedWalls, listService);
        }

        public ObservableCollection<T> CreateWallsFromRooms
        (
            ICollection<T> selectedRoomItems, 
            IWallsCreationData operationData, 
            ListControlCoreService<T> listService
        )
        {
            return WallCreationOperation.CreateWallsFromRooms(selectedRoomItems, operationData, listService);
        }

        public void CreateWallsFromBoundaries
        (
            ICollection<T> selectedBoundaryItems, 
            IWallsCreationData operationData, 
            ListControlCoreService<T> listService
        )
        {
            WallCreationOperation.CreateWallsFromBoundaries(selectedBoundaryItems, operationData, listService);
        }

        /// <summary>
        /// No items are passed: the creation operation works only from operationData and its own
        /// state.
        /// </summary>
        public void CreateWallsFromRoomBoundaries
        (
            IWallFinishesCreationData operationData,
            ListControlCoreService<T> listService
        )
        {
            WallCreationOperation.CreateWallsFromRoomBoundaries(operationData, listService);
        }

        public void SplitWalls
        (
            ICollection<T> selectedWallItems,
            IWallsSplitData operationData, 
            ListControlCoreService<T> listService
        )
        {
            WallCreationOperation.SplitWalls(selectedWallItems, operationData, listService);
        }

        //2. Modify
        public ObservableCollection<T> ApplyFinishings
        (
            ICollection<T> itemsList, 
            IWallFinishesCreationData operationData, 
            ListControlCoreService<T> listService
        ) 
        {
            return WallLayerOperation.ApplyFinishings(itemsList, operationData, listService);
        }

        public void AddProfileToWalls
        (
            bool isRoomsOperation,
            ICollection<T> selectedWallItems, 
            IProfilesCreationData operationData, 
            ListControlCoreService<T> listService
        )
        {
            P_AddProfileToWalls(isRoomsOperation, selectedWallItems, operationData, listService);
        }

        public ObservableCollection<T> ConvertLines
        (
            ICollection<T> selectedLineItems,
            LinesListingData listingData, 
            ILinesConversionData operationData,
            ListControlCoreService<T> listService
        )
        {
            // All transactions run by CurvesOperation.ConvertLines happen inside one
            // TransactionGroup, which Assimilate merges into a single undo entry. The created
            // items are returned as an ObservableCollection.
            Document doc = app.GetDocument();

            List<T> createdLineItems = [];
            using (TransactionGroup transG = new(doc, TransactionStrings.ConvertLines))
            {
                transG.Start();

                createdLineItems = CurvesOperation.ConvertLines(selectedLineItems, listingData, operationData, listService);
                
                transG.Assimilate();
            }

            return new ObservableCollection<T>(createdLineItems);
        }

        public void ChangeWallsJoinType
        (
            ICollection<T> wallItems,
            IWallsJoinTypeChangeData operationData,
            ListControlCoreService<T> listService
        )
        {
            P_ChangeWallsJoinType(wallItems, operationData, listService);
        }

        //3. Parts
        public List<T> SetDivisionGroupsForDividingElements
        (
            bool isAdditionOperation,
            ICollection<T> dividingItems, 
            IWallHeightAdjustmentData operationData,
            ListControlCoreService<T> listService
        )
        {
            return P_SetDivisionGroupsForDividingElements(isAdditionOperation, dividingItems, operationData, listService);
        }

        public void AdjustWallsHeightByDividingElements
        (
            ICollection<T> dividingItems, 
            ListControlCoreService<T> listService
        )
        {
            P_AdjustWallsHeightByDividingElements(dividingItems, listService);
        }

        public void CreateWallParts
        (
            ICollection<T> selectedWallItems,
            ListControlCoreService<T> listService
        )
        {
            P_CreateWallParts(selectedWallItems, listService);
        }

        public void DeleteWallTypes
        (
            ICollection<T> wallTypeItems,
            ListControlCoreService<T> listService
        )
        {
            P_DeleteWallTypes(wallTypeItems, listService);
        }


        /// <summary>
        /// This method first splits T-joined walls among the rooms' children, then recomputes
        /// boundary finishings for the rooms. It restores each child's check state from before the
        /// split and matches walls to finishings, all in one transaction group. If no split
        /// happens, the group is rolled back and the input items are returned unchanged.
        /// </summary>
        private ObservableCollection<T> P_SplitWallsOfRooms
        (
            ICollection<T> roomItemsWithChildren, 
            IWallFinishesCreationData operationData, 
            ListControlCoreService<T> listService
        )
        {
            Document doc = app.GetDocument();
            ObservableCollection<T> createdRoomItems = [];

            using (TransactionGroup transG = new(doc, TransactionStrings.SplitWalls))
            {
                transG.Start();
                
                // Maps each room to the ids of its unchecked children, keyed by the first
                // unchecked child's ParentIdValue. Rooms with no unchecked child are left out.
                // Example: room 10 with child 21 checked and child 22 unchecked gives {10: [22]}.
                // The keys must differ between rooms because ToDictionary rejects duplicate keys.
                Dictionary<long, List<long>> wallsFromRoomsDictionary = 
                    roomItemsWithChildren
                    .Select(r => r.Children.Where(c => !c.IsChecked))
                    .Where(l => l != null && l.Count() > 0)
                    .ToDictionary(l => l.FirstOrDefault().ParentIdValue, 
                                  l => l.Select(c => c.IdValue).ToList());
                
                // The walls passed here come from all children, checked or not, and only children
                // whose element is a Wall take part. A false result means no split was performed.
                if (!SplitWallTJoints
                (
                    roomItemsWithChildren.SelectMany(r => r.Children)
                    .Select(c => c.GetElement(doc))
                    .Where(e => e is Wall)
                    .Select(e => e as Wall)
                ))
                {
                    transG.RollBack();

                    createdRoomItems = new(roomItemsWithChildren);

                    return createdRoomItems;
                }

                // Assimilate is reached only in this branch. When operationData does not also
                // implement IWallTargetSideOperationData, the method returns the empty collection
                // created above.
                if (operationData is IWallTargetSideOperationData wallFinishesOpCreationData)
                {
                    createdRoomItems = FinishingsManager.SetBoundaryFinishingsForRooms
                    (
                        roomItemsWithChildren, wallFinishesOpCreationData, listService
                    );

                    foreach (T roomItem in createdRoomItems)
                    {
                        // Because of the ?. operator the result is a nullable KeyValuePair. A room
                        // with no entry gets the default pair, whose Value is null, so every one
                        // of its children is checked below.
                        var createdChildrenIdsToExclude = 
                            wallsFromRoomsDictionary?.FirstOrDefault(l => l.Key == roomItem.IdValue);

                        foreach (T child in roomItem.Children)
                        {
                            // Children whose ids were unchecked before the split stay unchecked;
                            // every other child is checked. Example: map {10: [22]} and children
                            // 22, 31, 32 after the split leave 22 unchecked and check 31 and 32.
                            if (createdChildrenIdsToExclude?.Value?.Contains(child.IdValue) is true)
                            {
                                child.IsChecked = false;

                                continue;
                            }
                            
                            child.IsChecked = true;
                        }
                    }
                    
                    // Matching runs after the check states are restored and inside the same group,
                    // so it is part of the same undo step. Its noFinishingToMatch result is
                    // discarded.
                    MatchRoomWallsAndFinishings(createdRoomItems, wallFinishesOpCreationData, out _);

                    transG.Assimilate();
                }
            }

            return createdRoomItems;

            
        }

        /// <summary>
        /// Works in two phases, each in its own transaction group: first the walls are created from
        /// CAD layers or Revit lines, then they are joined or have their end joins disabled.
        /// Progress is announced as two steps, and each path completes exactly two: one after
        /// creation plus either one at the early exit or one after joining.
        /// </summary>
        private ObservableCollection<T> CreateWallsFromLines
        (
            ICollection<T> selectedItems,
            LinesListingData listingData,
            IWallsByLinesCreationData operationData,
            out List<long> usedModelCurvesIds,
            ListControlCoreService<T> listService
        )
        {
            listService?.ProgressIncrementUpdate(2);

            Document doc = app.GetDocument();
            var wallCreationData = operationData.GetRevitClass(app.Retriever as RevitDataRetriever);

            List<Wall> createdWalls = [];
            // Only the Revit-lines branch fills this out value; in CAD mode it stays null.
            usedModelCurvesIds = null;

            // The handler is told which failure definitions get special treatment:
            // WallRoomSeparationOverlap as exceptional, and WallsOverlap as one whose failing
            // element ids are returned.
            FailureHandler failureHandler = new() 
            {
                ExceptionalDescriptionIds = [FailureIds.WallRoomSeparationOverlap],
                ReturnFailingsIdsDescriptionIds = [FailureIds.WallsOverlap]
            };
            
            // Any lines source other than the model-lines and room-separators names counts as a
            // CAD/file layer source.
            bool isFileLineMode = listingData.LinesSourceName != GeneralStrings.LinesMode_ModelLines &&
                                  listingData.LinesSourceName != GeneralStrings.LinesMode_RoomSeparators;
            
            using (TransactionGroup transG = new(doc, TransactionStrings.CreateWallsFromLines))
            {
                transG.Start();

                if (isFileLineMode)
                {
                    createdWalls = CurvesOperation.CreateObjectsByCADLayers<Wall>(selectedItems, listingData, wallCreationData, failureHandler, listService);
                }
                else
                {
                    createdWalls = CurvesOperation.CreateObjectsByRevitLines<Wall>(selectedItems, listingData, wallCreationData, failureHandler, out usedModelCurvesIds, listService);
                }
                
                transG.Assimilate();
            }

            listService?.ProgressIncrement(1);

            // The pattern is not > 0 is true both for a null list and for a count of zero, so both
            // cases return an empty collection.
            if (createdWalls?.Count is not > 0)
            {
                listService?.ProgressIncrement(1);
                
                return [];
            }

            using (TransactionGroup transG = new(doc, TransactionStrings.JoinWalls))
            {
                transG.Start();

                List<Wall> reinforceJoin = [];
                
                // Joining runs when end joins are allowed, when the longest line is the reference,
                // or when retrieving by model lines. The wall type is looked up by its type name
                // without the family name. If it is not found, a width of 0 is passed.
                // IsMiterJoinAllowed picks Miter over Abut.
                if (wallCreationData.IsJoinEndAllowed ||
                    wallCreationData.IsLongestLineReference ||
                    wallCreationData.CreationByRetrievalMode == CreationByRetrievalMode.ByModelLines)
                {
                    WallType type = doc
                    .GetFirstElementOfType<WallType>(wallCreationData.TypeName?.GetTypeNameMinusFamilyName(), false);

                    WallCreationOperation.JoinWallsCreatedFromInput
                    (
                        createdWalls, wallCreationData, 
                        wallCreationData.IsMiterJoinAllowed ? TLJoinType.Miter : TLJoinType.Abut, type?.Width ?? 0, out reinforceJoin, listService
                    );
                }
                
                // Disabling end joins comes after any joining above, so walls created with
                // IsJoinEndAllowed false end with no joins at their ends.
                if (!wallCreationData.IsJoinEndAllowed)
                {
                    WallCreationOperation.DisableJoinsAtEnds(createdWalls);
                }

                transG.Assimilate();
            }

            listService?.ProgressIncrement(1);

            return createdWalls?.Count > 0 ? new(createdWalls.Select(w => w.CreateItem<T>(-1))) : [];
        }
        
        /// <summary>
        /// Follows the same two-phase pattern as CreateWallsFromLines, but creates ModelCurves. The
        /// source is chosen by listingData.IsCADMode instead of by comparing the source name, and
        /// the second phase adjusts curve joins instead of wall joins.
        /// </summary>
        private ObservableCollection<T> CreateLinesFromLines
        (
            ICollection<T> selectedItems,
            LinesListingData listingData,
            IWallsByLinesCreationData operationData,
            out List<long> usedModelCurvesIds,
            ListControlCoreService<T> listService
        )
        {
            Document doc = app.GetDocument();
            var wallCreationData = operationData.GetRevitClass(app.Retriever as RevitDataRetriever);

            List<ModelCurve> createdLines = [];
            usedModelCurvesIds = null;

            FailureHandler failureHandler = new() 
            {
                ExceptionalDescriptionIds = [FailureIds.WallRoomSeparationOverlap],
                ReturnFailingsIdsDescriptionIds = [FailureIds.WallsOverlap]
            };

            listService?.ProgressIncrementUpdate(2);
            
            using (TransactionGroup transG = new(doc, TransactionStrings.CreateLines))
            {
                transG.Start();
                
                if (listingData.IsCADMode)
                {
                    createdLines = CurvesOperation.CreateObjectsByCADLayers<ModelCurve>(selectedItems, listingData, wallCreationData, failureHandler, listService);
                }
                else
                {
                    createdLines = CurvesOperation.CreateObjectsByRevitLines<ModelCurve>(selectedItems, listingData, wallCreationData, failureHandler, out usedModelCurvesIds, listService);
                }
                
                transG.Assimilate();
            }

            listService?.ProgressIncrement(1);

            if (createdLines?.Count is not > 0)
            {
                listService?.ProgressIncrement(1);

                return [];
            }

            using (TransactionGroup transG = new(doc, TransactionStrings.AdjustLines))
            {
                transG.Start();

                // 0.35 / 0.3048 is 0.35 metres expressed in Revit's internal feet, about 1.148 ft.
                // It is passed with each created curve's geometry to CrossingCurvesInfo.
                List<CrossingCurvesInfo> crossingCurvesInfos = createdLines
                    .Select(c => new CrossingCurvesInfo(new(c.GeometryCurve), 0.35 / 0.3048)).ToList();

                CurvesOperation.SetCurvesJoin(crossingCurvesInfos);
                transG.Assimilate();
            }

            listService?.ProgressIncrement(1);

            return createdLines?.Count > 0 ? new(createdLines.Select(w => w.CreateItem<T>(-1))) : [];
        }

        /// <summary>
        /// The candidate walls come from the rooms' combined bounding box, and T-joined walls among
        /// them are split. The group is rolled back when there are no room boxes or when no split
        /// is performed, so nothing is left in the undo history.
        /// </summary>
        private void SplitWallsIntersectingRooms(ICollection<T> roomItems)
        {
            Document document = app.GetDocument();
            ObservableCollection<T> createdRoomItems = [];
            
            using (TransactionGroup transG = new(document, TransactionStrings.SplitWalls))
            {
                transG.Start();
                
                // The union of the bounding boxes of the rooms that have one selects candidate
                // walls; with none, there is nothing to split.
                BoundingBoxXYZ bbox = roomItems.Select(i => i.GetElement(document)?.get_BoundingBox(null))
                    .OfType<BoundingBoxXYZ>().DefaultIfEmpty().Aggregate((a, b) => a?.ExpandToContainInNew(b));

                // DefaultIfEmpty yields a single null when no room has a bounding box, so
                // Aggregate returns null instead of throwing on an empty sequence. The a?. call
                // keeps a null accumulator null.
                if (bbox == null)
                {
                    transG.RollBack();

                    return;
                }

                // BoundingBoxIntersectsFilter passes elements whose bounding box intersects this
                // outline. Walls that only partly overlap the rooms' box are therefore included.
                Outline outline = new(bbox?.Min, bbox?.Max);
                
                BoundingBoxIntersectsFilter bBoxFilter = new(outline);
                
                // All walls are fetched through the extension, and the filter is then tested on
                // each one in memory by PassesFilter.
                List<Wall> intersectingWallsWithRoomBBox = [.. document
                    .GetElementsOfClass<Wall>()
                    .Where(e => bBoxFilter.PassesFilter(e))];

                if (!SplitWallTJoints(intersectingWallsWithRoomBBox))
                {
                    transG.RollBack();

                    return;
                }

                transG.Assimilate();
            }
        }

        /// <summary>
        /// Returns true when loose wall ends were found and the operation reports that errors count
        /// as warnings. In that case a T-connection split is attempted, and the walls are extended
        /// only if the split returned targets. The result is true even when the split itself
        /// produced nothing.
        /// </summary>
        private bool SplitWallTJoints(IEnumerable<Wall> walls)
        {
            bool hasSplits = false;

            // Duplicate walls, such as one wall listed under two rooms, are reduced to the first
            // instance for each element id.
            List<Wall> wallsGroupedById = [.. walls
                .GroupBy(w => w.Id.GetValue())
                .Select(g => g.FirstOrDefault())
                ];

            List<WallExtensionData> looseWallEndsData = WallCreationOperation
                .GetLooseWalls(wallsGroupedById, null, out bool shouldCountErrorAsWarning);
                
            // The single & evaluates both operands. A null list makes the ?.Count > 0 comparison
            // false, so the split is skipped.
            if (looseWallEndsData?.Count > 0 & shouldCountErrorAsWarning)
            {
                hasSplits = true;

                var splitPolyWallTargest = WallCreationOperation.PerformTConnWallsSplit(looseWallEndsData);
                
                if (splitPolyWallTargest?.Count > 0)
                {
                    WallCreationOperation.PerformWallsExtensions(looseWallEndsData);
                }
            }

            return hasSplits;
        }

        /// <summary>
        /// Adds a sweep or reveal of the chosen profile type to walls. In the rooms operation it
        /// runs over the finishings currently checked in FinishingsManager and ignores
        /// selectedWallItems; otherwise it runs over the selected walls. Each sweep is created in
        /// its own transaction inside one group, so one failure does not undo the others.
        /// </summary>
        private void P_AddProfileToWalls
        (
            bool isRoomsOperation,
            ICollection<T> selectedWallItems, 
            IProfilesCreationData operationData, 
            ListControlCoreService<T> listService
        )
        {
            Document doc = app.GetDocument();
            RevitDataRetriever retriever = app.Retriever as RevitDataRetriever;

            var profilesCreationData = operationData.GetRevitClass(retriever);
            // With PreventRollBackInError false, the handler is configured not to block the
            // rollback of a transaction that reports an error.
            FailureHandler failureHandler = new(){ PreventRollBackInError = false };
            
            // An unresolved profile type ends the method before any transaction is opened.
            if (profilesCreationData.ProfileType is null)
                return;

            // A profile type in the Reveals category makes a reveal and any other makes a sweep.
            // The false passed to WallSweepInfo means the sweep is not vertical. Distance takes
            // the elevation and WallOffset the offset to the wall, and the same info object is
            // reused for every wall.
            WallSweepInfo wallSweepInfo = new
            (
                profilesCreationData.ProfileType.IsElementFromCategory(BuiltInCategory.OST_Reveals) ? 
                WallSweepType.Reveal : WallSweepType.Sweep, false 
            )
            {
                Distance = profilesCreationData.Elevation,
                WallOffset = profilesCreationData.OffsetToWall
            };

            using (TransactionGroup transG = new(doc, TransactionStrings.CreateProfiles))
            {
                transG.Start();

                if (isRoomsOperation)
                {
                    // These are finishings previously checked through FinishingsManager, so a
                    // finishing call must have run before this one for the rooms branch to do
                    // anything.
                    ICollection<BoundaryFinishing> checkedFinishings = FinishingsManager.GetCheckedFinishings();
                    
                    HashSet<long> dividingFinishingIds = [];

                    // Dividing finishings are excluded only when the target is interior. For any
                    // other target, the set stays empty and no finishing is skipped for this
                    // reason.
                    if (profilesCreationData.TargetSide is TargetSide.Interior &&
                    FinishingsManager.GetDividingFinishingIds() is HashSet<long> dividingIds && dividingIds?.Count > 0)
                    {
                        dividingFinishingIds.AddRange(dividingIds);
                    }

                    // No checked finishings means no sweep is created.
                    if (checkedFinishings is not { Count: > 0 })
                        return;

                    foreach (BoundaryFinishing finishing in checkedFinishings)
                    {
                        // Finishings whose boundary element is not a Wall, such as room separation
                        // lines, are skipped.
                        if (finishing.BoundaryData.Element is not Wall wall)
                            continue;

                        if (profilesCreationData.TargetSide is TargetSide.Interior && 
                            dividingFinishingIds.Contains(finishing.BoundaryIdValue))
                        {
                            continue;
                        }

                        // The side comes from each finishing: external finishings get an exterior
                        // sweep and others an interior one. It overwrites the shared info object
                        // before each create.
                        wallSweepInfo.WallSide = finishing.IsExternal ? WallSide.Exterior : WallSide.Interior;

                        using Transaction transaction = new(doc, "Add Profile");
                        // The transaction is committed whether or not WallSweep.Create throws. The
                        // exception is logged, and the operations count rises only on success.
                        transaction.Start("create wall sweep");

                        var failureHandlingOptions = transaction.GetFailureHandlingOptions();
                        failureHandlingOptions.SetFailuresPreprocessor(failureHandler);
                        transaction.SetFailureHandlingOptions(failureHandlingOptions);

                        try
                        {
                            _ = WallSweep.Create(wall, profilesCreationData.ProfileType.Id, wallSweepInfo);
                            
                            listService?.OperationsCountIncrement(1);
                        }
                        catch (Exception ex)
                        {
                            app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart
                            (
                                string.Empty, "Add Profile to Wall", ex.Message, ex.StackTrace
                            ));
                        }
                        transaction.Commit();
                    }
                }
                else
                {
                    if (selectedWallItems is not { Count: > 0 })
                        return;

                    // An Interior target maps to WallSide.Interior and any other target to Exterior,
                    // as the rooms branch maps each finishing's side.
                    wallSweepInfo.WallSide = profilesCreationData.TargetSide is TargetSide.Interior ? WallSide.Interior : WallSide.Exterior;
                    
                    // Items whose element is not a Wall are skipped silently.
                    foreach (T wallItem in selectedWallItems)
                    {
                        if (wallItem.GetElement(doc) is not Wall wall)
                            continue;

                        using Transaction transaction = new(doc, "Add Profile");
                        // As in the rooms branch, each wall gets its own committed transaction
                        // with the shared failure handler.
                        transaction.Start("create wall sweep");
                        var failureHandlingOptions = transaction.GetFailureHandlingOptions();
                        failureHandlingOptions.SetFailuresPreprocessor(failureHandler);
                        transaction.SetFailureHandlingOptions(failureHandlingOptions);

                        try
                        {
                            _ = WallSweep.Create(wall, profilesCreationData.ProfileType.Id, wallSweepInfo);
                            
                            listService?.OperationsCountIncrement(1);
                        }
                        catch (Exception ex)
                        {
                            app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart
                            (
                                string.Empty, "Add Profile to Wall", ex.Message, ex.StackTrace
                            ));
                        }

                        transaction.Commit();
                    }
                }

                // Assimilate merges the per-sweep transactions into a single undo entry.
                transG.Assimilate();
            }
        }

        /// <summary>
        /// Sets the join type at wall ends, either forcing joins at both ends of every wall or only
        /// changing ends that are already joined. Failure messages from each transaction's handler
        /// are reported after the group closes. Walls in linked documents are not changed and are
        /// listed in an error message.
        /// </summary>
        private void P_ChangeWallsJoinType
        (
            ICollection<T> wallItems,
            IWallsJoinTypeChangeData operationData,
            ListControlCoreService<T> listService
        )
        {
            Document doc = app.GetDocument();
            List<FailureHandler> failureHandlers = [];

            // A requested type of Off returns before anything is touched.
            if (operationData.JoinType == TLJoinType.Off)
                return;

            // Items whose element is not a Wall are dropped. The casts to JoinType below depend on
            // TLJoinType values matching Revit's JoinType numbering.
            List<Wall> walls = [.. wallItems.Select(i => i.GetElement(doc) as Wall).Where(w => w is not null)];
            
            using (TransactionGroup transG = new(doc, TransactionStrings.ChangeWallsJoinType))
            {
                transG.Start();

                if (operationData.ForceJoinType)
                {
                    // 0.45 / 0.3048 is 0.45 metres expressed in feet, about 1.476 ft. It is passed
                    // with each wall to WallAssociation, with no partner wall.
                    List<WallAssociation> joinAssociations = [.. walls.Select(w => new WallAssociation(w, null, 0.45 / 0.3048))];

                    WallCreationOperation.SetWallsJoin(joinAssociations, operationData.JoinType, listService);

                    using Transaction transaction = new(doc, "Reinforce Join Type");
                    // Both ends of every non-linked wall are allowed to join in a sub-transaction
                    // that commits before any join type is set. Index 0 is the start and index 1
                    // the end of the location curve.
                    transaction.Start();
                    
                    var failureHandlingOptions = transaction.GetFailureHandlingOptions();
                    FailureHandler failureHandler = new();
                    failureHandlers.Add(failureHandler);
                    
                    failureHandlingOptions.SetFailuresPreprocessor(failureHandler);
                    transaction.SetFailureHandlingOptions(failureHandlingOptions);
                    
                    using (SubTransaction trans = new(doc))
                    {
                        trans.Start();
                        
                        foreach (Wall wall in walls)
                        {
                            if (wall?.Document?.IsLinked is true)
                                continue;

                            WallUtils.AllowWallJoinAtEnd(wall, 0);
                            WallUtils.AllowWallJoinAtEnd(wall, 1);
                        }

                        trans.Commit();
                    }

                    foreach (Wall wall in walls)
                    {
                        if (wall?.Document?.IsLinked is true)
                        {
                            // The header of the linked-elements error is written only when the
                            // incoming message is still empty; each linked wall id is then
                            // appended after it.
                            if (string.IsNullOrEmpty(listService?.GetIncomingMessage()))
                            {
                                listService?.UpdateIncomingMessage(MessageStrings.MessagePart_LinkedElementsError, DialogType.Error);
                            }
                            
                            listService?.UpdateIncomingMessage($"{wall?.Id?.GetValue()}; ", DialogType.Error);

                            continue;
                        }

                        try
                        {
                            // Both ends get the same join type, and a success counts as one
                            // operation per wall. A failed cast or set is logged, and the loop
                            // goes on to the next wall.
                            LocationCurve lc = (LocationCurve)wall.Location;
                            lc.set_JoinType(0, (JoinType)operationData.JoinType);
                            lc.set_JoinType(1, (JoinType)operationData.JoinType);

                            listService?.OperationsCountIncrement(1);
                        }
                        catch (Exception ex)
                        {
                            app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart
                            (
                                string.Empty, "Change Wall Join Type", ex.Message, ex.StackTrace
                            ));
                        }
                    }

                    transaction.Commit();
                }
                else
                {
                    // Without forcing, only ends already joined to other walls are changed (see
                    // JoinGeometryBySubTransactions).
                    JoinGeometryBySubTransactions(walls, operationData.JoinType, failureHandlers, listService);
                }
                
                transG.Assimilate();
            }

            // Every handler collected by either path is read only after the group has closed.
            foreach (FailureHandler failureHandler in failureHandlers)
                listService?.UpdateIncomingMessage(failureHandler?.GetFailureString());
        }

        /// <summary>
        /// Changes join types wall by wall, each in its own sub-transaction inside one transaction.
        /// The handler keeps errors from rolling the transaction back and returns the ids for
        /// CantKeepElementsJoined failures.
        /// </summary>
        private void JoinGeometryBySubTransactions
        (
            ICollection<Wall> walls,
            TLJoinType selectedJoinType,
            ICollection<FailureHandler> failureHandlers,
            ListControlCoreService<T> listService
        )
        {
            Document doc = app.GetDocument();

            using Transaction transaction = new(doc, TransactionStrings.ChangeWallsJoinType);

            transaction.Start();

            var failureHandlingOptions = transaction.GetFailureHandlingOptions();
            FailureHandler failureHandler = new(){
                PreventRollBackInError = true, 
                ReturnFailingsIdsDescriptionIds = [FailureIds.CantKeepElementsJoined]
            };
            failureHandlers.Add(failureHandler);
            
            failureHandlingOptions.SetFailuresPreprocessor(failureHandler);
            transaction.SetFailureHandlingOptions(failureHandlingOptions);

            // A linked wall is reported and skipped inside its sub-transaction, before any change
            // to it is attempted.
            foreach (Wall wall in walls)
            {
                using (SubTransaction trans = new(doc))
                {
                    trans.Start();
                    
                    if (wall?.Document?.IsLinked is true)
                    {
                        if (string.IsNullOrEmpty(listService?.GetIncomingMessage()))
                        {
                            listService?.UpdateIncomingMessage(MessageStrings.MessagePart_LinkedElementsError, DialogType.Error);
                        }

                        listService?.UpdateIncomingMessage($"{wall?.Id?.GetValue()}; ", DialogType.Error);

                        continue;
                    }
                    
                    try
                    {
                        LocationCurve lc = (LocationCurve)wall.Location;
                        IEnumerable<Wall> wallsAtStart = lc.get_ElementsAtJoin(0).OfType<Wall>();
                        IEnumerable<Wall> wallsAtEnd = lc.get_ElementsAtJoin(1).OfType<Wall>();

                        // An end is changed only when get_ElementsAtJoin reports more than one
                        // wall there, and each changed end counts as one operation. Example: two
                        // walls at the start and one at the end gives one change and one count.
                        if (wallsAtStart.Count() > 1)
                        {
                            lc.set_JoinType(0, (JoinType)selectedJoinType);
                            listService?.OperationsCountIncrement(1);
                        }

                        if (wallsAtEnd.Count() > 1)
                        {
                            lc.set_JoinType(1, (JoinType)selectedJoinType);
                            listService?.OperationsCountIncrement(1);
                        }
                    }
                    catch (Exception ex)
                    {
                        app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart
                        (
                            string.Empty, "Change Wall Join Type", ex.Message, ex.StackTrace
                        ));
                    }

                    trans.Commit();
                }

                try
                {
                    // The document is regenerated after each wall so the join data read for later
                    // walls reflects earlier changes. Regeneration errors are ignored, so the loop
                    // carries on.
                    doc.Regenerate();
                }
                catch
                {}
                
            }
                
            transaction.Commit();
        }

        /// <summary>
        /// Builds one DivisionGroup per valid dividing element from the walls it intersects and
        /// adds those walls to the item as children. It returns the items that end up with any
        /// child. An addition call keeps the existing groups and skips walls that an existing group
        /// already contains; any other call starts from empty groups and children.
        /// </summary>
        private List<T> P_SetDivisionGroupsForDividingElements
        (
            bool isAdditionOperation,
            ICollection<T> dividingItems,
            IWallHeightAdjustmentData operationData,
            ListControlCoreService<T> listService
        )
        {
            Document doc = app.GetDocument();
            List<T> dividingItemsToRemove = [];
            
            // The component's Superior mode (the dividing element's upper face) is read here too.
            bool considerElementsWidth = operationData.DividingEdgeMode is DividingEdgeMode.BottomEdge or DividingEdgeMode.TopEdge or DividingEdgeMode.Superior;
            
            // In an addition call, these are the ids already in earlier groups. Example: existing
            // ids {5, 7} and a new group with walls 5 and 9 add only 9 as a child. The list is not
            // updated inside the loop, so two dividing items in the same call can both add the
            // same wall.
            List<long> alreadyIncludedWallIds = [];
            if (!isAdditionOperation)
            {
                groups?.Clear();
            }
            else 
            {
                alreadyIncludedWallIds.AddRange(groups?
                .SelectMany(g => g.WallDivisions.Select(d => d.IntersectingWallIdValue)));
            }

            // Progress is announced as one step per dividing item, and every path through the loop
            // completes exactly one.
            listService?.ProgressIncrementUpdate(dividingItems.Count);

            using (Transaction transaction = new(doc, TransactionStrings.SetDivisionGroups))
            {
                transaction.Start();

                foreach (T dividingItem in dividingItems)
                {
                    var dividingData = dividingItem.GetElementData<T, Element>(doc);
                    var dividingElement = dividingData?.Element;
                    
                    // Items with no element, or with an element that is no longer valid, are
                    // skipped without touching their children.
                    if (dividingElement is null || dividingElement.IsValidObject is not true)
                    {
                        listService?.ProgressIncrement(1);
                        
                        continue;
                    }

                    if (!isAdditionOperation)
                    {
                        dividingItem.Children?.Clear();
                    }

                    DivisionGroup<T> group = new(doc, dividingElement);
                    
                    // The candidate walls are filtered by operationData.TypeName and fetched again
                    // for each dividing item.
                    List<Wall> filteredWalls = ((RevitDataRetriever)app.Retriever).BasicWallsAndCurtainByFiltering(operationData.TypeName);

                    // The dividing data's transform is passed with the walls. Any curve error text
                    // is appended to the exception log even when it is empty.
                    group.SetWallsIntersections(filteredWalls, dividingData.Transform, considerElementsWidth, out string curveErrorMessage);
                    app.ExceptionHandler.AppendToExceptionMessage(curveErrorMessage);

                    if (group is null)
                    {
                        if (dividingItem?.Children?.Count > 0)
                        {
                            dividingItemsToRemove.Add(dividingItem);
                        }
                        
                        listService?.ProgressIncrement(1);

                        continue;
                    }

                    bool groupWasAdded = false;
                    
                    // Each division becomes a new child item built from its intersecting wall.
                    IEnumerable<T> children = isAdditionOperation ? 
                    [.. group.WallDivisions.Where(d => !alreadyIncludedWallIds.Contains(d.IntersectingWallIdValue)).Select(d => d.IntersectingWall.CreateItem<T>())] : 
                    [.. group.WallDivisions.Select(d => d.IntersectingWall.CreateItem<T>())];

                    if (children is not null && children.Count() > 0)
                    {
                        dividingItem.Children?.AddRange(children);
                        groupWasAdded = true;
                    }
                    
                    // A group is kept only if it contributed at least one new child, so groups
                    // that add nothing are not adjusted later.
                    if (groupWasAdded)
                    {
                        groups?.Add(group);
                    }

                    // On an addition call, children from earlier calls also count, so an item can
                    // be returned here even when this call added nothing to it.
                    if (dividingItem?.Children?.Count > 0)
                    {
                        dividingItemsToRemove.Add(dividingItem);
                    }

                    listService?.ProgressIncrement(1);
                }

                transaction.Commit();
            }
            
            return dividingItemsToRemove;
        }

        /// <summary>
        /// Lowers the top of each wall cut by a division height to that height. It works through
        /// the stored groups one at a time, each in its own transaction and failure handler, all
        /// inside one group, and adjusts each wall at most once per call.
        /// </summary>
        private void P_AdjustWallsHeightByDividingElements
        (
            ICollection<T> dividingItems,
            ListControlCoreService<T> listService
        )
        {
            Document doc = app.GetDocument();
            List<FailureHandler> failureHandlers = [];
            HashSet<long> handledWallIds = [];
         
            using (TransactionGroup transG = new(doc, TransactionStrings.AdjustWallsHeightByDividingElements))
            {
                transG.Start();

                // Groups are bundled by their dividing element's id and processed bundle by
                // bundle; a null element id forms its own bundle.
                List<IGrouping<long?, DivisionGroup<T>>> groupsByLevel = [.. groups.GroupBy(g => g.DividingElement?.Id?.GetValue())];
                listService?.ProgressIncrement(groupsByLevel.Count);

                foreach (IGrouping<long?, DivisionGroup<T>> levelGroup in groupsByLevel)
                {
                    foreach (DivisionGroup<T> divisionGroup in levelGroup)
                    {
                        using Transaction transaction = new(doc, "Adjust Walls Height");
                        // Each division group gets its own transaction and handler, and all
                        // handlers are reported after the group is assimilated.
                        transaction.Start();
                        
                        var failureHandlingOptions = transaction.GetFailureHandlingOptions();
                        FailureHandler failureHandler = new();
                        failureHandlers.Add(failureHandler);

                        failureHandlingOptions.SetFailuresPreprocessor(failureHandler);
                        transaction.SetFailureHandlingOptions(failureHandlingOptions);
                        
                        // Divisions are matched to the current dividing items before their walls
                        // are read.
                        divisionGroup.MatchWallsAndDivisions(dividingItems);
                        
                        foreach (WallDivision wallDivision in divisionGroup.WallDivisions)
                        {
                            // Only a wall that was actually adjusted is recorded, so a later
                            // division can still adjust a wall that an earlier one did not cut.
                            if (!handledWallIds.Contains(wallDivision.IntersectingWallIdValue))
                            {
                                using (SubTransaction trans = new(doc))
                                {
                                    trans.Start();

                                    try
                                    {
                                        // A wall whose level is not a Level is skipped; no height
                                        // can be derived without the level elevation.
                                        if (doc.GetElement(wallDivision.IntersectingWall.LevelId) is not Level reference)
                                            continue;

                                        var refElevation = reference.Elevation;
                                        
                                        Parameter topConstraintParameter = wallDivision.IntersectingWall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE);
                                        // The top constraint, unconnected height and top offset
                                        // parameters are each detached from any associated global
                                        // parameter, so their values can be changed.
                                        var associatedGlobalParametersOfTopConstraint = topConstraintParameter.GetAssociatedGlobalParameter();
                                        if (associatedGlobalParametersOfTopConstraint != null && associatedGlobalParametersOfTopConstraint != ElementId.InvalidElementId)
                                        {
                                            topConstraintParameter.DissociateFromGlobalParameter();
                                        }
                                        double baseElevationValue = wallDivision.IntersectingWall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET)?.AsDouble() ?? 0;

                                        Parameter heightParameter = wallDivision.IntersectingWall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM);
                                        var associatedGlobalParametersOfHeight = heightParameter.GetAssociatedGlobalParameter();
                                        if (associatedGlobalParametersOfHeight != null && associatedGlobalParametersOfHeight != ElementId.InvalidElementId)
                                        {
                                            heightParameter.DissociateFromGlobalParameter();
                                        }
                                        var hostParameter = wallDivision.IntersectingWall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET);
                                        var associatedGlobalParametersOfHost = hostParameter.GetAssociatedGlobalParameter();
                                        if (associatedGlobalParametersOfHost != null && associatedGlobalParametersOfHost != ElementId.InvalidElementId)
                                        {
                                            hostParameter.DissociateFromGlobalParameter();
                                        }
                                        double offsetValue = hostParameter != null ? hostParameter.AsDouble() : 0;
                                        
                                        // wallBaseElevation is the wall base as an absolute elevation: level
                                        // elevation plus base offset. wallTopElevation is the wall top:
                                        // that base plus the wall height.
                                        var wallBaseElevation = refElevation + baseElevationValue;
                                        // Example: level elevation 0, base offset 0.5 and height
                                        // 3.0 give a base of 0.5 and a top of 3.5.
                                        var wallTopElevation = wallBaseElevation + heightParameter.AsDouble();
                                        
                                        // Only a division strictly between base and top changes
                                        // the wall. A division exactly at the base or top, or
                                        // outside the wall, leaves it as it is.
                                        if (wallBaseElevation < wallDivision.DivisionAbsoluteHeight &&
                                            wallTopElevation > wallDivision.DivisionAbsoluteHeight)
                                        {
                                            // The change is negative, since the division lies
                                            // below the top. Example: a division at 2.0 with a top
                                            // of 3.5 gives -1.5.
                                            var neededWallHeight = (wallDivision.DivisionAbsoluteHeight - wallTopElevation);
                                            // A writable top offset takes the change. Example: an
                                            // offset of 0.2 becomes 0.2 + (-1.5) = -1.3. Otherwise
                                            // the unconnected height is reduced, for example 3.0 -
                                            // 1.5 = 1.5, which puts the top at 2.0.
                                            if (hostParameter != null && !hostParameter.IsReadOnly)
                                            {
                                                var offsetToSet = offsetValue + neededWallHeight;
                                                hostParameter.Set(offsetToSet);
                                            }
                                            else if (topConstraintParameter?.AsElementId() != null && heightParameter != null)
                                            {
                                                _ = heightParameter.AsDouble();
                                                double heightToSet = (heightParameter.AsDouble() + neededWallHeight);
                                                    
                                                heightParameter?.Set(heightToSet);
                                            }

                                            handledWallIds.Add(wallDivision.IntersectingWallIdValue);
                                            listService?.OperationsCountIncrement(1);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart
                                        (
                                            string.Empty, "Adjust Walls Height", ex.Message, ex.StackTrace
                                        ));
                                    }

                                    trans.Commit();
                                }
                            }
                        }

                        transaction.Commit();
                    }

                    listService?.ProgressIncrement(1);
                }

                transG.Assimilate();
            }

            // Each handler's failure text is sent to the list service after the whole group has
            // finished.
            foreach (FailureHandler failureHandler in failureHandlers)
            {
                listService?.UpdateIncomingMessage(failureHandler?.GetFailureString());
            }
        }

        /// <summary>
        /// Creates Revit parts for the selected walls that have none yet, all in one transaction.
        /// On success the active view shows parts only and the operations count is set to the
        /// number of parts now associated with those walls. On failure the transaction is rolled
        /// back and the handler's messages are reported.
        /// </summary>
        private void P_CreateWallParts
        (
            ICollection<T> selectedWallItems,
            ListControlCoreService<T> listService
        )
        {
            Document doc = app.GetDocument();
            FailureHandler failureHandler = new();
            List<Part> createdParts = [];

            List<ElementId> wallsWithoutPartsIds = [];
            List<HostObject> wallsWithoutParts = [];

            using (Transaction transaction = new(doc, TransactionStrings.CreateParts))
            {
                transaction.Start();

                var failureHandlingOptions = transaction.GetFailureHandlingOptions();
                failureHandlingOptions.SetFailuresPreprocessor(failureHandler);
                transaction.SetFailureHandlingOptions(failureHandlingOptions);
                
                foreach (T item in selectedWallItems)
                {
                    // The first item that is not a HostObject, or is not a valid Wall or FaceWall,
                    // ends the whole method at once.
                    if (item.GetElement(doc) is not HostObject hO)
                        return;
                    
                    if (hO?.IsValidObject is not true || hO is not (Wall or FaceWall))
                        return;
                    
                    // Walls that already have parts are left out, so CreateParts only receives
                    // walls without any.
                    var existingParts = PartUtils.GetAssociatedParts(hO.Document, hO.Id, false, false);
                    if (existingParts is null || existingParts == null || existingParts.Count <= 0)
                    {
                        wallsWithoutPartsIds.Add(hO.Id);
                        wallsWithoutParts.Add(hO);
                    }
                }
                
                // When every selected wall already has parts, the transaction is rolled back and
                // nothing is reported.
                if (wallsWithoutParts?.Count is not > 0)
                {
                    transaction.RollBack();

                    return;
                }

                bool partBuildHasSucceded = false;
                
                try
                {
                    PartUtils.CreateParts(doc, wallsWithoutPartsIds);
                    partBuildHasSucceded = true;
                }
                catch (Exception ex)
                {
                    app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart
                    (
                        string.Empty, "Create Parts", ex.Message, ex.StackTrace
                    ));
                }

                if (partBuildHasSucceded)
                {
                    // Switching the view to ShowPartsOnly is part of the same transaction, so it
                    // is undone together with the parts.
                    doc.ActiveView.PartsVisibility = PartsVisibility.ShowPartsOnly;
                }
                else
                {
                    transaction.RollBack();

                    listService?.UpdateIncomingMessage(failureHandler?.GetFailureString());

                    return;
                }
                
                transaction.Commit();
            }
            
            // Parts are read back after the commit for each wall that had none, and their count
            // becomes the operations count.
            foreach (var wallItem in wallsWithoutParts)
            {
                createdParts.AddRange(PartUtils.GetAssociatedParts(wallItem.Document, wallItem.Id, false, false).Select(id => doc.GetElement(id) as Part));
            }
            
            listService?.SetOperationsCount(createdParts?.Count ?? 0);
            listService?.UpdateIncomingMessage(failureHandler?.GetFailureString());
        }

        /// <summary>
        /// Deletes the given wall types one at a time inside one transaction with a shared failure
        /// handler. A failed delete is logged and does not stop the others, and progress advances
        /// once per item either way. The handler's failure text is reported after the commit.
        /// </summary>
        private void P_DeleteWallTypes
        (
            ICollection<T> wallTypeItems,
            ListControlCoreService<T> listService
        )
        {
            Document doc = app.GetDocument();
            FailureHandler failureHandler = new();

            listService?.ProgressIncrementUpdate(wallTypeItems.Count);

            using (Transaction transaction = new(doc, TransactionStrings.DeleteWallTypes))
            {
                transaction.Start();

                var failureHandlingOptions = transaction.GetFailureHandlingOptions();
                failureHandlingOptions.SetFailuresPreprocessor(failureHandler);
                transaction.SetFailureHandlingOptions(failureHandlingOptions);

                foreach (T item in wallTypeItems)
                {
                    try
                    {
                        // The item's stored id value is turned back into an ElementId for
                        // Document.Delete. Delete also removes dependent elements and returns
                        // their ids, which are discarded here.
                        _ = doc.Delete(item.IdValue.NewElementId());
                    }
                    catch (Exception ex)
                    {
                        app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart
                        (
                            string.Empty, "Delete Wall Type", ex.Message, ex.StackTrace
                        ));
                    }
                    listService?.ProgressIncrement(1);
                }

                transaction.Commit();
            }

            listService?.UpdateIncomingMessage(failureHandler?.GetFailureString());
        }
    }
}
