/*
 * The code-behind for a Revit rooms listing panel wires its controls to a core service. The
 * constructor takes the owner's first element list control, seeds a RoomsListingData with the
 * owner's source elements, and builds and initialises the service before InitializeComponent, so
 * the service state exists before XAML bindings attach. Buttons, menu items and Ctrl/Ctrl+Shift
 * shortcuts then call that service. Shortcuts are gated by the owner list's current level: level 0
 * handles retrieval modes, the filter view and room retrieval, and level 1 handles removing
 * elements from rooms. Clearing back to level zero works from any level.
 */
using Autodesk.Revit.UI;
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
using MelriZa.Abstractions.Interfaces.UI.Windows;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Features.Listing;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.Listing;
using MelriZa.Services.Stateful;
using MelriZa.ViewModel.Features.Listing;

namespace MelriZa.Views.Components.Listing {
    public partial class RoomsListingComponent : ListingControlBase, IRoomsListingComponent<ElementItem> {
        public RoomsListingComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner) {
            // The cast yields null when the owner has no list controls or the first one is not an
            // element list. In that case every level test below compares null and fails, so no
            // shortcut fires.
            OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;

            Data = new RoomsListingData();
            ((RoomsListingData)Data).SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements;
            // The service receives this component and is created after Data, so it can see the
            // seeded source elements when SetInitialValues runs.
            Service = new RoomsListingComponentCoreService<ElementItem>(app, this);

            Service.SetInitialValues();

            SetResources(app);

            InitializeComponent();
            // Binding to the component itself lets the XAML reach its own properties, such as Data
            // and Service.
            this.DataContext = this;
        }

        public override IListingData GetData() {
            return Data;
        }

        public override IListingComponentCoreService GetService() {
            return Service;
        }

        public void OnListUpdate() {
        }

        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e) {
            // A null level matches neither branch, but the clear check at the end is still
            // evaluated.
            if (OwnerListControl?.TreeList?.Level == 0) {
                // MODES
                if (e.Key == Key.NumPad1 && Keyboard.Modifiers == ModifierKeys.Control || e.Key == Key.D1 && Keyboard.Modifiers == ModifierKeys.Control) {
                    // Marking the key handled keeps the tree list and later handlers from also
                    // acting on it.
                    e.Handled = true;
                    Service?.SetRetrievalMode(RetrievalMode.Filtering);

                }
                else if (e.Key == Key.NumPad2 && Keyboard.Modifiers == ModifierKeys.Control || e.Key == Key.D2 && Keyboard.Modifiers == ModifierKeys.Control) {
                    e.Handled = true;
                    Service?.SetRetrievalMode(RetrievalMode.Picking);

                }
                else if (e.Key == Key.NumPad3 && Keyboard.Modifiers == ModifierKeys.Control || e.Key == Key.D3 && Keyboard.Modifiers == ModifierKeys.Control) {
                    e.Handled = true;
                    // This opens the element filter view in the list direction rather than
                    // changing the retrieval mode.
                    App.StateManager?.FeaturesStorage?.LoadFeature<IFilterView<ElementItem>>(Direction.List, false);

                    // MELRIZA LEVEL 0
                    // OVERRIDE LIST: CTRL SHIFT Q
                }
                else if (e.Key == Key.Q && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)) {
                    e.Handled = true;
                    Service?.RetrieveRooms(ListInteraction.Override, null);

                    // ADD TO LIST: CTRL SHIFT A
                }
                else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 && e.Key == Key.A && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)) {
                    e.Handled = true;
                    Service?.RetrieveRooms(ListInteraction.Add, null);

                    // REMOVE FROM LIST: CTRL SHIFT Z
                }
                else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 && e.Key == Key.Z && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)) {
                    e.Handled = true;
                    Service?.RetrieveRooms(ListInteraction.Remove, null);
                }

            }
            else if (OwnerListControl?.TreeList?.Level == ListLevel.One) {
                // MELRIZA LEVEL 1
                // REMOVE ELEMENTS FROM ROOMS: CTRL SHIFT C
                if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 && e.Key == Key.C && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)) {
                    e.Handled = true;
                    Service?.RemoveElementsFromRooms();
                }
            }

            // CLEAR LIST FROM LEVEL 0 TO LEVEL 2: CTRL SHIFT X
            if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 && e.Key == Key.X && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)) {
                e.Handled = true;
                ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.ChangeListLevel(ListLevel.Zero, true);

            }
        }

        private void IncludeLinkedModelsButton_CheckChanged(object sender, RoutedEventArgs e) {
            // Toggling linked models makes the service rebuild its collections.
            Service?.SetCollections(false, true);
        }

        #region Level 0

        private void RetrievalModeFilteringMenuItem_Click(object sender, RoutedEventArgs e) {
            Service?.SetRetrievalMode(RetrievalMode.Filtering);
        }

        private void RetrievalModePickingMenuItem_Click(object sender, RoutedEventArgs e) {
            Service?.SetRetrievalMode(RetrievalMode.Picking);
        }

        private void OverrideListButton_Click(object sender, RoutedEventArgs e) {
            Service?.RetrieveRooms(ListInteraction.Override, null);
        }

        private void AddToListButton_Click(object sender, RoutedEventArgs e) {
            // The buttons call the same retrieval as the shortcuts, without the checked-item
            // requirement for add and remove.
            Service?.RetrieveRooms(ListInteraction.Add, null);
        }

        private void RemoveFromListButton_Click(object sender, RoutedEventArgs e) {
            Service?.RetrieveRooms(ListInteraction.Remove, null);
        }

        #endregion

        #region Level 1

        private void RoomElementsRemoveFromListButton_Click(object sender, RoutedEventArgs e) {
            Service?.RemoveElementsFromRooms();
        }

        #endregion

        private void ClearListButton_Click(object sender, RoutedEventArgs e) {
            // This matches Ctrl+Shift+X, but it fires even when no items are checked.
            ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.ChangeListLevel(ListLevel.Zero, true);
        }
    }
}
