/*
 * Declares three operations over T items, each ending with a ListControlCoreService<T>.
 * CreateHorizontalElementsForRooms and CreateSills share IHorizontalElemsCreationData, and only
 * the first returns an ObservableCollection<T>. MergeFloorsByFrames takes frame items and no
 * operation data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services.Lists;

namespace MelriZa.Abstractions.Interfaces.Services.Host.Operations
{
    public interface IHorizontalElemsOperation<T> : IHostOperation where T : BimListItem<T>, IListItem<T>, new()
    {
        ObservableCollection<T> CreateHorizontalElementsForRooms
            (ICollection<T> selectedRoomItems, IHorizontalElemsCreationData operationData, ListControlCoreService<T> listService);
        void CreateSills
            (ICollection<T> selectedFrameItems, IHorizontalElemsCreationData operationData, ListControlCoreService<T> listService);
        void MergeFloorsByFrames
            (ICollection<T> frameItems, ListControlCoreService<T> listService);
    }
}
