/*
 * Declares two queries that both take retrieved T items plus IInteractionCheckData and return an
 * ICollection<T>; neither takes a ListControlCoreService.
 */
using System.Collections.Generic;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Tree.Items.Generic;

namespace MelriZa.Abstractions.Interfaces.Services.Host.Operations
{
    public interface IInteractionChecker<T> : IHostOperation where T : BimListItem<T>, IListItem<T>, new()
    {
        ICollection<T> GetIntersectingOrCanCutItems
        (ICollection<T> retrievedElementItems, IInteractionCheckData operationData);
        ICollection<T> GetJoinedOrCuttingItems
            (ICollection<T> retrievedElementItems, IInteractionCheckData operationData);
    }
}
