/*
 * Declares one void operation that takes T items and a ListControlCoreService<T>, with no
 * operation data argument.
 */
using System.Collections.Generic;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services.Lists;

namespace MelriZa.Abstractions.Interfaces.Services.Host.Operations
{
    public interface IPatternsOperation<T> : IHostOperation where T : BimListItem<T>, IListItem<T>, new()
    {
        void AlignPatterns
            (ICollection<T> items, ListControlCoreService<T> listService);
    }
}
