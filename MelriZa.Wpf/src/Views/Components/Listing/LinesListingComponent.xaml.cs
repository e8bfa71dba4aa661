/*
 * A WPF listing panel that retrieves lines into the owner view's first list control, driven by
 * buttons, menu items and keyboard shortcuts. The constructor links it to the owner: it caches
 * that list control, gives its own LinesListingData the owner's source elements, builds the core
 * service around itself and binds the view to itself. Event handlers do little work of their own.
 * They forward to the service's retrieval-mode, collection and RetrieveLines calls, or empty the
 * owner's first list directly.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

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
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;


namespace MelriZa.Views.Components.Listing;
// ----------------------------------------------------------------------------

public partial class LinesListingComponent : ListingControlBase, ILinesListingComponent<ElementItem>
{
	#region Control children
	/// <summary>
	/// Set once in the constructor and never refreshed. If the owner has no list controls it stays
	/// null, so OwnerListControl is null and every guarded shortcut is skipped.
	/// </summary>
	private IListControl? _ownerListControl;
	#endregion

	#region Properties
	public LinesListingData Data { get; }
	public LinesListingComponentCoreService<ElementItem> Service { get; }
	/// <summary>
	/// Null both when no control was found and when the cached control does not implement the
	/// ElementItem-typed interface.
	/// </summary>
	public IListControl<ElementItem>? OwnerListControl => _ownerListControl as IListControl<ElementItem>;
	#endregion

	#region Constructors
	public LinesListingComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
	{
		_ownerListControl = ListOwner?.GetListControls()?.FirstOrDefault();

		Data = new LinesListingData();
		// The owner must implement IMainListOwnerUserControl<ElementItem>. The null-forgiving cast
		// means any other owner makes this line throw a NullReferenceException. Data is filled
		// before the service is created, so it is ready when the service receives this component.
		Data.SourceElements = (ListOwner as IMainListOwnerUserControl<ElementItem>)!.GetData().SourceElements;

		Service = new LinesListingComponentCoreService<ElementItem>(app, this);

		#region initialize
		Service.SetInitialValues();

		SetResources(app);

		InitializeComponent();
		#endregion

		// Binding the view to itself lets XAML bindings reach Data and Service as properties of
		// this control.
		base.DataContext = this;
	}
	#endregion

	///////////////////////////////////////////////////////////////////////////
	#region Methods
	public override IListingData? GetData()
	{ return Data; }

	/// <summary>
	/// Exposes the concrete service through the base-class interface, as GetData does for Data.
	/// </summary>
	public override IListingComponentCoreService? GetService()
	{ return Service; }

	///////////////////////////////////////////////////////////////////////////
	#region LinesListingComponent methods
	public void OnListUpdate()
	{

	}
	#endregion
	///////////////////////////////////////////////////////////////////////////

	#region Events
	public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
	{
		// Every shortcut in this block works only while the tree list shows level one.
		if (OwnerListControl is { TreeList.Level: ListLevel.One })
		{
			// Ctrl+1 on either the main row or the numeric pad. Keyboard.Modifiers must equal
			// Control exactly, so an extra modifier such as Shift stops the match.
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
				// Loads the filter feature with Direction.Right. If StateManager or
				// FeaturesStorage is null nothing loads, yet the key is still marked handled.
				App.StateManager?.FeaturesStorage?.LoadFeature<IFilterView<ElementItem>>(Direction.Right);
			}
			else if (e.Key == Key.Q && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
			{
				// Ctrl+Shift+Q. The masked test needs both Control and Shift but ignores others
				// such as Alt, unlike the exact checks above. Override needs no checked items.
				e.Handled = true;
				Service?.RetrieveLines(ListInteraction.Override);
			}
			else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
						e.Key == Key.A && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
			{
				// Ctrl+Shift+A and Ctrl+Shift+Z need at least one checked item. A null anywhere in
				// the chain makes the lifted Count > 0 false, so the key passes on unhandled.
				e.Handled = true;
				Service?.RetrieveLines(ListInteraction.Add);
			}
			else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
						e.Key == Key.Z && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
			{
				e.Handled = true;
				Service?.RetrieveLines(ListInteraction.Remove);
			}
		}
		// Ctrl+Shift+X sits outside the level check, so it clears the list at any tree level,
		// though only while some item is checked. It looks up the first list control again instead
		// of using the cached one.
		if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
			e.Key == Key.X && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
		{
			e.Handled = true;
			ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.EmptyList();
		}
	}
	private void IncludeLinkedModelsButton_CheckChanged(object sender, RoutedEventArgs e)
	{
		// Checking and unchecking make the same call with the same fixed flags.
		Service?.SetCollections(false, true);
	}
	private void RetrievalModeFilteringMenuItem_Click(object sender, RoutedEventArgs e)
	{
		Service?.SetRetrievalMode(RetrievalMode.Filtering);
	}
	private void RetrievalModePickingMenuItem_Click(object sender, RoutedEventArgs e)
	{
		Service?.SetRetrievalMode(RetrievalMode.Picking);
	}
	private void OverrideListButton_Click(object sender, RoutedEventArgs e)
	{
		Service?.RetrieveLines(ListInteraction.Override);
	}
	private void RemoveFromListButton_Click(object sender, RoutedEventArgs e)
	{
		Service?.RetrieveLines(ListInteraction.Remove);
	}

	private void ClearListButton_Click(object sender, RoutedEventArgs e)
	{
		// Same clearing as Ctrl+Shift+X, but with no checked-item or level requirement.
		ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.EmptyList();
	}

	private void LinesSourceComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		// The selection arguments are not passed on; SetIsCADMode gets no input from this handler.
		Service?.SetIsCADMode();
	}
	#endregion
	#endregion
	///////////////////////////////////////////////////////////////////////////
}
