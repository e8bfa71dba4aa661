/*
 * Coordinates a view that holds a list control, a listing component and an operation component.
 * SetComponents builds both components through the app's view initializer, then calls
 * SetCollections. SetCollections refreshes the retriever for the union of both components'
 * categories, updates global parameters and pushes the new collections into each component, all
 * while the main container is disabled. SetInitialValues and ResetToInitialState restore component
 * defaults, and the reset also resizes the main window.
 */
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Services.Features.Base;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Services.Lists;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services;
using System.Linq;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Resources.Strings;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using System.Collections.Generic;
using MelriZa.Enums;

namespace MelriZa.Services.Features;

public class SolidsViewCoreService<T> : BaseViewCoreService, IMainControlCoreService
    where T : BimListItem<T>, IListItem<T>, new()
{

    // References
    private readonly ISolidsView<T> view;
    private readonly ListControlCoreService<T> listService;

    public SolidsViewCoreService(IApp app, ISolidsView<T> solidsView) : base(app)
    {
        view = solidsView;
        // The view's list control must already exist when this service is built, or this line
        // throws.
        listService = view.ListControl.Service;
    }

    public void SetInitialValues()
    {
        ((IListControl)view.ListControl)?.SetListInitialValues(StatusStrings.Generic, true);
        view.ListingComponent?.GetService()?.SetInitialValues();
        view.OperationComponent?.GetService()?.SetInitialValues();
    }

    public void ResetToInitialState()
    {
        SetInitialValues();

        // The window is resized only when both the view's default settings and the main window are
        // present; otherwise only the component values are reset.
        if (view.DefaultWindowSettings != null)
        {
            if (App.StateManager?.MainWindow != null)
            {
                App.StateManager.MainWindow.Width = view.DefaultWindowSettings.WindowWidth;
                App.StateManager.MainWindow.Height = view.DefaultWindowSettings.WindowHeight;
            }
        }
    }

    public void SetCollections(bool selectFirstOrDefault = false)
    {
        // Both components are needed. If either is missing, nothing is retrieved and the container
        // is never disabled.
        if (view?.ListingComponent == null || view?.OperationComponent == null)
            return;

        // Disabling Container main to prevent multiple events from SelectionChanged from listing Component and solid Operation Component
        App.StateManager?.DisableMainContainer();
        try
        {

        bool includeLinks = view.ListingComponent?.GetData()?.IncludeLinkedModels ?? false;
        IListingComponentCoreService listingService = view?.ListingComponent?.GetService();
        IOperationComponentCoreService operationService = view?.OperationComponent?.GetService();

        // Union drops duplicates, so a category requested by both components is retrieved once.
        IEnumerable<RetrievalCategory> categories = listingService?.GetCategories()
                                                                ?.Union(operationService?.GetCategories());

        // Updating collectors
        App.Retriever.UpdateCollectionsByCategories(categories, includeLinks);
        // Collectors and parameters are updated before any component reads its collections below.
        App.ParametersManager.UpdateGlobalParameters();

        // Setting collections 
        listingService?.SetCollections(selectFirstOrDefault, false);
        // The listing component gets its collections first, and only after both are set are the
        // listing data property values filled in.
        operationService?.SetCollections(selectFirstOrDefault, false);

        // Setting Properties Values of Listing Data if Any
        operationService?.SetPropertiesValueOfListingData();

        }
        finally
        {
            // Re-enabling main container during selection changes
            App.StateManager?.EnableMainContainer();
        }
    }

    public void ExportToCSV() => ExportItemsToCSV<T>(view.ListControl.Data, false);
    
    public void SetComponents()
    {
        // Getting list items and solids components associated with this view
        view.ListingComponent = App.ViewInitializer.InitializeListingComponent<ISolidsElementsListingComponent<T>, T>(view);
        view.OperationComponent = App.ViewInitializer.InitializeOperationComponent<ISolidsOperationComponent<T>, T>(view);

        // Built components get their collections at once, with no request to select the first
        // item.
        SetCollections(false);
    }
}
