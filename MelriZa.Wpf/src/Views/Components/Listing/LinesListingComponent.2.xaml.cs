/*
 * Gives a listing panel for line elements that feeds its owner's first list control. The
 * constructor takes the owner's source elements into a LinesListingData and builds a
 * LinesListingComponentCoreService around this component, and the handlers below pass actions to
 * that service. Keyboard shortcuts and buttons set the retrieval mode or retrieve lines with an
 * override, add or remove interaction. Clearing goes straight to the owner's first list control's
 * service instead.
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

public partial class LinesListingComponent : ListingControlBase, ILinesListingComponent<ElementItem>
{
    /// <summary>
    /// ListOwner must implement IMainListOwnerUserControl&lt;ElementItem&gt;, because the direct
    /// cast throws InvalidCastException otherwise. A null owner makes the cast yield null, so
    /// GetData() then throws. Data is filled before the service is built and given this.
    /// InitializeComponent runs after that, and DataContext is set last.
    /// </summary>
    public LinesListingComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
    {
        OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;
        Data = new LinesListingData();
        Data.SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements;

        Service = new LinesListingComponentCoreService<ElementItem>(app, this);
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
        // The mode, filter and retrieval shortcuts work only while the owner's tree list is at
        // project level.
        if (OwnerListControl?.TreeList?.Level == ListLevel.Project)
        {
            // The modifier test uses equality, so only Ctrl alone matches, from the number row or
            // the numpad. Ctrl+Shift+1 does not match.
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
                // The Ctrl+Shift shortcuts mask the modifiers, so extra keys still match. For
                // example, Ctrl+Shift+Alt+Q gives (Ctrl|Shift|Alt) & (Ctrl|Shift) = Ctrl|Shift,
                // which passes. Override needs no checked items, but Add and Remove do.
                e.Handled = true;
                Service?.RetrieveLines(ListInteraction.Override);
            }
            else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 && e.Key == Key.A && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                // If any link in the null-conditional chain is null, the comparison null > 0 is
                // false, so Ctrl+Shift+A and Ctrl+Shift+Z do nothing without a loaded list holding
                // checked items.
                e.Handled = true;
                Service?.RetrieveLines(ListInteraction.Add);
            }
            else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 && e.Key == Key.Z && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                e.Handled = true;
                Service?.RetrieveLines(ListInteraction.Remove);
            }
        }

        // This test sits outside the project-level block and the else-if chain, so Ctrl+Shift+X
        // empties the list at any level, provided items are checked.
        if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 && e.Key == Key.X && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
        {
            e.Handled = true;
            ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.EmptyList(true);
        }
    }

    private void IncludeLinkedModelsButton_CheckChanged(object sender, RoutedEventArgs e)
    {
        Service?.SetCollections(false, true);
    }

    private void RetrievalModeFilteringMenuItem_Click(object sender, RoutedEventArgs e)
    {
        Service?.SetRetrievalMode(Enums.Modes.RetrievalMode.Filtering);
    }

    private void RetrievalModePickingMenuItem_Click(object sender, RoutedEventArgs e)
    {
        Service?.SetRetrievalMode(Enums.Modes.RetrievalMode.Picking);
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
        // Unlike Ctrl+Shift+X, the clear button empties the list whether or not any items are
        // checked.
        ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.EmptyList(true);
    }

    private void LinesSourceComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        Service?.SetIsCADMode();
    }

    /// <summary>
    /// The explicit IView members forward to the WPF FrameworkElement members of the same name, so
    /// callers holding the interface read and write the real control.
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
