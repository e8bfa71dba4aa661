/*
 * A view owning list controls that can enumerate and clear them, accept list-update calls from a
 * view, and expose its listing component.
 */
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using System.Collections.Generic;

namespace MelriZa.Abstractions.Interfaces.UI
{
    public interface IListOwnerView : IView
    {
        IEnumerable<IListControl> GetListControls();

        void ClearListControlsValue();

        void ListUpdate(IView listControl);

        IListingComponent ListingComponent { get; }
    }
}
