using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Tree.Items.Generic;

namespace MelriZa.Abstractions.Interfaces.UI.Components.Listing
{
    /// <summary>
    /// Listing panel for loose walls; it shares data and service with the walls listing.
    /// </summary>
    public interface ILooseWallsListingComponent<T> : IWallsListingComponent<T> where T : BimListItem<T>, IListItem<T>, new()
    {
    }
}
