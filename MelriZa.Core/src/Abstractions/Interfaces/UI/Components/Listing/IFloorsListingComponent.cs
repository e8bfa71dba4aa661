/*
 * Floor listing component adding typed FloorsListingData and a
 * FloorsListingComponentCoreService<T>. T must derive from BimListItem<T>, implement IListItem<T>
 * and have a parameterless constructor.
 */
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Dtos.Features.Listing;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services.Features.Listing;

namespace MelriZa.Abstractions.Interfaces.UI.Components.Listing
{
    public interface IFloorsListingComponent<T> : IListingComponent where T : BimListItem<T>, IListItem<T>, new()
    {
        new FloorsListingData Data { get; }

        new FloorsListingComponentCoreService<T> Service { get; }
    }
}
