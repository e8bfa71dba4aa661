/*
 * Gives a listing panel for loose walls that feeds its owner's first list control. It works the
 * same way as the lines panel, with a WallsListingData and a WallsListingComponentCoreService, and
 * every retrieval goes through RetrieveWalls. Shortcuts and buttons set the retrieval mode, open
 * the filter feature, or override, add to, remove from or clear the owner's list.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Enums;
using MelriZa.Helpers;
using MelriZa.Model.Dtos.Features.Listing;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.Listing;

namespace MelriZa.Views.Components.Listing;

public partial class LooseWallsListingComponent : ListingControlBase, ILooseWallsListingComponent<ElementItem>
{
    /// <summary>
    /// The owner must implement IMainListOwnerUserControl&lt;ElementItem&gt; for the direct cast to
    /// succeed. Source elements are copied into Data before the service is built and initialised,
    /// and XAML loads before DataContext is set.
    /// </summary>
    public LooseWallsListingComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
    {
        OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;
        Data = new WallsListingData();
        Data.SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements;

        Service = new WallsListingComponentCoreService<ElementItem>(app, this);
        Service.SetInitialValues();
        SetResources(app);

        InitializeComponent();
        DataContext = this;
    }

    public override IListingData GetData() => Data;

    public override IListingComponentCoreService GetService() => Service;

    public void OnListUpdate()
    {
    }

    public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Everything in this block is ignored unless the owner's tree list is at project level.
        if (OwnerListControl?.TreeList?.Level == ListLevel.Project)
        {
            // Only Ctrl with no other modifier matches, because the test is equality. This covers
            // both the number row and the numpad key.
            if ((e.Key == Key.NumPad1 && Keyboard.Modifiers == ModifierKeys.Control) || (e.Key == Key.D1 && Keyboard.Modifiers == ModifierKeys.Control))
            {
                e.Handled = true;
                Service?.SetRetrievalMode(Enums.Modes.RetrievalMode.Filtering);
            }
            else if ((e.Key == Key.NumPad2 && Keyboard.Modifiers == ModifierKeys.Control) || (e.Key == Key.D2 && Keyboard.Modifiers == ModifierKeys.Control))
            {
                e.Handled = true;
                Service?.SetRetrievalMode(Enums.Modes.RetrievalMode.Picking);
            }
            else if ((e.Key == Key.NumPad3 && Keyboard.Modifiers == ModifierKeys.Control) || (e.Key == Key.D3 && Keyboard.Modifiers == ModifierKeys.Control))
            {
                e.Handled = true;
                App.StateManager?.FeaturesStorage?.LoadFeature<IFilterView<ElementItem>>();
            }
            else if (e.Key == Key.Q && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                // These tests mask the modifiers with Ctrl|Shift, so Ctrl+Shift+Alt+Q still
                // matches. Override needs no checked items.
                e.Handled = true;
                Service?.RetrieveWalls(ListInteraction.Override);
            }
            else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 && e.Key == Key.A && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                // Add and Remove need at least one checked item. A null list, data or collection
                // makes the comparison false, and the key passes through unhandled.
                e.Handled = true;
                Service?.RetrieveWalls(ListInteraction.Add);
            }
            else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 && e.Key == Key.Z && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                e.Handled = true;
                Service?.RetrieveWalls(ListInteraction.Remove);
            }
        }

        // Ctrl+Shift+X is tested after the project-level block, so it empties the list at any
        // level, provided items are checked.
        if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 && e.Key == Key.X && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
        {
            e.Handled = true;
            ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.EmptyList(true);
        }
    }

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
        // The button skips the checked-items test that Ctrl+Shift+X applies.
        ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.EmptyList(true);
    }

    /// <summary>
    /// These members forward to FrameworkElement.MinWidth, MinHeight and FindName.
    /// </summary>
    double IView.MinWidth
    {
        get => MinWidth;
        set => MinWidth = value;
    }

    double IView.MinHeight
    {
        get => MinHeight;
        set => MinHeight = value;
    }

    object IView.FindName(string uIElement) => FindName(uIElement);
}
