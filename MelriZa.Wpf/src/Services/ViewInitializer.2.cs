/*
 * Turns a requested view interface into a new concrete WPF view, each built with the shared
 * application object. Every method compares typeof(T) for exact equality against a fixed list and
 * returns the match cast with as. A type not in the list returns null instead of throwing. Listing
 * and operation components also receive the owning list view, while the dialog and loading window
 * are built with no lookup. Nothing is cached, so each call creates a new instance.
 */
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI.Auth;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Abstractions.Interfaces.UI.Pages;
using MelriZa.Abstractions.Interfaces.UI.Windows;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Dtos.UI;
using MelriZa.Model.Tree.Items;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Views.Auth;
using MelriZa.Views.Components.CreationOperation;
using MelriZa.Views.Components.EditionOperation;
using MelriZa.Views.Components.Listing;
using MelriZa.Views.Features;
using MelriZa.Views.Pages;
using MelriZa.Views.Windows;

namespace MelriZa.Services
{
    public class ViewInitializer : IViewInitializer
    {
        /// <summary>
        /// Passed into every view this class creates; a null app reaches the views as is.
        /// </summary>
        private readonly IApp app;

        public ViewInitializer(IApp app)
        {
            this.app = app;
        }

        public T InitializeFeature<T>() where T : class, IMainUserControl
        {
            // Only these exact closed types match: asking for a concrete class such as FilterView,
            // a base interface, or IFilterView of another item type returns null.
            if (typeof(T) == typeof(IFilterView<ElementItem>))
                return new FilterView(app) as T;

            if (typeof(T) == typeof(ICreationView<ElementItem>))
                return new CreationView(app) as T;

            if (typeof(T) == typeof(IEditionView<ElementItem>))
                return new EditionView(app) as T;

            if (typeof(T) == typeof(ISolidsView<ElementItem>))
                return new SolidsView(app) as T;

            // The express view is matched on RoomItem, unlike the other features here, which use
            // ElementItem.
            if (typeof(T) == typeof(IXpressView<RoomItem>))
                return new XpressView(app) as T;
            

            return default(T);
        }



        /// <summary>
        /// T1 only takes part in the type comparison; each branch creates one fixed class, so if
        /// that class does not implement T for the given T1, the as cast gives null.
        /// </summary>
        public T InitializeListingComponent<T, T1>(IListOwnerView listOwnerView) where T : class, IListingComponent
            where T1 : BimListItem<T1>, IListItem<T1>, new()
        {
            // Example: T = ILinesListingComponent<X> with T1 = X matches here, while T1 = Y makes
            // typeof(T) differ and falls through every check to null.
            if (typeof(T) == typeof(ILinesListingComponent<T1>))
                return new LinesListingComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(IRoomsListingComponent<T1>))
                return new RoomsListingComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(ILooseWallsListingComponent<T1>))
                return new LooseWallsListingComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(IWallsListingComponent<T1>))
                return new WallsListingComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(IBoundariesListingComponent<T1>))
                return new BoundariesListingComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(IFramesListingComponent<T1>))
                return new FramesListingComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(IFloorsListingComponent<T1>))
                return new FloorsListingComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(IPartsListingComponent<T1>))
                return new PartsListingComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(IElementsListingComponent<T1>))
                return new ElementsListingComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(ISolidsElementsListingComponent<T1>))
                return new SolidsElementsListingComponent(app, listOwnerView) as T;

            // Since T is constrained to a class, default(T) is null.
            return default(T);
        }

        

        /// <summary>
        /// Uses the same exact-match scheme for creation, edition and adjustment components; at
        /// most one check can equal T, because each tests a different generic interface.
        /// </summary>
        public T InitializeOperationComponent<T, T1>(IListOwnerView listOwnerView) where T : class, IOperationComponent
            where T1 : BimListItem<T1>, IListItem<T1>, new()
        {
            if (typeof(T) == typeof(IWallsCreationComponent<T1>))
                return new WallsCreationComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(IRoomsCreationComponent<T1>))
                return new RoomsCreationComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(IWallFinishesCreationComponent<T1>))
                return new WallFinishesCreationComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(IFloorsCreationComponent<T1>))
                return new FloorsCreationComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(ICeilingsCreationComponent<T1>))
                return new CeilingsCreationComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(IFramesCreationComponent<T1>))
                return new FramesCreationComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(IProfilesCreationComponent<T1>))
                return new ProfilesCreationComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(ILinesConversionComponent<T1>))
                return new LinesConversionComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(IWallsJoinTypeChangeComponent<T1>))
                return new WallsJoinTypeChangeComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(IWallTypeAdjustmentComponent<T1>))
                return new WallTypeAdjustmentComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(IWallHeightAdjustmentComponent<T1>))
                return new WallHeightAdjustmentComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(IPartsEditionComponent<T1>))
                return new PartsEditionComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(IFramesEditionComponent<T1>))
                return new FramesEditionComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(IFloorsMergenceComponent<T1>))
                return new FloorsMergenceComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(IPatternsAlignmentComponent<T1>))
                return new PatternsAlignmentComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(IWallsSplitComponent<T1>))
                return new WallsSplitComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(ISolidsOperationComponent<T1>))
                return new SolidsOperationComponent(app, listOwnerView) as T;

            if (typeof(T) == typeof(IWallTypesExclusionComponent<T1>))
                return new WallTypesExclusionComponent(app, listOwnerView) as T;


            return default(T);
        }

        /// <summary>
        /// Windows are built without a list owner; an unknown window interface returns null.
        /// </summary>
        public T InitializeWindow<T>() where T : class, IWindow
        {
            if (typeof(T) == typeof(IMainWindow))
                return new MainWindowView(app) as T;

            if (typeof(T) == typeof(IAuthHardwareView))
                return new AuthHardwareView(app) as T;

            if (typeof(T) == typeof(IAboutView))
                return new AboutView(app) as T;

            return default(T);
        }

        public T InitializePage<T>() where T : class, IPage
        {
            // IMainPage is the only page type recognised; any other returns null.
            if (typeof(T) == typeof(IMainPage))
                return new MainPageView(app) as T;
            
            return default(T);
        }

        public ICustomDialog InitializeCustomDialog(CustomDialogData dialogData)
        {
            // Always builds a new dialog from the given data, with no type lookup.
            return new CustomDialogView(app, dialogData);
        }

        public IWindow InitializeLoadingWindow(string displayText)
        {
            // Each call makes a separate loading window that receives the display text.
            return new LoadingWindowView(app, displayText);
        }

    }
}
