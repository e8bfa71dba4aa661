/*
 * Gives the solids view a listing panel: it ties the owner's first list control and shared listing
 * data to a core service, then turns shortcuts and button clicks into calls on that service. The
 * constructor needs a fixed order: it fills the shared data first, then builds and starts the
 * service, then loads resources and XAML, and it sets itself as DataContext last so bindings see
 * the finished Data and Service. Key handling depends on the list control's level, and the
 * handlers repeat the same calls the buttons make.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.EditionOperation;
using MelriZa.Services.Features.Listing;
using MelriZa.Views.Features;

namespace MelriZa.Views.Components.Listing;

/// <summary>
///     Interaction logic for SolidsElementsListingComponent.xaml
/// </summary>
public partial class SolidsElementsListingComponent
    : ISolidsElementsListingComponent<ElementItem>
{
    public SolidsElementsListingComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
    {
        // Only the first list control of the owner is used; if it is not an
        // IListControl<ElementItem>, this stays null and every level check below fails.
        OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;
        // ListOwner must be a SolidsView: another type makes the cast throw, and null leaves Data
        // null so the next line throws.
        Data = ((SolidsView)ListOwner)?.ComponentsData;
        // The owner must also implement IMainUserControl; its source elements are copied onto the
        // shared data before the service is created with this component.
        Data.SourceElements = ((IMainUserControl)ListOwner).GetData().SourceElements;
        Service = new SolidsElementsListingComponentCoreService<ElementItem>(app, this);
        // Runs before InitializeComponent and before DataContext is set, so initial values are in
        // place when the XAML bindings first resolve.
        Service.SetInitialValues();
        SetResources(app);
        InitializeComponent();
        DataContext = this;
    }

    /// <summary>
    /// The same instance the owner holds as ComponentsData, so changes made here are seen by the
    /// owner.
    /// </summary>
    public SolidsListingAndOperationData Data { get; }
    public SolidsElementsListingComponentCoreService<ElementItem> Service { get; }
    public IListControl<ElementItem> OwnerListControl { get; }

    /// <summary>
    /// Hands out the shared Data object, not a copy.
    /// </summary>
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

    public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Level one holds the retrieval shortcuts; level two holds the ones for interacting
        // elements.
        if (OwnerListControl?.TreeList?.Level == ListLevel.One)
        {
            // Exact equality with Control means Ctrl+Shift+1 does not match; the number row and
            // the numeric keypad give the same result.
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
                // Only opens the filter feature; the filter button below also sets the operation
                // component's retrieval mode first.
                App.StateManager?.FeaturesStorage?.LoadFeature<IFilterView<ElementItem>>();
            }
            else if (e.Key == Key.Q && (Keyboard.Modifiers &
                                        (ModifierKeys.Control | ModifierKeys.Shift)) ==
                                             (ModifierKeys.Control | ModifierKeys.Shift))
            {
                e.Handled = true;
                Service?.RetrieveElements(ListInteraction.Override);
            }
            else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
                     e.Key == Key.A && (Keyboard.Modifiers &
                                        (ModifierKeys.Control | ModifierKeys.Shift)) ==
                                             (ModifierKeys.Control | ModifierKeys.Shift))
            {
                e.Handled = true;
                Service?.RetrieveElements(ListInteraction.Add);
            }
            else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
                     e.Key == Key.Z && (Keyboard.Modifiers &
                                        (ModifierKeys.Control | ModifierKeys.Shift)) ==
                                             (ModifierKeys.Control | ModifierKeys.Shift))
            {
                e.Handled = true;
                Service?.RetrieveElements(ListInteraction.Remove);
            }
        }
        else if (OwnerListControl?.TreeList?.Level == ListLevel.Two)
        {
            // At level two, Add goes through MakeRequest while Remove calls the service directly,
            // the same split the level-two buttons use.
            if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
                     e.Key == Key.A && (Keyboard.Modifiers &
                                        (ModifierKeys.Control | ModifierKeys.Shift)) ==
                                             (ModifierKeys.Control | ModifierKeys.Shift))
            {
                e.Handled = true;
                Service?.MakeRequest(() => Service.RetrieveElementsInLevelTwo(ListInteraction.Add));
            }
            else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
                     e.Key == Key.Z && (Keyboard.Modifiers &
                                        (ModifierKeys.Control | ModifierKeys.Shift)) ==
                                             (ModifierKeys.Control | ModifierKeys.Shift))
            {
                e.Handled = true;
                Service?.RetrieveElementsInLevelTwo(ListInteraction.Remove);
            }
            else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
                     e.Key == Key.C && (Keyboard.Modifiers &
                                        (ModifierKeys.Control | ModifierKeys.Shift)) ==
                                             (ModifierKeys.Control | ModifierKeys.Shift))
            {
                e.Handled = true;
                Service?.RemoveInteractingElementsByPicking();
            }
        }
        
        // A separate check that runs after the level branches at any level; with checked items,
        // Ctrl+Shift+X does what the clear button does.
        if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
            e.Key == Key.X && (Keyboard.Modifiers &
                               (ModifierKeys.Control | ModifierKeys.Shift)) ==
                                    (ModifierKeys.Control | ModifierKeys.Shift))
        {
            e.Handled = true;
            ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.ChangeListLevel(ListLevel.One, true);
        }
    }

    /// <summary>
    /// Sets the retrieval mode on the operation component's service, not this one; if the owner is
    /// not an ISolidsView or the service is another type, only the filter feature loads.
    /// </summary>
    protected override void OpenTlFilterButton_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        ((ListOwner as ISolidsView<ElementItem>)?.OperationComponent?.GetService() as SolidsOperationComponentCoreService<ElementItem>)
         ?.SetInteractionRetrievalMode(RetrievalMode.Filtering);
        App.StateManager?.FeaturesStorage?.LoadFeature<IFilterView<ElementItem>>();
    }

    private void IncludeLinkedModelsButton_CheckChanged(object sender, System.Windows.RoutedEventArgs e)
    {
        // Runs the same call whether the button is checked or unchecked.
        Service?.SetCollections(false, true);
    }

    private void RetrievalModeFilteringMenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        // Same call as Ctrl+1 at level one, but the menu item does not check the list level.
        Service?.SetRetrievalMode(RetrievalMode.Filtering);
    }

    private void RetrievalModePickingMenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        Service?.SetRetrievalMode(RetrievalMode.Picking);
    }

    private void OverrideListButton_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        // Unlike the shortcuts, the buttons call the service at any level and without checking for
        // checked items.
        Service?.RetrieveElements(ListInteraction.Override);
    }

    private void AddToListButton_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        Service?.RetrieveElements(ListInteraction.Add);
    }

    private void RemoveFromListButton_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        Service?.RetrieveElements(ListInteraction.Remove);
    }

    private void LevelTwoAddToListButton_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        // Wrapped in MakeRequest like the Ctrl+Shift+A shortcut at level two.
        Service?.MakeRequest(() => Service.RetrieveElementsInLevelTwo(ListInteraction.Add));
    }

    private void LevelTwoRemoveFromListButton_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        Service?.RetrieveElementsInLevelTwo(ListInteraction.Remove);
    }

    private void InteractingElementsRemoveFromListByPickingButton_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        // Same call as Ctrl+Shift+C at level two.
        Service?.RemoveInteractingElementsByPicking();
    }

    private void BackToLevelOneButton_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        // Returns to level one and keeps the listed items, unlike the clear button.
        ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.ChangeListLevel(ListLevel.One);
    }

    private void ClearListButton_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        // Passing true is what sets clearing apart from the back button's call; Ctrl+Shift+X makes
        // the same call.
        ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.ChangeListLevel(ListLevel.One, true);
    }
}
