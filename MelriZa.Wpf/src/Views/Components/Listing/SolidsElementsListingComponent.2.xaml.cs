/*
 * Code-behind for a listing component that fills the owner view's main list with elements, driven
 * by keyboard shortcuts or by button and menu clicks. The constructor takes shared state from the
 * owning view: its first list control, its component data and the main list's source elements. It
 * then builds the core service before the XAML is loaded. Which shortcuts apply depends on the
 * list control's current level. Most click handlers call the same service methods as the matching
 * shortcuts.
 */
using System.Linq;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Enums;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.Listing;
using MelriZa.Views.Features;
using MelriZa.Abstractions.BaseControls;
using System.Windows;
using System.Windows.Input;
using MelriZa.Utilities.Constants;
using MelriZa.Utilities;
using MelriZa.Enums.Modes;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Services.Features.EditionOperation;
using MelriZa.Views;
using MelriZa.Services.DatabaseClasses;

// ReSharper disable CoVariantArrayConversion

namespace MelriZa.Views.Components.Listing;

/// <summary>
/// Interaction logic for SolidsElementsListingComponent.xaml
/// </summary>
public partial class SolidsElementsListingComponent : 
    ListingControlBase, 
    ISolidsElementsListingComponent<ElementItem>
{
    public SolidsElementsListingComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
    {
        // The cast yields null if the owner has no list controls or the first one is not an
        // element list control. Every later use goes through null-conditionals.
        OwnerListControl =
            ListOwner
            ?.GetListControls()
            ?.FirstOrDefault()
            as IListControl<ElementItem>;

        // ListOwner must be a SolidsView that also implements
        // IMainListOwnerUserControl<ElementItem>, otherwise these direct casts throw
        // InvalidCastException. Data is the owner's own ComponentsData object, so the owner and
        // this component share it.
        Data = ((SolidsView)ListOwner)?.ComponentsData;
        // The source elements are copied from the main list's data, so the service works on the
        // same source set as the owner's list.
        Data.SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements;

        // The service is built after Data is set and is given this component. SetInitialValues
        // runs before InitializeComponent and the DataContext assignment, so bindings find the
        // values when they first evaluate.
        Service = new SolidsElementsListingComponentCoreService<ElementItem>(app, this);
        Service.SetInitialValues();

        SetResources(app);
        
        InitializeComponent();

        DataContext = this;
    }


    public override IListingData GetData()
    {
        return Data;
    }


    public override IListingComponentCoreService GetService()
    {
        return Service;
    }


    public void OnListUpdate()
    {

    }


    /// <summary>
    /// Ctrl+1/2/3 require the modifiers to be exactly Control. The Ctrl+Shift checks only mask
    /// those two keys, so Ctrl+Shift+Alt+Q still matches, since (Modifiers &amp; (Control|Shift))
    /// still equals Control|Shift.
    /// </summary>
    public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (OwnerListControl?.TreeList?.Level is ListLevel.One)
        {
            #region Retrieval Mode
            // Both the numeric keypad and the top-row digit are accepted for each retrieval
            // shortcut.
            if
                (
                (e.Key == Key.NumPad1 && Keyboard.Modifiers == ModifierKeys.Control)
                || (e.Key == Key.D1 && Keyboard.Modifiers == ModifierKeys.Control)
                )
            {
                // Marking the event handled stops the key from being routed further to other
                // controls.
                e.Handled = true;
                Service?.SetRetrievalMode(RetrievalMode.ByFiltering);
            }
            else if
                (
                (e.Key == Key.NumPad2 && Keyboard.Modifiers == ModifierKeys.Control)
                || (e.Key == Key.D2 && Keyboard.Modifiers == ModifierKeys.Control)
                )
            {
                e.Handled = true;
                Service?.SetRetrievalMode(RetrievalMode.ByPicking);
            }
            else if
                (
                (e.Key == Key.NumPad3 && Keyboard.Modifiers == ModifierKeys.Control)
                || (e.Key == Key.D3 && Keyboard.Modifiers == ModifierKeys.Control)
                )
            {
                e.Handled = true;
                // Ctrl+3 opens the filter feature at the top without changing the retrieval mode
                // first, unlike the filter button handler.
                App.StateManager?.FeaturesStorage?.LoadFeature<IFilterView<ElementItem>>(Direction.Top);
            }
            #endregion

            #region First Level Operations
            else if (e.Key == Key.Q && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                e.Handled = true;
                // Override needs no checked items, while add and subtract below run only when the
                // list has at least one checked item.
                Service?.RetrieveElements(ListInteraction.Override);
            }
            else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 && e.Key == Key.A && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                e.Handled = true;
                Service?.RetrieveElements(ListInteraction.Add);
            }
            else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 && e.Key == Key.Z && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                e.Handled = true;
                Service?.RetrieveElements(ListInteraction.Subtract);
            }
            #endregion
        }
        else if (OwnerListControl?.TreeList?.Level is ListLevel.Two)
        {
            #region Second Level Operations
            if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 && e.Key == Key.A && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                e.Handled = true;

                // At level two, add runs inside MakeRequest while subtract calls the service
                // directly. The click handlers follow the same split.
                Service?.MakeRequest(() =>
                {
                    Service.RetrieveElementsInLevelTwo(ListInteraction.Add);
                    return;
                });
            }
            else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 && e.Key == Key.Z && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                e.Handled = true;
                Service?.RetrieveElementsInLevelTwo(ListInteraction.Subtract);
            }
            else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 && e.Key == Key.C && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                e.Handled = true;
                Service?.RemoveInteractingElementsByPicking();
            }
            #endregion
        }

        #region Back to level one
        // This check is a separate if, so it runs after the level branches at any level.
        // Ctrl+Shift+X with checked items returns the first list control to level one.
        if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 && e.Key == Key.X && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
        {
            e.Handled = true;
            ListOwner
            ?.GetListControls()
            ?.FirstOrDefault()
            ?.GetService()
            ?.ChangeListLevel(ListLevel.One, true);
        }
        #endregion
    }


    #region Events
    /// <summary>
    /// Before opening the filter, the operation component's service is set to filtering. The cast
    /// chain skips this step if the owner or service is of another type.
    /// </summary>
    protected override void OpenTlFilterButton_Click(object sender, RoutedEventArgs e)
    {
        ((ListOwner as ISolidsView<ElementItem>)?.OperationComponent?.GetService() as SolidsOperationComponentCoreService<ElementItem>)?.SetInteractionRetrievalMode(RetrievalMode.ByFiltering);
        App.StateManager?.FeaturesStorage?.LoadFeature<IFilterView<ElementItem>>(Direction.Top);
    }


    void IncludeLinkedModelsButton_CheckChanged(object sender, RoutedEventArgs e)
    {
        // Toggling the linked-models option rebuilds the service's collections.
        Service?.SetCollections();
    }


    void RetrievalModeFilteringMenuItem_Click(object sender, RoutedEventArgs e)
    {
        Service?.SetRetrievalMode(RetrievalMode.ByFiltering);
    }


    void RetrievalModePickingMenuItem_Click(object sender, RoutedEventArgs e)
    {
        Service?.SetRetrievalMode(RetrievalMode.ByPicking);
    }


    void OverrideListButton_Click(object sender, RoutedEventArgs e)
    {
        Service?.RetrieveElements(ListInteraction.Override);
    }


    void AddToListButton_Click(object sender, RoutedEventArgs e)
    {
        Service?.RetrieveElements(ListInteraction.Add);
    }


    void RemoveFromListButton_Click(object sender, RoutedEventArgs e)
    {
        Service?.RetrieveElements(ListInteraction.Subtract);
    }


    void LevelTwoAddToListButton_Click(object sender, RoutedEventArgs e)
    {
        // The level-two add is wrapped in MakeRequest here as well, matching the Ctrl+Shift+A
        // shortcut at level two.
        Service?.MakeRequest(() =>
        {
            Service.RetrieveElementsInLevelTwo(ListInteraction.Add);
            return;
        });
    }


    void LevelTwoRemoveFromListButton_Click(object sender, RoutedEventArgs e)
    {
        Service?.RetrieveElementsInLevelTwo(ListInteraction.Subtract);
    }


    void InteractingElementsRemoveFromListByPickingButton_Click(object sender, RoutedEventArgs e)
    {
        Service?.RemoveInteractingElementsByPicking();
    }


    void ClearListButton_Click(object sender, RoutedEventArgs e)
    {
        // This does the same as Ctrl+Shift+X, but it does not require any checked items.
        ListOwner
        ?.GetListControls()
        ?.FirstOrDefault()
        ?.GetService()
        ?.ChangeListLevel(ListLevel.One, true);
    }
    #endregion
}
