/*
 * A WPF listing panel for walls, wired like the lines panel. The constructor caches the owner's
 * first list control, gives a WallsListingData the owner's source elements, builds a
 * WallsListingComponentCoreService around the component and binds the view to itself. Buttons and
 * keyboard shortcuts call RetrieveWalls with an Override, Add or Remove interaction, switch
 * retrieval mode, open the filter feature, or empty the owner's first list.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;

using MelriZa.Enums;
using MelriZa.Enums.Modes;

using MelriZa.Model.Tree.Items;
using MelriZa.Model.Dtos.Features.Listing;

using MelriZa.Services.Features.Listing;

using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.Application;

using MelriZa.CustomControls.Buttons;
using MelriZa.Abstractions.Interfaces.Model.Data;

using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Abstractions.Interfaces.UI.Features;


namespace MelriZa.Views.Components.Listing;
// ----------------------------------------------------------------------------

public partial class LooseWallsListingComponent : ListingControlBase, ILooseWallsListingComponent<ElementItem>
{
	#region Control children
	/// <summary>
	/// Found once in the constructor. OwnerListControl casts it to the ElementItem-typed interface
	/// on every read and yields null when that cast fails.
	/// </summary>
	private IListControl? _ownerListControl;
	#endregion

	#region Properties
	public WallsListingData Data { get; }
	public WallsListingComponentCoreService<ElementItem> Service { get; }
	public IListControl<ElementItem>? OwnerListControl => _ownerListControl as IListControl<ElementItem>;
	#endregion

	#region Constructors
	public LooseWallsListingComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
	{
		_ownerListControl = ListOwner?.GetListControls()?.FirstOrDefault();

		Data = new WallsListingData();
		// The null-forgiving cast throws a NullReferenceException when the owner is not an
		// IMainListOwnerUserControl<ElementItem>.
		Data.SourceElements = (ListOwner as IMainListOwnerUserControl<ElementItem>)!.GetData().SourceElements;

		Service = new WallsListingComponentCoreService<ElementItem>(app, this);

		#region initialize
		Service.SetInitialValues();

		SetResources(app);

		InitializeComponent();
		#endregion

		// Lets XAML bindings reach Data and Service on this control.
		base.DataContext = this;
	}
	#endregion

	///////////////////////////////////////////////////////////////////////////
	#region Methods
	public override IListingData? GetData()
	{ return Data; }

	/// <summary>
	/// Returns the walls service through the base-class interface.
	/// </summary>
	public override IListingComponentCoreService? GetService()
	{ return Service; }

	///////////////////////////////////////////////////////////////////////////
	#region WallsListingComponent methods
	public void OnListUpdate()
	{

	}
	#endregion
	///////////////////////////////////////////////////////////////////////////

	#region Events
	public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
	{
		// Shortcuts in this block apply only at level one of the tree list.
		if (OwnerListControl is { TreeList.Level: ListLevel.One })
		{
			// Exact equality with Control: Ctrl+Shift+1 matches none of the numbered shortcuts.
			if ((e.Key == Key.NumPad1 && Keyboard.Modifiers == ModifierKeys.Control) ||
				(e.Key == Key.D1 && Keyboard.Modifiers == ModifierKeys.Control))
			{
				e.Handled = true;
				Service?.SetRetrievalMode(RetrievalMode.Filtering);
			}
			else if ((e.Key == Key.NumPad2 && Keyboard.Modifiers == ModifierKeys.Control) ||
					(e.Key == Key.D2 && Keyboard.Modifiers == ModifierKeys.Control))
			{
				e.Handled = true;
				Service?.SetRetrievalMode(RetrievalMode.Picking);
			}
			else if ((e.Key == Key.NumPad3 && Keyboard.Modifiers == ModifierKeys.Control) ||
					(e.Key == Key.D3 && Keyboard.Modifiers == ModifierKeys.Control))
			{
				e.Handled = true;
				// Marked handled even when StateManager or FeaturesStorage is null and nothing
				// loads.
				App.StateManager?.FeaturesStorage?.LoadFeature<IFilterView<ElementItem>>(Direction.Right);
			}
			else if (e.Key == Key.Q && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
			{
				// Both Control and Shift are required, while extra modifiers such as Alt are
				// tolerated.
				e.Handled = true;
				Service?.RetrieveWalls(ListInteraction.Override);
			}
			else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
					e.Key == Key.A && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
			{
				// Add and Remove by keyboard need at least one checked item. If Data or
				// CheckedListedItems is null the comparison is false and the key is left
				// unhandled.
				e.Handled = true;
				Service?.RetrieveWalls(ListInteraction.Add);
			}
			else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
					e.Key == Key.Z && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
			{
				e.Handled = true;
				Service?.RetrieveWalls(ListInteraction.Remove);
			}
		}
		// Checked outside the level-one block, so it works at every tree level, but only with a
		// checked item.
		if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
			e.Key == Key.X && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
		{
			e.Handled = true;
			ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.EmptyList();
		}
	}

	/// <summary>
	/// Button clicks skip both keyboard guards: there is no level check and no checked-item count,
	/// even for Add and Remove.
	/// </summary>
	private void OverrideListButton_Click(object sender, RoutedEventArgs e)
	{
		Service?.RetrieveWalls(ListInteraction.Override);
	}

	private void AddToListButton_Click(object sender, RoutedEventArgs e)
	{
		Service?.RetrieveWalls(ListInteraction.Add);
	}

	private void RemoveFromListButton_Click(object sender, RoutedEventArgs e)
	{
		Service?.RetrieveWalls(ListInteraction.Remove);
	}

	private void ClearListButton_Click(object sender, RoutedEventArgs e)
	{
		// Clears through the owner's first list control, looked up fresh rather than taken from
		// the cached field.
		ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.EmptyList();
	}
	#endregion
	#endregion
	///////////////////////////////////////////////////////////////////////////
}
