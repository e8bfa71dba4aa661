/*
 * Generic over a list item type T, yet T appears in none of the members. Every method takes the
 * same XpressData and a ListControlCoreService<RoomItem>, and only BuildWalls also takes an
 * explicit collection of selected RoomItem values.
 */
using System.Collections.Generic;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Tree.Items;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services.Lists;

namespace MelriZa.Abstractions.Interfaces.Services.Host.Operations
{
    public interface IBuildModelOperation<T> : IHostOperation where T : BimListItem<T>, IListItem<T>, new()
    {
        void BuildWalls(ICollection<RoomItem> selectedRoomItems, XpressData operationData, ListControlCoreService<RoomItem> listService);
        void BuildFinishToWalls(XpressData operationData, ListControlCoreService<RoomItem> listService);
        void BuildFinishingWalls(XpressData operationData, ListControlCoreService<RoomItem> listService);
        /// <summary>
        /// BuildFloors and BuildCeilings add a required useCoreWalls flag ahead of the shared
        /// operation data.
        /// </summary>
        void BuildFloors(bool useCoreWalls, XpressData operationData, ListControlCoreService<RoomItem> listService);
        void BuildCeilings(bool useCoreWalls, XpressData operationData, ListControlCoreService<RoomItem> listService);
        void BuildDoors(XpressData operationData, ListControlCoreService<RoomItem> listService);
        void BuildWindows(XpressData operationData, ListControlCoreService<RoomItem> listService);
        void JoinGeometries(XpressData operationData, ListControlCoreService<RoomItem> listService);
        void BuildParts(XpressData operationData, ListControlCoreService<RoomItem> listService);
    }
}
