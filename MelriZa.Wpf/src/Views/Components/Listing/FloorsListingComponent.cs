/*
 * Provides a listing panel that retrieves floor elements and sends them to the owner's first list
 * control, overriding, adding to, removing from or emptying its contents. The constructor links
 * the owner list, seeds the listing data with the owner's source elements and creates a core
 * service. After that, the keyboard shortcuts and XAML handlers pass nearly every action to that
 * service. Most shortcuts work only while the owner tree list is at the Masters level.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Features.Listing;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.Listing;

namespace MelriZa.Views.Components.Listing
{
    public partial class FloorsListingComponent : ListingControlBase, IFloorsListingComponent<ElementItem>
    {
        public FloorsListingComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
        {
            // Set only if the owner's first list control is an IListControl<ElementItem>;
            // otherwise the as-cast leaves it null and every null-conditional use below skips its
            // action.
            OwnerListControl = listOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;
            // The owner must implement IMainListOwnerUserControl<ElementItem>, or this direct cast
            // throws InvalidCastException; its source elements are handed to this component's
            // listing data.
            Data = new FloorsListingData
            {
                SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements
            };
            Service = new FloorsListingComponentCoreService<ElementItem>(app, this);
            // Initial values are set before InitializeComponent and DataContext, so they are
            // applied before the XAML is loaded and bound to this component.
            Service.SetInitialValues(); //>!Process initial values
            SetResources(app);
            InitializeComponent();
            DataContext = this;
        }

        public override IListingData GetData() => Data;
        public override IListingComponentCoreService GetService() => Service;
        public void OnListUpdate() { }

        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // A null owner control or tree list makes this comparison false, so no shortcut in
            // this block fires.
            if (OwnerListControl?.TreeList?.Level == Enums.ListLevel.Masters)
            {
                //>!NumPad1/Control D1       | ⌗Oau | Sets my retrieval mode to Filtering
                //>!NumPad2/Control D2       | ⌗Oau | Sets my retrieval mode to Picking
                //>!NumPad3/Control D3       | ⌗Oau | Opens a new tl filter view
                //>!Control Shift Q          | ⌗Oau | Overrides the owner list with floors retrieved according to the retrieval mode
                //>!Control Shift A          | ⌗Oau | Adds floors retrieved according to the retrieval mode to the owner list
                //>!Control Shift Z          | ⌗Oau | Removes floors retrieved according to the retrieval mode from the owner list
                //>!Control Shift X          | ⌗Oau | Empties the owner list

                if (e.Key == Key.NumPad1     && Keyboard.Modifiers == ModifierKeys.Control ||
                    e.Key == Key.D1          && Keyboard.Modifiers == ModifierKeys.Control)
                {
                    // Ctrl+1 to Ctrl+3 require Keyboard.Modifiers to equal Control exactly, so
                    // Ctrl+Shift+1 falls through, while the Q, A, Z and X checks mask only Control
                    // and Shift and still match with Alt also held.
                    e.Handled = true;
                    Service?.SetRetrievalMode(RetrievalMode.Filtering);
                }
                else if (e.Key == Key.NumPad2 && Keyboard.Modifiers == ModifierKeys.Control ||
                         e.Key == Key.D2      && Keyboard.Modifiers == ModifierKeys.Control)
                {
                    e.Handled = true;
                    Service?.SetRetrievalMode(RetrievalMode.Picking);
                }
                else if (e.Key == Key.NumPad3 && Keyboard.Modifiers == ModifierKeys.Control ||
                         e.Key == Key.D3      && Keyboard.Modifiers == ModifierKeys.Control)
                {
                    e.Handled = true;
                    // Opens the filter view on the right through the app's feature storage;
                    // nothing happens if the state manager or storage is null.
                    App.StateManager?.FeaturesStorage?.LoadFeature<IFilterView<ElementItem>>(Enums.Direction.Right);
                }
                else if (e.Key == Key.Q && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
                {
                    // Override needs no checked items, unlike Add and Remove below, which require
                    // at least one checked item in the owner list.
                    e.Handled = true;
                    Service?.RetrieveFloors( Enums.ListInteraction.Override);
                }
                else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
                         e.Key == Key.A && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
                {
                    e.Handled = true;
                    Service?.RetrieveFloors(Enums.ListInteraction.Add);
                }
                else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
                         e.Key == Key.Z && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
                {
                    e.Handled = true;
                    Service?.RetrieveFloors(Enums.ListInteraction.Remove);
                }
            }
            // Outside the Masters block, so Ctrl+Shift+X empties the list at any level, but only
            // when checked items exist; a null in the chain makes the count test false.
            if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
                e.Key == Key.X && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                e.Handled = true;
                // Reaches the service through ListOwner rather than OwnerListControl, so emptying
                // still works when the first control is not an IListControl<ElementItem>.
                ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.EmptyList();
            }
        }

        private void IncludeLinkedModelsButton_CheckChanged(object sender, RoutedEventArgs e)
        {
            // Toggling linked models makes the service set its collections again.
            Service?.SetCollections();
        }

        private void RetrievalModeFilteringMenuItem_Click(object sender, RoutedEventArgs e) => Service?.SetRetrievalMode(RetrievalMode.Filtering);
        private void RetrievalModePickingMenuItem_Click(object sender, RoutedEventArgs e) => Service?.SetRetrievalMode(RetrievalMode.Picking);
        private void OverrideListButton_Click(object sender, RoutedEventArgs e) => Service?.RetrieveFloors( Enums.ListInteraction.Override);
        private void AddToListButton_Click(object sender, RoutedEventArgs e) => Service?.RetrieveFloors( Enums.ListInteraction.Add);
        private void RemoveFromListButton_Click(object sender, RoutedEventArgs e) => Service?.RetrieveFloors( Enums.ListInteraction.Remove);
        /// <summary>
        /// Unlike Ctrl+Shift+X, the clear button empties the list without checking the level or
        /// checked items.
        /// </summary>
        private void ClearListButton_Click(object sender, RoutedEventArgs e) => ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.EmptyList();
    }
}
