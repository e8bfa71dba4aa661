/*
 * Provides the WPF code-behind for a rooms listing panel that sends button clicks, menu choices
 * and keyboard shortcuts to a RoomsListingComponentCoreService, which does the actual room
 * retrieval and removal. The constructor takes the first list control of the owning view and
 * shares the owner's source elements through Data. It then builds and primes the service before
 * the XAML loads, and binds the view to itself. Which shortcuts apply depends on the owner list's
 * current level, and clearing back to level one works at any level.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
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
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Features.Listing;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.Listing;

namespace MelriZa.Views.Components.Listing
{
    // Rooms listing component.
    public partial class RoomsListingComponent : ListingControlBase, IRoomsListingComponent<ElementItem>
    {
        public RoomsListingData Data { get; }
        public RoomsListingComponentCoreService<ElementItem> Service { get; }
        public IListControl<ElementItem> OwnerListControl { get; }

        public RoomsListingComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
        {
            // Takes the first list control and casts it with as, so a missing or differently typed
            // control leaves this null and the null-conditional calls below do nothing.
            OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;
            // A hard cast: an owner that does not implement IMainListOwnerUserControl throws
            // InvalidCastException, and a null owner throws NullReferenceException at GetData.
            Data = new() { SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements };
            // The service receives this component, so it is created after OwnerListControl and
            // Data, which it may read, and then given its initial values.
            Service = new(app, this);
            Service.SetInitialValues();
            // Runs before InitializeComponent, so whatever it sets up is in place when the XAML is
            // loaded.
            SetResources(app);

            InitializeComponent();
            // Binding to itself lets the XAML reach Data and Service directly.
            DataContext = this;
        }

        /// <summary>
        /// Exposes the concrete Data and Service through the base class's interface types.
        /// </summary>
        public override IListingData GetData() { return Data; }
        public override IListingComponentCoreService GetService() { return Service; }

        public void OnListUpdate()
        {
        }

        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // A null owner list control makes both level checks false, so only the X shortcut
            // below can still fire.
            if (((IListControl)OwnerListControl)?.TreeList?.Level == ListLevel.One)
            {
                // The digit shortcuts compare modifiers with ==, so only Ctrl alone counts: Ctrl+1
                // on either keypad switches to filtering, but Ctrl+Shift+1 matches nothing.
                if ((e.Key == Key.NumPad1 && Keyboard.Modifiers == ModifierKeys.Control)
                    || e.Key == Key.D1 && Keyboard.Modifiers == ModifierKeys.Control)
                {
                    e.Handled = true;
                    Service?.SetRetrievalMode(RetrievalMode.Filtering);
                }
                else if ((e.Key == Key.NumPad2 && Keyboard.Modifiers == ModifierKeys.Control)
                    || (e.Key == Key.D2 && Keyboard.Modifiers == ModifierKeys.Control))
                {
                    e.Handled = true;
                    Service?.SetRetrievalMode(RetrievalMode.Picking);
                }
                else if ((e.Key == Key.NumPad3 && Keyboard.Modifiers == ModifierKeys.Control)
                    || (e.Key == Key.D3 && Keyboard.Modifiers == ModifierKeys.Control))
                {
                    e.Handled = true;
                    App.StateManager?.FeaturesStorage?.LoadFeature<IFilterView<ElementItem>>(Direction.Left, false);
                }
                else if (e.Key == Key.Q && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
                {
                    e.Handled = true;
                    Service?.RetrieveRooms(ListInteraction.Override);
                }
                else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0
                    && e.Key == Key.A && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
                {
                    e.Handled = true;
                    Service?.RetrieveRooms(ListInteraction.Add);
                }
                else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0
                    && e.Key == Key.Z && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
                {
                    e.Handled = true;
                    Service?.RetrieveRooms(ListInteraction.Remove);
                }
            }
            else if (((IListControl)OwnerListControl)?.TreeList?.Level == ListLevel.Two)
            {
                // At level two, Ctrl+Shift+C removes the checked elements from their rooms.
                if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0
                    && e.Key == Key.C && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
                {
                    e.Handled = true;
                    Service?.RemoveElementsFromRooms();
                }
            }
            // Checked regardless of level, this is the keyboard form of the clear button and
            // passes the same true flag.
            if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0
                && e.Key == Key.X && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                e.Handled = true;
                ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.ChangeListLevel(ListLevel.One, true);
            }
        }


        private void IncludeLinkedModelsButton_CheckChanged(object sender, RoutedEventArgs e)
        {
            // Routes the linked-models toggle to the service, which rebuilds its collections with
            // the fixed arguments false and true.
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
            Service?.RetrieveRooms(ListInteraction.Override);
        }

        private void AddToListButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.RetrieveRooms(ListInteraction.Add);
        }

        private void RemoveFromListButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.RetrieveRooms(ListInteraction.Remove);
        }

        private void RoomElementsRemoveFromListButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.RemoveElementsFromRooms();
        }

        private void BackToLevelOneButton_Click(object sender, RoutedEventArgs e)
        {
            // Returns to level one and keeps the listed items, unlike the clear button.
            ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.ChangeListLevel(ListLevel.One);
        }

        private void ClearListButton_Click(object sender, RoutedEventArgs e)
        {
            // Same call as the back button but with true, which the back button's comment
            // contrasts as clearing the listed items.
            ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.ChangeListLevel(ListLevel.One, true);
        }
    }
}
