/*
 * Creates the UI pieces: features, listing and operation components bound to a list owner view,
 * windows, pages, custom dialogs and a loading window. The generic methods return the exact type
 * requested, which must be a class implementing the matching UI interface.
 */
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Pages;
using MelriZa.Abstractions.Interfaces.UI.Windows;
using MelriZa.Model.Dtos.UI;
using MelriZa.Model.Tree.Items.Generic;

namespace MelriZa.Abstractions.Interfaces.Services
{
    /// <summary>
    /// Namespace for the application basis services.
    /// The IViewInitializer manages the initialization of the views and pages used on application.
    /// </summary>
    public interface IViewInitializer
    {
        T InitializeFeature<T>()
            where T : class, IMainUserControl;
        
        /// <summary>
        /// T1 must derive from BimListItem&lt;T1&gt;, implement the generic IListItem&lt;T1&gt; and
        /// have a parameterless constructor. This fixes the component's item type at the call site
        /// and lets the implementation create items with new T1().
        /// </summary>
        T InitializeListingComponent<T, T1>(IListOwnerView listOwnerView)
            where T : class, IListingComponent
            where T1 : BimListItem<T1>, IListItem<T1>, new();
        
        T InitializeOperationComponent<T, T1>(IListOwnerView listOwnerView)
            where T : class, IOperationComponent
            where T1 : BimListItem<T1>, IListItem<T1>, new();
        
        T InitializeWindow<T>()
            where T : class, IWindow;
        
        T InitializePage<T>()
            where T : class, IPage;
        
        ICustomDialog InitializeCustomDialog(CustomDialogData dialogData);
        
        IWindow InitializeLoadingWindow(string displayText);
    }
}
