/*
 * Declares part editing over T items, with every member taking a ListControlCoreService<T>. Most
 * also take IPartsEditionData; the two merge methods take none and report only through a bool
 * return. The three DivideAndExclude variants differ in input (dividing items, part items, or none
 * for picking), and each returns a List<T> together with an out hasFailed flag.
 */
using System.Collections.Generic;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services.Lists;

namespace MelriZa.Abstractions.Interfaces.Services.Host.Operations
{
    public interface IPartsOperation<T> : IHostOperation where T : BimListItem<T>, IListItem<T>, new()
    {
        /// <summary>
        /// Shares its name and first two parameters with the IWallsOperation member and differs
        /// only in taking IPartsEditionData.
        /// </summary>
        List<T> SetDivisionGroupsForDividingElements
            (bool isAdditionOperation, ICollection<T> dividingItems, IPartsEditionData operationData, ListControlCoreService<T> listService);
        
        List<T> DivideAndExcludePartsByDividingElements
            (ICollection<T> dividingItems, IPartsEditionData operationData, out bool hasFailed, ListControlCoreService<T> listService);
        List<T> DivideAndExcludePartsByOffset
            (ICollection<T> partItems, IPartsEditionData operationData, out bool hasFailed, ListControlCoreService<T> listService);
        List<T> DivideAndExcludePartsByPicking
            (IPartsEditionData operationData, out bool hasFailed, ListControlCoreService<T> listService);
        List<T> OffsetPartsFacesByPicking
            (IPartsEditionData operationData, ListControlCoreService<T> listService);
        void OffsetPartsFaces
            (ICollection<T> partItems, IPartsEditionData operationData, ListControlCoreService<T> listService);

        bool MergePartsByPicking(ListControlCoreService<T> listService);
        bool MergePartsByFiltering(ICollection<T> partItems, ListControlCoreService<T> listService);
    }
}
