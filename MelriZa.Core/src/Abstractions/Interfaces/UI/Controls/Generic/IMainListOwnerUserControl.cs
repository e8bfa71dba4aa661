/*
 * Main control that owns lists of item type T, combining IListOwnerView with IMainUserControl. It
 * holds the typed list control and settable listing and operation components.
 */
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;



namespace MelriZa.Abstractions.Interfaces.UI.Controls.Generic
{
    public interface IMainListOwnerUserControl<T> : IListOwnerView, IMainUserControl where T : IListItem<T>, new()
    {
        IListControl<T> ListControl { get; }

        IListingComponent ListingComponent { get; set; }
        IOperationComponent OperationComponent { get; set; }
    }
}
