/*
 * Boundary listing component: IListingComponent plus typed BoundariesListingData and a
 * BoundariesListingComponentCoreService<T>. Unlike the operation components, it declares no owning
 * list control.
 */
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Dtos.Features.Listing;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services.Features.Listing;

namespace MelriZa.Abstractions.Interfaces.UI.Components.Listing
{
    public interface IBoundariesListingComponent<T> : IListingComponent where T : BimListItem<T>, IListItem<T>, new()
    {
        new BoundariesListingData Data { get; }

        new BoundariesListingComponentCoreService<T> Service { get; }
    }
}
