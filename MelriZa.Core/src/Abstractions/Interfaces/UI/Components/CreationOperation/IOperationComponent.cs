/*
 * Base contract for operation components: each reports its list owner and its data and service as
 * interface types, and is notified through OnListUpdate.
 */
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Services;

namespace MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation
{
    public interface IOperationComponent : IView
    {
        IListOwnerView ListOwner { get; }

        IOperationData GetData();

        IOperationComponentCoreService GetService();

        void OnListUpdate();
    }
}
