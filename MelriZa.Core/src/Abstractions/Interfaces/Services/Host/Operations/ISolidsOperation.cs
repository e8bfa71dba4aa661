/*
 * Declares a single operation over T items with ISolidsOperationData and a
 * ListControlCoreService<T>, reporting its outcome only through a bool return.
 */
using System.Collections.Generic;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services.Lists;

namespace MelriZa.Abstractions.Interfaces.Services.Host.Operations
{
    public interface ISolidsOperation<T> : IHostOperation where T : BimListItem<T>, IListItem<T>, new()
    {
        bool PerformOperation
            (ICollection<T> items, ISolidsOperationData operationData, ListControlCoreService<T> listService);
    }
}
