/*
 * Drives an edition view by turning its source element selection and edition selection into a
 * listing component and an operation component. The constructor fixes the source elements offered,
 * SetAvailableEditions narrows the editions to those that fit the chosen source, and SetComponents
 * builds both components before reloading their data through SetCollections. SetCollections merges
 * the categories the components need, refreshes the app-wide retriever and global parameters once,
 * then lets each component rebuild its collections. Unlike the creation flow, a view may run with
 * no listing component: the WallTypes source sets it to null and SetCollections still proceeds
 * with the operation component alone.
 */
using System.Linq;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services.Features.Base;
using MelriZa.Services.Lists;
using MelriZa.Resources.Strings;
using MelriZa.Enums;
using MelriZa.Enums.MainStructure;

namespace MelriZa.Services.Features
{
    /// <summary>
    /// T is the list item type shown in the view; it must derive from BimListItem&lt;T&gt;,
    /// implement IListItem&lt;T&gt; and have a parameterless constructor, and it is passed on to
    /// every component built for the view.
    /// </summary>
    public class EditionViewCoreService<T> : BaseViewCoreService, IMainControlCoreService where T : BimListItem<T>, IListItem<T>, new()
    {
        private readonly IEditionView<T> view;
        /// <summary>
        /// Captured from view.ListControl.Service at construction and used to set the list level
        /// after the components change.
        /// </summary>
        private readonly ListControlCoreService<T> listService;

        /// <summary>
        /// view.ListControl and view.Data are dereferenced without null checks, so both must exist
        /// before this service is created.
        /// </summary>
        public EditionViewCoreService(IApp app, IEditionView<T> editionView) : base(app)
        {
            view = editionView;
            listService = view.ListControl.Service;

            // The available source elements are set because the constructor is not in charge of
            // assigning the values via buttons
            view.Data.AvailableSourceElements = new()
            {
                SourceElements.None,
                SourceElements.Lines,
                SourceElements.Walls,
                SourceElements.WallsFromRooms,
                SourceElements.Frames,
                SourceElements.Floors,
                SourceElements.Parts,
                SourceElements.HatchPatterns,
                SourceElements.WallTypes
            };
        }

        /// <summary>
        /// Resets the list header with the generic status text and lets whichever components exist
        /// reset themselves.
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
        /// Restores initial values, then resizes the main window to the view's default width and
        /// height when both the settings and the window are available.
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
            // Unlike the creation flow, a missing listing component does not stop the reload; only
            // a missing operation component, or a source or edition selection of None, returns
            // early before the container is disabled.
            if (view?.OperationComponent is null || view?.Data?.SourceElements == SourceElements.None || view?.Data?.Edition == Edition.None)
            {
                return;
            }

            // The main container stays disabled while collections reload and is enabled again
            // once the reload ends, whether or not anything below throws.
            App.StateManager?.DisableMainContainer();
            try
            {
            // With no listing component, as for WallTypes, linked models are not included.
            bool includeLinkedGeometry = view.ListingComponent?.GetData()?.IncludeLinkedModels ?? false;

            IListingComponentCoreService listingComponentService = view?.ListingComponent?.GetService();
            IOperationComponentCoreService operationComponentService = view?.OperationComponent?.GetService();

            // With no listing component, such as for WallTypes, only the operation component's
            // categories are passed to the retriever.
            var retrievalCategories = listingComponentService?.GetCategories()?.Union(operationComponentService?.GetCategories()) ?? operationComponentService?.GetCategories();
            // Refreshed once, before either component reloads, so both rebuild after the shared
            // retrieval and parameter update.
            App.Retriever.UpdateCollectionsByCategories(retrievalCategories, includeLinkedGeometry);
            App.ParametersManager.UpdateGlobalParameters();

            // Listing Component
            listingComponentService?.SetCollections(selectFirstOrDefault, false);

            // Operation Component
            operationComponentService?.SetCollections(selectFirstOrDefault, false);

            // Runs last, after both components have reloaded their collections.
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
        /// Sets AvailableEditions for the current source element; every list starts with None, and
        /// a source with no case, including None, offers only None.
        /// </summary>
        public void SetAvailableEditions()
        {
            switch (view.Data.SourceElements)
            {
                // Available Edition for each source element
                case SourceElements.Lines:
                    view.Data.AvailableEditions = new()
                    {
                        Edition.None,
                        Edition.Convert,
                    };
                    break;
                case SourceElements.Walls:
                    view.Data.AvailableEditions = new()
                    {
                        Edition.None,
                        Edition.Split,
                        Edition.ChangeJoinType,
                        Edition.AdjustTypeToFunction,
                        Edition.AdjustHeight
                    };
                    break;
                case SourceElements.WallsFromRooms:
                    view.Data.AvailableEditions = new()
                    {
                        Edition.None,
                        Edition.AdjustTypeToFunction
                    };
                    break;
                case SourceElements.Frames:
                    view.Data.AvailableEditions = new()
                    {
                        Edition.None,
                        Edition.ChangePosition
                    };
                    break;
                case SourceElements.Floors:
                    view.Data.AvailableEditions = new()
                    {
                        Edition.None,
                        Edition.TileMerge
                    };
                    break;
                case SourceElements.Parts:
                    view.Data.AvailableEditions = new()
                    {
                        Edition.None,
                        Edition.EditByDividingElements,
                        Edition.EditByMaterial
                    };
                    break;
                case SourceElements.HatchPatterns:
                    view.Data.AvailableEditions = new()
                    {
                        Edition.None,
                        Edition.Align
                    };
                    break;
                // WallTypes, which gets no listing component in SetComponents, offers only Delete.
                case SourceElements.WallTypes:
                    view.Data.AvailableEditions = new()
                    {
                        Edition.None,
                        Edition.Delete
                    };
                    break;
                default:
                    view.Data.AvailableEditions = new()
                    {
                        Edition.None
                    };
                    break;
            }
        }

        /// <summary>
        /// Builds the listing component from SourceElements and the operation component from
        /// Edition, then reloads data; a selection with no case, such as None, leaves that
        /// component unchanged.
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
                case SourceElements.Walls:
                    view.ListingComponent = App.ViewInitializer.InitializeListingComponent<IWallsListingComponent<T>, T>(view);
                    break;
                // WallsFromRooms is listed with the rooms listing component rather than a walls
                // one.
                case SourceElements.WallsFromRooms:
                    view.ListingComponent = App.ViewInitializer.InitializeListingComponent<IRoomsListingComponent<T>, T>(view);
                    break;
                case SourceElements.Frames:
                    view.ListingComponent = App.ViewInitializer.InitializeListingComponent<IFramesListingComponent<T>, T>(view);
                    break;
                case SourceElements.Floors:
                    view.ListingComponent = App.ViewInitializer.InitializeListingComponent<IFramesListingComponent<T>, T>(view); // Floors use the same listing component than Frames
                    break;
                case SourceElements.Parts:
                    view.ListingComponent = App.ViewInitializer.InitializeListingComponent<IPartsListingComponent<T>, T>(view);
                    break;
                case SourceElements.HatchPatterns:
                    // Hatch patterns are listed with the general elements listing component.
                    view.ListingComponent = App.ViewInitializer.InitializeListingComponent<IElementsListingComponent<T>, T>(view);
                    break;
                case SourceElements.WallTypes:
                    // WallTypes has no listing component, so SetCollections reloads the operation
                    // component alone and takes only its categories.
                    view.ListingComponent = null;
                    break;
            }

            // Edition.None has no case, so an edition reset to None keeps the previous operation
            // component; SetCollections then returns early because the edition is None.
            switch (view.Data.Edition)
            {
                case Edition.Convert:
                    view.OperationComponent = App.ViewInitializer.InitializeOperationComponent<ILinesConversionComponent<T>, T>(view);
                    break;
                case Edition.Split:
                    view.OperationComponent = App.ViewInitializer.InitializeOperationComponent<IWallsSplitComponent<T>, T>(view);
                    break;
                case Edition.ChangeJoinType:
                    view.OperationComponent = App.ViewInitializer.InitializeOperationComponent<IWallsJoinTypeChangeComponent<T>, T>(view);
                    break;
                case Edition.AdjustTypeToFunction:
                    view.OperationComponent = App.ViewInitializer.InitializeOperationComponent<IWallTypeAdjustmentComponent<T>, T>(view);
                    break;
                case Edition.AdjustHeight:
                    view.OperationComponent = App.ViewInitializer.InitializeOperationComponent<IWallHeightAdjustmentComponent<T>, T>(view);
                    break;
                case Edition.ChangePosition:
                    view.OperationComponent = App.ViewInitializer.InitializeOperationComponent<IFramesEditionComponent<T>, T>(view);
                    break;
                // EditByDividingElements and EditByMaterial both build the same parts edition
                // component type.
                case Edition.EditByDividingElements:
                    view.OperationComponent = App.ViewInitializer.InitializeOperationComponent<IPartsEditionComponent<T>, T>(view);
                    break;
                case Edition.EditByMaterial:
                    view.OperationComponent = App.ViewInitializer.InitializeOperationComponent<IPartsEditionComponent<T>, T>(view);
                    break;
                case Edition.TileMerge:
                    view.OperationComponent = App.ViewInitializer.InitializeOperationComponent<IFloorsMergenceComponent<T>, T>(view);
                    break;
                case Edition.Align:
                    view.OperationComponent = App.ViewInitializer.InitializeOperationComponent<IPatternsAlignmentComponent<T>, T>(view);
                    break;
                case Edition.Delete:
                    view.OperationComponent = App.ViewInitializer.InitializeOperationComponent<IWallTypesExclusionComponent<T>, T>(view);
                    break;
            }

            // Called with selectFirstOrDefault false, once both components are in place.
            SetCollections();


            // Set the ListLevel
            listService?.ChangeListLevel(ListLevel.One, true); // Always one item
        }
    }
}
