/*
 * Builds the application's views on request: each generic method compares the requested interface
 * type against a fixed list of closed types and constructs the matching concrete view, passing the
 * shared app instance to every constructor. Feature views also get a fixed name string, listing
 * and operation components get the caller's list owner view, and the authorization window gets a
 * hardware gate. An unmatched type gives null rather than an exception, so callers must check the
 * result. Nothing is cached: each call creates a new view object.
 */
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Auth;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Auth;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Abstractions.Interfaces.UI.Pages;
using MelriZa.Abstractions.Interfaces.UI.Windows;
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
        /// The app reference is the only state held here. It is set once in the constructor and
        /// passed as is to every view built by this class.
        /// </summary>
        readonly IApp app;
        public ViewInitializer(IApp app)
        {
            this.app = app;
        }

		#region Public methods

		/// <summary>
		/// Each branch passes a fixed name as the second constructor argument, for example "Filter"
		/// for the filter view, so callers cannot choose the name of a feature view.
		/// </summary>
		public T InitializeFeature<T>() where T : class, IMainUserControl
		{
			// Types are matched exactly, not by assignability. For example, only
			// IFilterView<ElementItem> matches here, not IFilterView<RoomItem>. Any unlisted type
			// returns null.
			if (typeof(T) == typeof(IFilterView<ElementItem>))
			{
				// A matching branch does not by itself guarantee a result: if the concrete view
				// does not implement the tested interface, the as-cast turns it into null.
				return new FilterView(app, "Filter") as T;
			}
			else if (typeof(T) == typeof(ICreationView<ElementItem>))
			{
				return new CreationView(app, "Creation") as T;
			}
			else if (typeof(T) == typeof(IEditionView<ElementItem>))
			{
				return new EditionView(app, "Edition") as T;
			}
			else if (typeof(T) == typeof(ISolidsView<ElementItem>))
			{
				return new SolidsView(app, "Solids") as T;
			}
			else if (typeof(T) == typeof(IXpressView<RoomItem>))
			{
				// This is the one feature tested with RoomItem. The other four feature interfaces
				// are tested with ElementItem.
				return new XpressView(app, "Xpress") as T;
			}
            // T is constrained to a class, so default here is null.
            return default;
		}

		/// <summary>
		/// The check uses the interface closed over T1, but "as T" gives null if the concrete
		/// component does not implement that closed type. Unmatched types also return null.
		/// </summary>
		public T InitializeListingComponent<T, T1>(IListOwnerView listOwnerView) where T : class, IListingComponent
			where T1 : BimListItem<T1>, IListItem<T1>, new()
		{
			// Worked case: with T = ILinesListingComponent<X> and T1 = X, this test holds and a
			// LinesListingComponent is created. With T = ILinesListingComponent<Y> and T1 = X, no
			// branch matches and the method returns null.
			if (typeof(T) == typeof(ILinesListingComponent<T1>))
			{
				return new LinesListingComponent(app, listOwnerView) as T;
			}
			else if (typeof(T) == typeof(IRoomsListingComponent<T1>))
			{
				return new RoomsListingComponent(app, listOwnerView) as T;
			}
			else if (typeof(T) == typeof(ILooseWallsListingComponent<T1>))
			{
				return new LooseWallsListingComponent(app, listOwnerView) as T;
			}
			else if (typeof(T) == typeof(IWallsListingComponent<T1>))
			{
				return new WallsListingComponent(app, listOwnerView) as T;
			}
			else if (typeof(T) == typeof(IBoundariesListingComponent<T1>))
			{
				return new BoundariesListingComponent(app, listOwnerView) as T;
			}
			else if (typeof(T) == typeof(IFramesListingComponent<T1>))
			{
				return new FramesListingComponent(app, listOwnerView) as T;
			}
			else if (typeof(T) == typeof(IFloorsListingComponent<T1>))
			{
				return new FloorsListingComponent(app, listOwnerView) as T;
			}
			else if (typeof(T) == typeof(IPartsListingComponent<T1>))
			{
				return new PartsListingComponent(app, listOwnerView) as T;
			}
			else if (typeof(T) == typeof(IElementsListingComponent<T1>))
			{
				return new ElementsListingComponent(app, listOwnerView) as T;
			}
			else if (typeof(T) == typeof(ISolidsElementsListingComponent<T1>))
			{
				return new SolidsElementsListingComponent(app, listOwnerView) as T;
			}
			// Because the tests use exact type equality, at most one branch can match, so the
			// order of the branches does not change the result.
			return default;
		}

		/// <summary>
		/// Uses the same exact-type matching and null result as the listing components. Each new
		/// operation needs its own branch here.
		/// </summary>
		public T InitializeOperationComponent<T, T1>(IListOwnerView listOwnerView) where T : class, IOperationComponent
			where T1 : BimListItem<T1>, IListItem<T1>, new()
		{
			// Creation, edition, conversion, adjustment and merge components all go through this
			// single chain. Each one receives the caller's listOwnerView unchanged.
			if (typeof(T) == typeof(IWallsCreationComponent<T1>))
			{
				return new WallsCreationComponent(app, listOwnerView) as T;
			}
			else if (typeof(T) == typeof(IRoomsCreationComponent<T1>))
			{
				return new RoomsCreationComponent(app, listOwnerView) as T;
			}
			else if (typeof(T) == typeof(IWallFinishesCreationComponent<T1>))
			{
				return new WallFinishesCreationComponent(app, listOwnerView) as T;
			}
			else if (typeof(T) == typeof(IFloorsCreationComponent<T1>))
			{
				return new FloorsCreationComponent(app, listOwnerView) as T;
			}
			else if (typeof(T) == typeof(ICeilingsCreationComponent<T1>))
			{
				return new CeilingsCreationComponent(app, listOwnerView) as T;
			}
			else if (typeof(T) == typeof(IFramesCreationComponent<T1>))
			{
				return new FramesCreationComponent(app, listOwnerView) as T;
			}
			else if (typeof(T) == typeof(IProfilesCreationComponent<T1>))
			{
				return new ProfilesCreationComponent(app, listOwnerView) as T;
			}
			else if (typeof(T) == typeof(ILinesConversionComponent<T1>))
			{
				return new LinesConversionComponent(app, listOwnerView) as T;
			}
			else if (typeof(T) == typeof(IWallsJoinTypeChangeComponent<T1>))
			{
				return new WallsJoinTypeChangeComponent(app, listOwnerView) as T;
			}
			else if (typeof(T) == typeof(IWallTypeAdjustmentComponent<T1>))
			{
				return new WallTypeAdjustmentComponent(app, listOwnerView) as T;
			}
			else if (typeof(T) == typeof(IWallHeightAdjustmentComponent<T1>))
			{
				return new WallHeightAdjustmentComponent(app, listOwnerView) as T;
			}
			else if (typeof(T) == typeof(IPartsEditionComponent<T1>))
			{
				return new PartsEditionComponent(app, listOwnerView) as T;
			}
			else if (typeof(T) == typeof(IFramesEditionComponent<T1>))
			{
				return new FramesEditionComponent(app, listOwnerView) as T;
			}
			else if (typeof(T) == typeof(IFloorsMergenceComponent<T1>))
			{
				return new FloorsMergenceComponent(app, listOwnerView) as T;
			}
			else if (typeof(T) == typeof(IPatternsAlignmentComponent<T1>))
			{
				return new PatternsAlignmentComponent(app, listOwnerView) as T;
			}
			else if (typeof(T) == typeof(IWallsSplitComponent<T1>))
			{
				return new WallsSplitComponent(app, listOwnerView) as T;
			}
			else if (typeof(T) == typeof(ISolidsOperationComponent<T1>))
			{
				return new SolidsOperationComponent(app, listOwnerView) as T;
			}
            else if (typeof(T) == typeof(IWallTypesExclusionComponent<T1>))
            {
                return new WallTypesExclusionComponent(app, listOwnerView) as T;
            }
			// Null here is also returned when T is a closed interface whose type argument differs
			// from T1.
			return default;
		}

		/// <summary>
		/// This overload passes a null hardware gate, so an IAuthHardwareView created through it
		/// receives null as its gate.
		/// </summary>
		public T InitializeWindow<T>() where T : class, IWindow => InitializeWindow<T>(null);

		/// <summary>
		/// Only these three window interfaces are built. Any other IWindow type returns null. The
		/// hardware gate goes to the authorization window, which checks this machine against it.
		/// </summary>
		public T InitializeWindow<T>(IHardwareGate hardwareGate) where T : class, IWindow
		{
			// Each branch returns right away, so these separate if statements behave like an
			// else-if chain.
			if (typeof(T) == typeof(IMainWindow))
			{
				return new MainWindowView(app) as T;
			}
			if (typeof(T) == typeof(IAuthHardwareView))
			{
				return new AuthHardwareView(app, hardwareGate) as T;
			}
			if (typeof(T) == typeof(IAboutView))
			{
				return new AboutView(app) as T;
			}
			return default;
		}

		/// <summary>
		/// IMainPage is the only page handled. Other types return null.
		/// </summary>
		public T InitializePage<T>() where T : class, IPage
		{
			if (typeof(T) == typeof(IMainPage))
			{
				return new MainPageView(app) as T;
			}
			return default;
		}

		/// <summary>
		/// Unlike the generic methods, this one has no type test and always creates a new dialog
		/// view from the data it is given.
		/// </summary>
		public ICustomDialog InitializeCustomDialog(CustomDialogData dialogData)
		{
			return new CustomDialogView(app, dialogData);
		}

        /// <summary>
        /// The loading window is returned as a plain IWindow and is not one of the types
        /// InitializeWindow can build. The display text is passed to it as given.
        /// </summary>
        public IWindow InitializeLoadingWindow(string displayText)
        {
			return new LoadingWindowView(app, displayText);
        }

        #endregion
    }
}
