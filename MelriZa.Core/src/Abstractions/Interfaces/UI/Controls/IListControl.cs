/*
 * Non-generic list control contract that lets owners handle lists of any item type. It links to
 * the app, the owner view and the tree list, and exposes untyped data and service, initial-value
 * setup and unselecting.
 */
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.List;
using MelriZa.Abstractions.Interfaces.Services.Lists;

namespace MelriZa.Abstractions.Interfaces.UI.Controls
{
    public interface IListControl : IView
    {
        IApp App { get; }

        IListOwnerView OwnerView { get; set; }

        ITreeList TreeList { get; set; }

        void SetListInitialValues(string defaultDisplayMessage, bool fireUpdate = true);

        IListControlData GetData();

        IListControlService GetService();

        void UnselectItems();
    }
}
