/*
 * Base contract for listing components: list owner, untyped data and service, and an OnListUpdate
 * hook, with the same shape as IOperationComponent.
 */
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Services;

namespace MelriZa.Abstractions.Interfaces.UI.Components.Listing
{
    public interface IListingComponent : IView
    {
        IListOwnerView ListOwner { get; }

        IListingData GetData();

        IListingComponentCoreService GetService();

        void OnListUpdate();
    }
}
