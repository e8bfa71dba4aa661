/*
 * Lists walls for the owner's element list. The constructor copies the owner's source elements and
 * edition into a WallsListingData, builds the core service around this component and binds the
 * view to itself. Keyboard shortcuts and button handlers then forward to that service, and the
 * shortcuts pick their actions by the tree level of the owner's list control. Level one offers
 * retrieval mode switches, the filter feature, and Override, Add and Remove of walls. Level two
 * offers Add, Remove and removal from dividing elements. Data, Service and the owner's first list
 * control are the shared state, and the shortcut checks read that control's level and checked
 * items.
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
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Abstractions.Services;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Dtos.Features.Listing;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.Listing;

namespace MelriZa.Views.Components.Listing;

//// Component for listing walls
public partial class WallsListingComponent : ListingControlBase, IWallsListingComponent<ElementItem>
{
    //// Constructor
    //// Initialize component with application and owner list control
    public WallsListingComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
    {
        // Takes the owner's first list control; the as-cast leaves this null when the owner has no
        // list controls or the first is not an IListControl<ElementItem>, and every level check
        // below then fails.
        OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;

        // Initialize data and source elements
        Data = new WallsListingData();
        // The owner must implement IMainListOwnerUserControl<ElementItem>: unlike the as-cast
        // above, this direct cast throws InvalidCastException otherwise.
        Data.SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements;
        // Falls back to Edition.None when the owner's data is not EditionData or carries no
        // edition.
        Data.Edition = (((IMainListOwnerUserControl<ElementItem>)ListOwner)?.GetData() as EditionData)?.Edition ?? Enums.MainStructure.Edition.None;

        // Initialize service
        Service = new WallsListingComponentCoreService<ElementItem>(app, this);
        // Data is filled before the service is created with this component, and SetResources and
        // InitializeComponent follow. DataContext is assigned last, so the XAML bindings resolve
        // against this instance and its Data and Service properties.
        Service.SetInitialValues();

        // Set resources
        SetResources(app);

        // Initialize component
        InitializeComponent();

        // Set data context
        DataContext = this;
    }

    //// Properties
    //// Data for walls listing
    public WallsListingData Data { get; }
    //// Service for walls listing
    public WallsListingComponentCoreService<ElementItem> Service { get; }

    //// Owner list control
    public IListControl<ElementItem> OwnerListControl { get; }

    //// Methods
    //// Get data of the walls listing component
    public override IListingData GetData() => Data;
    //// Get service of the walls listing component
    public override IListingComponentCoreService GetService() => Service;
    //// Handle list update event
    public void OnListUpdate()
    {
    }

    //// Override of the PreviewKeyDown property
    public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // True only when an owner list control exists and its tree list is at level one; a null
        // TreeList makes the comparison false.
        bool IsListControl_InLevelOne =
                OwnerListControl is IListControl<ElementItem> listControl
             && listControl.TreeList?.Level == Enums.ListLevel.One;

        // The level-one and level-two branches exclude each other, but the Ctrl+Shift+X check
        // after them runs in either level.
        if (IsListControl_InLevelOne)
        {
            // Proccess Retrieval Mode
            if (e.Key == Key.NumPad1 && Keyboard.Modifiers == ModifierKeys.Control
             || e.Key == Key.D1 && Keyboard.Modifiers == ModifierKeys.Control)
            {
                // The retrieval mode and filter shortcuts test Keyboard.Modifiers for equality, so
                // Ctrl+1 on the digit row or the numpad matches while Ctrl+Shift+1 does not.
                e.Handled = true;
                Service?.SetRetrievalMode(Enums.Modes.RetrievalMode.Filtering);
            }
            else if (e.Key == Key.NumPad2 && Keyboard.Modifiers == ModifierKeys.Control
                  || e.Key == Key.D2 && Keyboard.Modifiers == ModifierKeys.Control)
            {
                e.Handled = true;
                Service?.SetRetrievalMode(Enums.Modes.RetrievalMode.Picking);
            }
            // Proccess TLFilter Message
            else if (e.Key == Key.NumPad3 && Keyboard.Modifiers == ModifierKeys.Control
                  || e.Key == Key.D3 && Keyboard.Modifiers == ModifierKeys.Control)
            {
                e.Handled = true;
                // Opens the filter feature on the right, with false passed as is to LoadFeature. A
                // null StateManager or FeaturesStorage makes this do nothing, while the key is
                // still marked handled.
                App.StateManager?.FeaturesStorage?.LoadFeature<IFilterView<ElementItem>>
                (
                    Enums.Direction.Right, false
                );
            }
            // Override List
            else if (e.Key == Key.Q && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                // The Ctrl+Shift shortcuts test with a mask, so holding Alt as well still matches.
                // Override needs no checked items.
                e.Handled = true;
                Service?.RetrieveWalls(Enums.ListInteraction.Override);
            }
            // Add To List
            else if (OwnerListControl is IListControl<ElementItem> addListControl && addListControl.Data?.CheckedListedItems?.Count > 0
                  && e.Key == Key.A && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                e.Handled = true;
                // Reached only with at least one checked item. When Data or its list is null,
                // Count > 0 is a lifted comparison that yields false, so the key passes on
                // unhandled.
                Service?.RetrieveWalls(Enums.ListInteraction.Add);
            }
            // Remove From List
            else if (OwnerListControl is IListControl<ElementItem> removeListControl && removeListControl.Data?.CheckedListedItems?.Count > 0
                  && e.Key == Key.Z && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                e.Handled = true;
                Service?.RetrieveWalls(Enums.ListInteraction.Remove);
            }
        }
        // Level == 1
        else if (OwnerListControl is IListControl<ElementItem> levelTwoListControl
              && levelTwoListControl.TreeList?.Level == Enums.ListLevel.Two)
        {
            // Add To List
            if (OwnerListControl is IListControl<ElementItem> levelTwoAddListControl && levelTwoAddListControl.Data?.CheckedListedItems?.Count > 0
             && e.Key == Key.A && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                // The level-two Add goes through the service's MakeRequest, while the level-two
                // Remove and the dividing-elements removal below call the service directly; the
                // buttons follow the same split.
                e.Handled = true;
                ((RequestingClass)Service)?.MakeRequest(() => Service.RetrieveWallsInLevelTwo(Enums.ListInteraction.Add));
            }
            // Remove From List
            else if (OwnerListControl is IListControl<ElementItem> levelTwoRemoveListControl && levelTwoRemoveListControl.Data?.CheckedListedItems?.Count > 0
                  && e.Key == Key.Z && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                e.Handled = true;
                Service?.RetrieveWallsInLevelTwo(Enums.ListInteraction.Remove);
            }
            // Remove From List
            else if (OwnerListControl is IListControl<ElementItem> dividingRemoveListControl && dividingRemoveListControl.Data?.CheckedListedItems?.Count > 0
                  && e.Key == Key.C && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)) 
            {
                e.Handled = true;
                // Ctrl+Shift+C, which also needs checked items, calls
                // RemoveWallsFromDividingElements, the same call as the picking removal button.
                Service?.RemoveWallsFromDividingElements();
            }
        }

        // Ctrl+Shift+X with checked items returns the first list control to level one and passes
        // true. This matches the Clear List button rather than the Back To Level One button, which
        // omits that argument.
        if (OwnerListControl is IListControl<ElementItem> backToLevelOneListControl && backToLevelOneListControl.Data?.CheckedListedItems?.Count > 0
                 && e.Key == Key.X && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
        {
            e.Handled = true;
            ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.ChangeListLevel(Enums.ListLevel.One, true);
        }
    }
    #region ButtonHandlers
    /// <summary>
    /// Toggling linked models updates the collections without selecting the first item.
    /// </summary>
    private void IncludeLinkedModelsButton_CheckChanged(object sender, RoutedEventArgs e) => Service?.SetCollections(false, true);
    /// <summary>
    /// These menu items set the same retrieval modes as Ctrl+1 and Ctrl+2, but without the
    /// level-one check the shortcuts apply.
    /// </summary>
    private void RetrievalModeFilteringMenuItem_Click(object sender, RoutedEventArgs e) => Service?.SetRetrievalMode(Enums.Modes.RetrievalMode.Filtering);
    private void RetrievalModePickingMenuItem_Click(object sender, RoutedEventArgs e) => Service?.SetRetrievalMode(Enums.Modes.RetrievalMode.Picking);
    /// <summary>
    /// The three dividing category menu items choose ceilings, floors or roofs as the dividing
    /// category mode; no shortcut sets this.
    /// </summary>
    private void DividingCategoryModeCeilingsMenuItem_Click(object sender, RoutedEventArgs e) => Service?.SetDividingCategoryMode(Enums.Modes.DividingCategoryMode.Ceilings);
    private void DividingCategoryModeFloorsMenuItem_Click(object sender, RoutedEventArgs e) => Service?.SetDividingCategoryMode(Enums.Modes.DividingCategoryMode.Floors);
    private void DividingCategoryModeRoofsMenuItem_Click(object sender, RoutedEventArgs e) => Service?.SetDividingCategoryMode(Enums.Modes.DividingCategoryMode.Roofs);
    private void OverrideListButton_Click(object sender, RoutedEventArgs e) => Service?.RetrieveWalls(Enums.ListInteraction.Override);
    /// <summary>
    /// Unlike Ctrl+Shift+A and Ctrl+Shift+Z, the Add and Remove buttons do not check for checked
    /// items before calling the service.
    /// </summary>
    private void AddToListButton_Click(object sender, RoutedEventArgs e) => Service?.RetrieveWalls(Enums.ListInteraction.Add);
    private void RemoveFromListButton_Click(object sender, RoutedEventArgs e) => Service?.RetrieveWalls(Enums.ListInteraction.Remove);
    private void LevelTwoAddToListButton_Click(object sender, RoutedEventArgs e) => ((RequestingClass)Service)?.MakeRequest(() => Service.RetrieveWallsInLevelTwo(Enums.ListInteraction.Add));
    private void LevelTwoRemoveFromListButton_Click(object sender, RoutedEventArgs e) => Service?.RetrieveWallsInLevelTwo(Enums.ListInteraction.Remove);
    private void InteractingWallsRemoveFromListByPickingButton_Click(object sender, RoutedEventArgs e) => Service?.RemoveWallsFromDividingElements();
    /// <summary>
    /// Passes only the level and leaves ChangeListLevel's second argument at its default, whereas
    /// the Clear List handler below passes true.
    /// </summary>
    private void BackToLevelOneButton_Click(object sender, RoutedEventArgs e) => ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.ChangeListLevel(Enums.ListLevel.One);
    private void ClearListButton_Click(object sender, RoutedEventArgs e) => ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.ChangeListLevel(Enums.ListLevel.One, true);
    #endregion ButtonHandlers
}
