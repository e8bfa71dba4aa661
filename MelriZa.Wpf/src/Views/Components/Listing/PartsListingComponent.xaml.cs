/*
 * Code-behind for a WPF panel that lists parts. The constructor reads the source elements and the
 * edition from the owning list view into a PartsListingData, then builds a core service around
 * this component. Key presses and button or menu clicks all go either to that service or to the
 * owner's first list control. Which shortcuts respond depends on whether that list control is at
 * level one or level two. Data is assigned before the service is created, so Data is already set
 * if the service reads it from the component it receives.
 */
using System.Collections.Generic;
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
using MelriZa.Abstractions.Services;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Dtos.Features.Listing;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.Listing;

namespace MelriZa.Views.Components.Listing;

public partial class PartsListingComponent : ListingControlBase, IPartsListingComponent<ElementItem>
{
    /// <summary>
    /// Set once in the constructor; GetData and GetService return these same instances as the
    /// base-class abstractions.
    /// </summary>
    public PartsListingData Data { get; }
    public PartsListingComponentCoreService<ElementItem> Service { get; }

    public IListControl<ElementItem> OwnerListControl { get; }

    public PartsListingComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
    {
        // Null when there is no owner, the owner has no list controls, or the first control is not
        // an IListControl<ElementItem>. Every later use goes through null-conditional access, so
        // with no such control all level-dependent shortcuts do nothing.
        OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;

        // The owner must implement IMainListOwnerUserControl<ElementItem>, and its data must be
        // EditionData. Otherwise the cast throws, or reading Edition from the null `as` result
        // throws NullReferenceException.
        Data = new PartsListingData
        {
            SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements,
            Edition = (((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData() as EditionData)!.Edition
        };

        Service = new PartsListingComponentCoreService<ElementItem>(app, this);
        Service.SetInitialValues();

        SetResources(app);

        InitializeComponent();

        // XAML bindings resolve against this component, so they can reach Data and Service.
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
    /// The level-one block and the level-two block are checked independently, and the Ctrl+Shift+X
    /// check after them runs at any level. Ctrl+1/2/3 require the modifiers to be exactly Control,
    /// so Ctrl+Shift+1 matches nothing. The letter shortcuts mask only Shift and Control, so
    /// Ctrl+Shift+Alt+A still matches, because (Shift|Control|Alt) &amp; (Shift|Control) equals
    /// Shift|Control.
    /// </summary>
    public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (OwnerListControl?.TreeList?.Level == ListLevel.One)
        {
            // Either the top-row digit or the numpad digit triggers the same action.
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
                App.StateManager?.FeaturesStorage?.LoadFeature<IFilterView<ElementItem>>(Direction.Left, false);
            }
            else if (e.Key == Key.Q && (Keyboard.Modifiers & (ModifierKeys.Shift | ModifierKeys.Control)) ==
                     (ModifierKeys.Shift | ModifierKeys.Control))
            {
                e.Handled = true;
                Service?.RetrieveElements(ListInteraction.Override);
            }
            else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 && e.Key == Key.A &&
                     (Keyboard.Modifiers & (ModifierKeys.Shift | ModifierKeys.Control)) ==
                     (ModifierKeys.Shift | ModifierKeys.Control))
            {
                e.Handled = true;
                Service?.RetrieveElements(ListInteraction.Add);
            }
            else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 && e.Key == Key.Z &&
                     (Keyboard.Modifiers & (ModifierKeys.Shift | ModifierKeys.Control)) ==
                     (ModifierKeys.Shift | ModifierKeys.Control))
            {
                e.Handled = true;
                Service?.RetrieveElements(ListInteraction.Remove);
            }
        }

        if (OwnerListControl?.TreeList?.Level == ListLevel.Two)
        {
            // At level two, Add runs through MakeRequest only when the service is a
            // RequestingClass; otherwise the cast gives null and nothing happens. Remove and the C
            // shortcut call the service directly.
            if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 && e.Key == Key.A &&
                (Keyboard.Modifiers & (ModifierKeys.Shift | ModifierKeys.Control)) ==
                (ModifierKeys.Shift | ModifierKeys.Control))
            {
                e.Handled = true;
                (Service as RequestingClass)?.MakeRequest(() => Service.RetrievePartsInLevelTwo(ListInteraction.Add));
            }
            else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 && e.Key == Key.Z &&
                     (Keyboard.Modifiers & (ModifierKeys.Shift | ModifierKeys.Control)) ==
                     (ModifierKeys.Shift | ModifierKeys.Control))
            {
                e.Handled = true;
                Service?.RetrievePartsInLevelTwo(ListInteraction.Remove);
            }
            else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 && e.Key == Key.C &&
                     (Keyboard.Modifiers & (ModifierKeys.Shift | ModifierKeys.Control)) ==
                     (ModifierKeys.Shift | ModifierKeys.Control))
            {
                e.Handled = true;
                Service?.RemovePartsFromDividingElements();
            }
        }

        // Requires checked items and passes true to ChangeListLevel, the same call the clear
        // button makes. It therefore also fires at level one, after any level-one branch has run.
        if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 && e.Key == Key.X &&
            (Keyboard.Modifiers & (ModifierKeys.Shift | ModifierKeys.Control)) ==
            (ModifierKeys.Shift | ModifierKeys.Control))
        {
            e.Handled = true;
            ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.ChangeListLevel(ListLevel.One, true);
        }
    }

    /// <summary>
    /// The same call runs on check and on uncheck, because the handler passes no check state to the
    /// service.
    /// </summary>
    private void IncludeLinkedModelsButton_CheckChanged(object sender, RoutedEventArgs e)
    {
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

    private void DividingCategoryModeCeilingsMenuItem_Click(object sender, RoutedEventArgs e)
    {
        Service?.SetDividingCategoryMode(DividingCategoryMode.Ceilings);
    }

    private void DividingCategoryModeFloorsMenuItem_Click(object sender, RoutedEventArgs e)
    {
        Service?.SetDividingCategoryMode(DividingCategoryMode.Floors);
    }

    private void DividingCategoryModeRoofsMenuItem_Click(object sender, RoutedEventArgs e)
    {
        Service?.SetDividingCategoryMode(DividingCategoryMode.Roofs);
    }

    private void OverrideListButton_Click(object sender, RoutedEventArgs e)
    {
        Service?.RetrieveElements(ListInteraction.Override);
    }

    private void AddToListButton_Click(object sender, RoutedEventArgs e)
    {
        Service?.RetrieveElements(ListInteraction.Add);
    }

    private void RemoveFromListButton_Click(object sender, RoutedEventArgs e)
    {
        Service?.RetrieveElements(ListInteraction.Remove);
    }

    /// <summary>
    /// Mirrors the level-two Ctrl+Shift+A shortcut, including the MakeRequest wrapping.
    /// </summary>
    private void LevelTwoAddToListButton_Click(object sender, RoutedEventArgs e)
    {
        (Service as RequestingClass)?.MakeRequest(() => Service.RetrievePartsInLevelTwo(ListInteraction.Add));
    }

    /// <summary>
    /// Mirrors the level-two Ctrl+Shift+Z shortcut: a direct call without MakeRequest.
    /// </summary>
    private void LevelTwoRemoveFromListButton_Click(object sender, RoutedEventArgs e)
    {
        Service?.RetrievePartsInLevelTwo(ListInteraction.Remove);
    }

    /// <summary>
    /// The same action as the level-two Ctrl+Shift+C shortcut.
    /// </summary>
    private void InteractingPartsRemoveFromListByPickingButton_Click(object sender, RoutedEventArgs e)
    {
        Service?.RemovePartsFromDividingElements();
    }

    private void BackToLevelOneButton_Click(object sender, RoutedEventArgs e)
    {
        // Returns to level one and keeps the listed items, unlike the clear button.
        ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.ChangeListLevel(ListLevel.One);
    }

    /// <summary>
    /// Passing true is what sets this apart from the back button; the Ctrl+Shift+X shortcut makes
    /// this same call.
    /// </summary>
    private void ClearListButton_Click(object sender, RoutedEventArgs e)
    {
        ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.ChangeListLevel(ListLevel.One, true);
    }
}
