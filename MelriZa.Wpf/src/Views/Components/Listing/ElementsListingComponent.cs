/*
 * Hosts the element-retrieval controls for a list owner's element list. The constructor builds
 * listing data sharing the owner's source elements, creates ElementsListingComponentCoreService
 * around this component and finds the owner's first list control. Buttons, menu items and
 * shortcuts then call RetrieveElements or SetRetrievalMode on that service, while clearing goes to
 * the owner list control's service. Except for the clear shortcut, shortcuts act only while the
 * owner tree list is at the parent level.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using View = MelriZa.Abstractions.Interfaces.UI.IView;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.CustomControls.Buttons;
using MelriZa.Enums;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Dtos.Features.Listing;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.Listing;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Enums.Modes;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Abstractions.Interfaces.Model.Data;

namespace MelriZa.Views.Components.Listing
{
    public partial class ElementsListingComponent : ListingControlBase, IElementsListingComponent<ElementItem>
    {
        public
            ElementsListingComponent
                (IApp app, IListOwnerView listOwner)
            :
            base(app, listOwner)
        {
            // If the first list control is missing or not an IListControl<ElementItem>,
            // OwnerListControl stays null. The level and checked-item checks below then evaluate
            // false.
            OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;

            Data = new ElementsListingData();
            // Here the owner must be an IMainListOwnerUserControl<ElementItem>; any other owner
            // makes this cast throw.
            Data.SourceElements =
                ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements;

            Service = new ElementsListingComponentCoreService<ElementItem>(app, this);

            // Initial values are set before InitializeComponent and before the DataContext points
            // bindings at this instance.
            Service.SetInitialValues();

            SetResources(app);

            InitializeComponent();
            this.DataContext = this;
        }

        public override IListingData GetData() => Data;

        public override IListingComponentCoreService GetService() => Service;

        public void OnListUpdate() { }

        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The digit and letter shortcuts act only at the parent level of the owner tree list.
            if (OwnerListControl?.TreeList?.Level == ListLevel.Parent)
            {
                // Ctrl+1 and Ctrl+NumPad1 are equivalent, and any extra modifier such as Shift
                // breaks the exact equality.
                if (e.Key == Key.NumPad1 && Keyboard.Modifiers == ModifierKeys.Control
                        ||
                        e.Key == Key.D1 && Keyboard.Modifiers == ModifierKeys.Control)
                {
                    e.Handled = true;

                    Service?.SetRetrievalMode(RetrievalMode.Filtering);
                }
                else if (e.Key == Key.NumPad2 && Keyboard.Modifiers == ModifierKeys.Control
                            ||
                            e.Key == Key.D2 && Keyboard.Modifiers == ModifierKeys.Control)
                {
                    e.Handled = true;

                    Service?.SetRetrievalMode(RetrievalMode.Picking);
                }
                else if (e.Key == Key.NumPad3 && Keyboard.Modifiers == ModifierKeys.Control
                            ||
                            e.Key == Key.D3 && Keyboard.Modifiers == ModifierKeys.Control)
                {
                    e.Handled = true;

                    // Ctrl+3 loads the filter view feature in the Next direction.
                    App.StateManager?.FeaturesStorage?.
                        LoadFeature<IFilterView<ElementItem>>(Direction.Next);
                }
                else if (e.Key == Key.Q &&
                        (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) ==
                                     (ModifierKeys.Control | ModifierKeys.Shift))
                {
                    e.Handled = true;

                    // Override runs even with no checked items.
                    Service?.RetrieveElements(ListInteraction.OverrideList);
                }
                else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
                            e.Key == Key.A &&
                            (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) ==
                                (ModifierKeys.Control | ModifierKeys.Shift))
                {
                    // A null CheckedListedItems makes the Count comparison false, so add requires
                    // at least one checked item.
                    e.Handled = true;
                    Service?.RetrieveElements(ListInteraction.AddToList);
                }
                else if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
                            e.Key == Key.Z &&
                            (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) ==
                                (ModifierKeys.Control | ModifierKeys.Shift))
                {
                    e.Handled = true;
                    Service?.RetrieveElements(ListInteraction.RemoveFromList);
                }
            }

            // This check applies at any list level, but it still needs at least one checked item
            // before clearing.
            if (OwnerListControl?.Data?.CheckedListedItems?.Count > 0 &&
                e.Key == Key.X &&
                (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) ==
                (ModifierKeys.Control | ModifierKeys.Shift))
            {
                // Setting Handled keeps Ctrl+Shift+X from reaching the focused control.
                e.Handled = true;

                ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.EmptyList();
            }
        }

        private void IncludeLinkedModelsButton_CheckChanged(object sender, RoutedEventArgs e)
        {
            // Only the collections are reset here, with no change to the creation mode.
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
            Service?.RetrieveElements(ListInteraction.OverrideList);
        }

        private void AddToListButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.RetrieveElements(ListInteraction.AddToList);
        }

        private void RemoveFromListButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.RetrieveElements(ListInteraction.RemoveFromList);
        }

        private void ClearListButton_Click(object sender, RoutedEventArgs e)
        {
            // The button clears unconditionally, without the checked-item requirement of the
            // shortcut.
            ListOwner?.GetListControls()?.FirstOrDefault()?.GetService()?.EmptyList();
        }

        double View.MinWidth
        {
            // Forwards to the WPF MinWidth; the explicit interface member is not in scope through
            // this, so there is no recursion.
            get => this.MinWidth;
            set => this.MinWidth = value;
        }

        double View.MinHeight
        {
            get => this.MinHeight;
            set => this.MinHeight = value;
        }

        /// <summary>
        /// This calls FrameworkElement.FindName, which returns null for an unknown name.
        /// </summary>
        object View.FindName(string uIElement) => this.FindName(uIElement);
    }
}
