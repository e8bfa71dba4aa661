/*
 * Drives a creation view by turning its two selections, the kind of element to create and the
 * source element to read from, into a listing component and an operation component.
 * SetAvailableSourceElements offers the source choices that fit the chosen creation. SetComponents
 * builds both components from the two selections and then reloads their data through
 * SetCollections. SetCollections merges the categories both components need, refreshes the
 * app-wide retriever and global parameters once, and only then lets each component rebuild its own
 * collections. State lives on the injected view and the shared App services, and the list control
 * service is captured once at construction.
 */
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Services.Lists;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services.Features.Base;
using System.Linq;
using MelriZa.Resources.Strings;
using MelriZa.Enums;
using MelriZa.Enums.MainStructure;

namespace MelriZa.Services.Features
{
    /// <summary>
    /// T is the list item type shown in the view's list; it must derive from BimListItem&lt;T&gt;,
    /// implement IListItem&lt;T&gt; and have a parameterless constructor, and the same T is passed
    /// to every component the view initializer builds.
    /// </summary>
    public class CreationViewCoreService<T> : BaseViewCoreService, IMainControlCoreService
        where T : BimListItem<T>, IListItem<T>, new()
    {
        /// <summary>
        /// The view being driven; every selection, component and data object this service reads or
        /// replaces hangs off it.
        /// </summary>
        private readonly ICreationView<T> view;
        /// <summary>
        /// Taken from view.ListControl.Service in the constructor, so a list control swapped in
        /// later is not seen by SetComponents.
        /// </summary>
        private readonly ListControlCoreService<T> listService;

        /// <summary>
        /// view.ListControl is dereferenced without a null check, so the view must already have its
        /// list control when this service is created.
        /// </summary>
        public CreationViewCoreService(IApp app, ICreationView<T> creationView) : base(app)
        {
            this.view = creationView;
            this.listService = view.ListControl.Service;
        }

        /// <summary>
        /// Resets the list header with the generic status text and lets each existing component
        /// reset itself; a missing component or service is skipped by the null-conditional calls.
        /// </summary>
        public void SetInitialValues()
        {
            // List Header
            view.ListControl?.SetListInitialValues(StatusStrings.Generic, true);

            // Components
            view.ListingComponent?.GetService()?.SetInitialValues();
            view.OperationComponent?.GetService()?.SetInitialValues();
        }

        /// <summary>
        /// Restores initial values first, then returns the main window to the view's default size;
        /// nothing is resized when there are no default settings or no main window.
        /// </summary>
        public void ResetToInitialState()
        {
            SetInitialValues();

            if (view.DefaultWindowSettings is not null)
            {
                if (App.StateManager?.MainWindow is not null)
                {
                    App.StateManager.MainWindow.Width = view.DefaultWindowSettings.WindowWidth;
                    App.StateManager.MainWindow.Height = view.DefaultWindowSettings.WindowHeight;
                }
            }
        }

        public void SetCollections(bool selectFirstOrDefault = false)
        {
            // Nothing is reloaded, and the main container is not disabled, unless both components
            // exist and neither the source selection nor the creation selection is None.
            if (view?.ListingComponent is null || view?.OperationComponent is null || view?.Data?.SourceElements == SourceElements.None || view?.Data?.Creation == Creation.None)
            {
                return;
            }

            // The main container stays disabled while collections reload and is enabled again
            // once the reload ends, whether or not anything below throws.
            App.StateManager?.DisableMainContainer();
            try
            {
            // Linked models are included only when the listing data says so; missing listing data
            // counts as false.
            bool includeLinkedGeometry = view.ListingComponent?.GetData()?.IncludeLinkedModels ?? false;

            IListingComponentCoreService listingComponentService = view?.ListingComponent?.GetService();
            IOperationComponentCoreService operationComponentService = view?.OperationComponent?.GetService();

            // Union merges both category sets and drops duplicates, so categories A,B from the
            // listing and B,C from the operation give one retrieval of A,B,C.
            var retrievalCategories = listingComponentService?.GetCategories()?.Union(operationComponentService?.GetCategories());
            // The retriever and global parameters are refreshed once, before either component
            // rebuilds, so both components reload after the shared update.
            App.Retriever.UpdateCollectionsByCategories(retrievalCategories, includeLinkedGeometry);
            App.ParametersManager.UpdateGlobalParameters();

            // Listing Component
            listingComponentService?.SetCollections(selectFirstOrDefault, false);

            // Operation Component
            operationComponentService?.SetCollections(selectFirstOrDefault, false);

            // Runs last, after the listing and operation components have both reloaded their
            // collections.
            operationComponentService?.SetPropertiesValueOfListingData();

            }
            finally
            {
                App.StateManager?.EnableMainContainer();
            }

        }

        /// <summary>
        /// Exports the items currently held in the list control's data.
        /// </summary>
        public void ExportToCSV() => this.ExportItemsToCSV(view.ListControl.Data);

        /// <summary>
        /// Fills AvailableSourceElements for the current creation kind; each list starts with None.
        /// </summary>
        public void SetAvailableSourceElements()
        {
            // Ceiling creation is refused on hosts whose version number is below 2022: an info
            // dialog is shown, Creation is reset to None and the method returns before
            // AvailableSourceElements changes, so the earlier list remains.
            if (App.HostInfo.VersionNumber < 2022 && view.Data.Creation == Creation.Ceilings)
            {
                App.DialogLauncher?.ShowOkDialog(MessageStrings.CeilingCreationNotPossibleVersion, DialogType.Info);
                view.Data.Creation = Creation.None;
                return;
            }

            // Available Source Elements
            switch (view.Data.Creation)
            {
                case Creation.Walls:
                    view.Data.AvailableSourceElements = new()
                    {
                        SourceElements.None,
                        SourceElements.Lines,
                        SourceElements.Rooms
                    };
                    break;
                case Creation.Rooms:
                    view.Data.AvailableSourceElements = new()
                    {
                        SourceElements.None,
                        SourceElements.Walls
                    };
                    break;
                case Creation.WallFinishes:
                    view.Data.AvailableSourceElements = new()
                    {
                        SourceElements.None,
                        SourceElements.Boundaries,
                        SourceElements.Rooms,
                        SourceElements.LooseWalls
                    };
                    break;
                case Creation.Floors:
                    view.Data.AvailableSourceElements = new()
                    {
                        SourceElements.None,
                        SourceElements.Rooms,
                        SourceElements.Frames,
                    };
                    break;
                case Creation.Ceilings:
                    view.Data.AvailableSourceElements = new()
                    {
                        SourceElements.None,
                        SourceElements.Rooms,
                    };
                    break;
                case Creation.Frames:
                    view.Data.AvailableSourceElements = new()
                    {
                        SourceElements.None,
                        SourceElements.Walls
                    };
                    break;
                case Creation.Profiles:
                    view.Data.AvailableSourceElements = new()
                    {
                        SourceElements.None,
                        SourceElements.Rooms,
                        SourceElements.Walls
                    };
                    break;
                // Any creation kind without its own case, including None, offers only None.
                default:
                    view.Data.AvailableSourceElements = new()
                    {
                        SourceElements.None
                    };
                    break;

            }
        }

        /// <summary>
        /// Builds the listing component from SourceElements and the operation component from
        /// Creation, then reloads their data; a selection with no case here, such as None, leaves
        /// that component as it was.
        /// </summary>
        public void SetComponents()
        {
            // Create the Listing Component based on the operation and the previous variables
            // Components
            switch (view.Data.SourceElements)
            {
                case SourceElements.Lines:
                    view.ListingComponent = App.ViewInitializer.InitializeListingComponent<ILinesListingComponent<T>, T>(view);
                    break;
                case SourceElements.Rooms:
                    view.ListingComponent = App.ViewInitializer.InitializeListingComponent<IRoomsListingComponent<T>, T>(view);
                    break;
                case SourceElements.Walls:
                    view.ListingComponent = App.ViewInitializer.InitializeListingComponent<IWallsListingComponent<T>, T>(view);
                    break;
                case SourceElements.LooseWalls:
                    view.ListingComponent = App.ViewInitializer.InitializeListingComponent<ILooseWallsListingComponent<T>, T>(view);
                    break;
                case SourceElements.Boundaries:
                    view.ListingComponent = App.ViewInitializer.InitializeListingComponent<IBoundariesListingComponent<T>, T>(view);
                    break;
                case SourceElements.Frames:
                    view.ListingComponent = App.ViewInitializer.InitializeListingComponent<IFramesListingComponent<T>, T>(view);
                    break;
            }

            switch (view.Data.Creation)
            {
                case Creation.Walls:
                    view.OperationComponent = App.ViewInitializer.InitializeOperationComponent<IWallsCreationComponent<T>, T>(view);
                    break;
                case Creation.Rooms:
                    view.OperationComponent = App.ViewInitializer.InitializeOperationComponent<IRoomsCreationComponent<T>, T>(view);
                    break;
                case Creation.WallFinishes:
                    view.OperationComponent = App.ViewInitializer.InitializeOperationComponent<IWallFinishesCreationComponent<T>, T>(view);
                    break;
                case Creation.Floors:
                    view.OperationComponent = App.ViewInitializer.InitializeOperationComponent<IFloorsCreationComponent<T>, T>(view);
                    break;
                case Creation.Ceilings:
                    view.OperationComponent = App.ViewInitializer.InitializeOperationComponent<ICeilingsCreationComponent<T>, T>(view);
                    break;
                case Creation.Frames:
                    view.OperationComponent = App.ViewInitializer.InitializeOperationComponent<IFramesCreationComponent<T>, T>(view);
                    break;
                case Creation.Profiles:
                    view.OperationComponent = App.ViewInitializer.InitializeOperationComponent<IProfilesCreationComponent<T>, T>(view);
                    break;

            }

            // Called with selectFirstOrDefault false; SetCollections returns early unless both
            // components exist and both selections are set.
            SetCollections();

            // Set the ListLevel
            listService?.ChangeListLevel(ListLevel.One, true); // Always one item
        }
    }
}
