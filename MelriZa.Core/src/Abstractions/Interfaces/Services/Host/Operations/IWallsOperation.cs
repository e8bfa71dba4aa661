/*
 * Declares the wall-centred operations over T items. Five members take no list service:
 * ClearFinishings, SetFinishingsByWalls, MatchWallsAndFinishings, MatchRoomWallsAndFinishings and
 * MatchRoomLinesAndBoundaries. The rest take a ListControlCoreService<T> plus, in most cases, an
 * operation-data interface specific to the task, and they return an ObservableCollection<T>, a
 * List<T> or nothing.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Enums;
using MelriZa.Model.Dtos.Features.Listing;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services.Lists;

namespace MelriZa.Abstractions.Interfaces.Services.Host.Operations
{
    public interface IWallsOperation<T> : IHostOperation where T : BimListItem<T>, IListItem<T>, new()
    {
        void ClearFinishings();
        void SetFinishingsByWalls(ICollection<T> wallItems, IWallTargetSideOperationData operationData);
        void MatchWallsAndFinishings(ICollection<T> wallItems);

        /// <summary>
        /// noFinishingToMatch is an out bool that C# requires to be assigned before any normal
        /// return; since the method returns void, it is the only result handed back.
        /// </summary>
        void MatchRoomWallsAndFinishings
            (ICollection<T> allRoomItems, IWallTargetSideOperationData operationData, out bool noFinishingToMatch); 
        ObservableCollection<T> RetrieveRoomSeparators(ICollection<T> selectedRoomItems, ListControlCoreService<T> listService);
        void MatchRoomLinesAndBoundaries(ICollection<T> checkedBoundaryItems);
        /// <summary>
        /// keepPreviousHighlights defaults to false and sits after listService, so callers that
        /// stop at listService get false.
        /// </summary>
        ObservableCollection<T> SetBoundaryFinishingsForRooms
            (ICollection<T> roomItems, IWallTargetSideOperationData operationData, ListControlCoreService<T> listService, bool keepPreviousHighlights = false);
        ObservableCollection<T> SplitWallsOfRooms
            (ICollection<T> roomItemsWithChildren, IWallFinishesCreationData operationData, ListControlCoreService<T> listService);
        /// <summary>
        /// usedModelCurvesIds is an out List&lt;long&gt; placed before listService; it must be
        /// assigned on every normal return and is separate from the returned collection.
        /// </summary>
        ObservableCollection<T> CreateObjectsFromLines
            (ICollection<T> selectedItems, LinesListingData listingData, IWallsByLinesCreationData operationData, out List<long> usedModelCurvesIds, ListControlCoreService<T> listService);

        List<T> CreateRooms
            (ICollection<T> wallItems, IRoomsCreationData operationData, ListControlCoreService<T> listService);

        ObservableCollection<T> SetWallFunctionsForRooms
            (ICollection<T> roomItems, IWallTypeAdjustmentData operationData, ListControlCoreService<T> listService);
        /// <summary>
        /// requiredFunction is a nullable TargetSide, so callers may pass null as well as an enum
        /// value; how null is handled is left to the implementation.
        /// </summary>
        ObservableCollection<T> SetWallFunctionsByDemand
            (ICollection<T> allWallItems, TargetSide? requiredFunction, ListControlCoreService<T> listService);
        
        // creation.
        ObservableCollection<T> CreateWallsFromRoomLines
            (ICollection<T> roomItemsWithCheckedBoundaries, IWallsCreationData operationData, bool setFinishesForCreatedWalls, ListControlCoreService<T> listService);
        /// <summary>
        /// Unlike CreateWallsFromRoomLines above, this takes no setFinishesForCreatedWalls flag.
        /// </summary>
        ObservableCollection<T> CreateWallsFromRooms
            (ICollection<T> selectedRoomItems, IWallsCreationData operationData, ListControlCoreService<T> listService);
        void CreateWallsFromBoundaries
            (ICollection<T> selectedBoundaryItems, IWallsCreationData operationData, ListControlCoreService<T> listService);
        /// <summary>
        /// Takes no item collection, only IWallFinishesCreationData and the list service.
        /// </summary>
        void CreateWallsFromRoomBoundaries
            (IWallFinishesCreationData operationData, ListControlCoreService<T> listService);

        // splitting.
        void SplitWalls
            (ICollection<T> selectedWallItems, IWallsSplitData operationData, ListControlCoreService<T> listService);
        
        // finishing.
        ObservableCollection<T> ApplyFinishings
            (ICollection<T> itemsList, IWallFinishesCreationData operationData, ListControlCoreService<T> listService);

        // profiles.
        void AddProfileToWalls
            (bool isRoomsOperation, ICollection<T> selectedWallItems, IProfilesCreationData operationData, ListControlCoreService<T> listService);

        // line conversion.
        ObservableCollection<T> ConvertLines
            (ICollection<T> selectedLineItems, LinesListingData listingData, ILinesConversionData operationData, ListControlCoreService<T> listService);

        // join.
        void ChangeWallsJoinType
            (ICollection<T> wallItems, IWallsJoinTypeChangeData operationData, ListControlCoreService<T> listService);
        
        // heights.
        List<T> SetDivisionGroupsForDividingElements
            (bool isAdditionOperation, ICollection<T> dividingItems, IWallHeightAdjustmentData operationData, ListControlCoreService<T> listService);
        /// <summary>
        /// Takes no operation data, unlike SetDivisionGroupsForDividingElements above, which shares
        /// its name with the IPartsOperation member but takes IWallHeightAdjustmentData.
        /// </summary>
        void AdjustWallsHeightByDividingElements
            (ICollection<T> dividingItems, ListControlCoreService<T> listService);
        void CreateWallParts
            (ICollection<T> selectedWallItems, ListControlCoreService<T> listService);
        void DeleteWallTypes
            (ICollection<T> wallTypeItems, ListControlCoreService<T> listService);
    }
}
