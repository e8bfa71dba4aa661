/*
 * Solids element listing component. It shares SolidsListingAndOperationData with the solids
 * operation component and adds its own SolidsElementsListingComponentCoreService<T>.
 */
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services.Features.Listing;

namespace MelriZa.Abstractions.Interfaces.UI.Components.Listing
{
    public interface ISolidsElementsListingComponent<T> : IListingComponent where T : BimListItem<T>, IListItem<T>, new()
    {
        new SolidsListingAndOperationData Data { get; }

        new SolidsElementsListingComponentCoreService<T> Service { get; }
    }
}
