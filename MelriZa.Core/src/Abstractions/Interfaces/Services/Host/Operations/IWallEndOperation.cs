/*
 * GetWallsWithLooseEnd selects by a wall type name and two flags and takes no list service. Both
 * Create methods take a wall type name and a ListControlCoreService<T>, and the filtering one adds
 * selected items and the loose-end flag.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services.Lists;

namespace MelriZa.Abstractions.Interfaces.Services.Host.Operations
{
    public interface IWallEndOperation<T> : IHostOperation where T : BimListItem<T>, IListItem<T>, new()
    {
        ObservableCollection<T> GetWallsWithLooseEnd
            (string selectedInstancedWallTypeName, bool isLooseByLowerOrHigherWalls, bool includeLinkedModels );
        void CreateCoverWallByPicking
            (string selectedRevestWallTypeName, ListControlCoreService<T> listService);
        void CreateCoverWallByFiltering
            (ICollection<T> selectedWallItems, string selectedRevestWallTypeName, bool isLooseByLowerOrHigherWalls, ListControlCoreService<T> listService);
    }
}
