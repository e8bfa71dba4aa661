/*
 * Builds a WPF listing panel for ElementItem parts and forwards its keyboard shortcuts, menu items
 * and buttons to a PartsListingComponentCoreService. The constructor links the panel to the
 * owner's first list control and copies the owner's source elements and edition into a new
 * PartsListingData. Only then does it create and initialise the service, apply resources, load the
 * XAML and bind the view to itself. The handlers act only through the service or the owner's list
 * control. At list level One they switch retrieval mode or override, add and remove elements; at
 * level Two they add or remove parts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Dtos.Features.Listing;
using MelriZa.Model;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.Listing;

namespace MelriZa.Views.Components.Listing
{
    /// <summary>
    /// Interação lógica para PartsListingComponent.xaml
    /// </summary>
    public partial class PartsListingComponent : ListingControlBase, MelriZa.Abstractions.Interfaces.UI.Components.Listing.IPartsListingComponent<ElementItem>
    {
        // Constructors  ===========================================================================

        public PartsListingComponent
        (
            MelriZa.Abstractions.Interfaces.Application.IApp app,
            IListOwnerView listOwner
        ) : base (app, listOwner)
        {
            // Takes the owner's first list control as IListControl<ElementItem>. This is null when
            // the owner has no controls or the first is of another type, and then every level
            // check in the key handler fails.
            OwnerListControl = 
                (ListOwner?.GetListControls()?.FirstOrDefault()) as 
                IListControl<ElementItem>;

            Data = new PartsListingData();

            // The owner must implement IMainListOwnerUserControl<ElementItem> and its data must be
            // EditionData; otherwise these direct casts and the member access throw during
            // construction.
            Data.SourceElements = ((IMainListOwnerUserControl<ElementItem>) ListOwner).GetData().SourceElements;
            Data.Edition = (((IMainListOwnerUserControl<ElementItem>) ListOwner).GetData() as EditionData).Edition;

            // Data is filled before the service is created with this component and before
            // SetInitialValues runs.
            Service = new PartsListingComponentCoreService<ElementItem>(app, this);

            Service.SetInitialValues();

            SetResources(app);

            // Runs after SetResources, so resource lookups made while the XAML loads see what
            // SetResources added.
            InitializeComponent();

            // Bindings in the XAML resolve against this component's own properties.
            this.DataContext = this;
        }
        
        // Methods  ================================================- Abstract Methods  =============

        public override IListingData GetData()
        {
            // Returns the PartsListingData built in the constructor.
            return Data;
        }

        public override IListingComponentCoreService GetService()
        {
            return Service;
        }

        // Methods  =============================================- Specific Event Handlers  =========
        
        public void OnListUpdate()
        {
            
        }

        /// <summary>
        /// Dispatches shortcuts by the owner list's level. Ctrl+1/2/3 require Modifiers to equal
        /// Control exactly, so Ctrl+Shift+1 does nothing. Ctrl+Shift combinations mask out other
        /// modifiers, so Ctrl+Shift+Alt+Q still overrides the list.
        /// </summary>
        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (OwnerListControl?.TreeList?.Level == ListLevel.One)
            {
                // && binds tighter than ||, so each half pairs one key (numpad or top-row digit)
                // with the Control check.
                if (
                    (
                        e.Key == Key.NumPad1 &&
                        Keyboard.Modifiers == ModifierKeys.Control ||
                        e.Key == Key.D1 &&
                        Keyboard.Modifiers == ModifierKeys.Control
                    )
                )
                {
                    e.Handled = true;

                    Service?.SetRetrievalMode(RetrievalMode.Filtering);
                }
                else 
                if (
                    (
                        e.Key == Key.NumPad2 &&
                        Keyboard.Modifiers == ModifierKeys.Control ||
                        e.Key == Key.D2 &&
                        Keyboard.Modifiers == ModifierKeys.Control
                    )
                )
                {
                    e.Handled = true;

                    Service?.SetRetrievalMode(RetrievalMode.Picking);
                }
                else
                if (
                    (
                        e.Key == Key.NumPad3 &&
                        Keyboard.Modifiers == ModifierKeys.Control ||
                        e.Key == Key.D3 &&
                        Keyboard.Modifiers == ModifierKeys.Control
                    )
                )
                {
                    e.Handled = true;

                    // Opens the filter view feature moving forward, instead of changing the
                    // retrieval mode.
                    App.StateManager?.FeaturesStorage?.LoadFeature<IFilterView<ElementItem>>(Direction.Forth, false);
                }
                else
                if (
                    e.Key == Key.Q && 
                    (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) ==
                        (ModifierKeys.Control | ModifierKeys.Shift)
                )
                {
                    e.Handled = true;

                    // Unlike Add and Remove below, Override does not require any checked items in
                    // the list.
                    Service?.RetrieveElements(ListInteraction.Override);
                }
                else
                if (
                    OwnerListControl?.Data?.CheckedListedItems?.Count > 0
                    && e.Key == Key.A && 
                    (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) ==
                        (ModifierKeys.Control | ModifierKeys.Shift)
                )
                {
                    e.Handled = true;

                    // Add and Remove apply only when the owner list has at least one checked item;
                    // with none, the key is left unhandled.
                    Service?.RetrieveElements(ListInteraction.Add);
                }
                else
                if (
                    OwnerListControl?.Data?.CheckedListedItems?.Count > 0
                    && e.Key == Key.Z && 
                    (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) ==
                        (ModifierKeys.Control | ModifierKeys.Shift)
                )
                {
                    e.Handled = true;

                    Service?.RetrieveElements(ListInteraction.Remove);
                }
            }
            else
            if (OwnerListControl?.TreeList?.Level == ListLevel.Two)
            {
                if
                (
                    OwnerListControl?.Data?.CheckedListedItems?.Count > 0
                    &&
                    (
                        e.Key == Key.A &&
                        (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) ==
                            (ModifierKeys.Control | ModifierKeys.Shift)
                    )
                )
                {
                    e.Handled = true;

                    // Add at level Two goes through MakeRequest with a lambda, while Remove and
                    // the dividing-element removal below call the service directly; the buttons
                    // keep the same split.
                    Service?.MakeRequest(() => Service.RetrievePartsInLevelTwo(ListInteraction.Add));
                }
                else
                if
                (
                    OwnerListControl?.Data?.CheckedListedItems?.Count > 0 && 
                    (
                        e.Key == Key.Z &&
                        (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) ==
                            (ModifierKeys.Control | ModifierKeys.Shift)
                    )
                )
                {
                    e.Handled = true;

                    Service?.RetrievePartsInLevelTwo(ListInteraction.Remove);
                }
                else
                if
                (
                    OwnerListControl?.Data?.CheckedListedItems?.Count > 0 && 
                    (
                        e.Key == Key.C &&
                        (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) ==
                            (ModifierKeys.Control | ModifierKeys.Shift)
                    )
                )
                {
                    e.Handled = true;

                    // Ctrl+Shift+C with checked items calls RemovePartsFromDividingElements on the
                    // service.
                    Service?.RemovePartsFromDividingElements();
                }
            }

            // Checked after the level branches and at any level, including when OwnerListControl
            // is null. X is not used above, so at most one action runs per key press.
            if
            (
                OwnerListControl?.Data?.CheckedListedItems?.Count > 0 && 
                (
                    e.Key == Key.X &&
                    (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) ==
                        (ModifierKeys.Control | ModifierKeys.Shift)
                )
            )
            {
                e.Handled = true;

                // Returns the first list control to level One through its own service, looked up
                // again from the owner rather than from OwnerListControl.
                ListOwner?.GetListControls()
                    ?.FirstOrDefault()
                    ?.GetService()
                    ?.ChangeListLevel(ListLevel.One);
            }
        }

        private void IncludeLinkedModelsButton_CheckChanged(object sender, RoutedEventArgs e)
        {
            // Rebuilds the collections from the source elements, telling the service that the
            // categories did not change.
            this.Service?.SetCollections
            (
                categoriesChanged: false, 
                retrieveElementsFromSourceElements: true
            );
        }

        /// <summary>
        /// Menu equivalent of Ctrl+1; like the other menu items and buttons, it ignores the list
        /// level and checked items.
        /// </summary>
        private void RetrievalModeFilteringMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetRetrievalMode(RetrievalMode.Filtering);
        }

        /// <summary>
        /// Menu equivalent of Ctrl+2.
        /// </summary>
        private void RetrievalModePickingMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetRetrievalMode(RetrievalMode.Picking);
        }
        /// <summary>
        /// Each of these three menu items passes one DividingCategoryMode value to the service.
        /// </summary>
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

        /// <summary>
        /// Button equivalent of Ctrl+Shift+Q.
        /// </summary>
        private void OverrideListButton_Click(object sender, RoutedEventArgs e)
        {
            this.Service?.RetrieveElements(ListInteraction.Override);
        }
        /// <summary>
        /// Button equivalent of Ctrl+Shift+A, but it does not require checked items.
        /// </summary>
        private void AddToListButton_Click(object sender, RoutedEventArgs e)
        {
            this.Service?.RetrieveElements(ListInteraction.Add);
        }
        /// <summary>
        /// Button equivalent of Ctrl+Shift+Z, likewise without the checked-item condition.
        /// </summary>
        private void RemoveFromListButton_Click(object sender, RoutedEventArgs e)
        {
            this.Service?.RetrieveElements(ListInteraction.Remove);
        }
        private void LevelTwoAddToListButton_Click(object sender, RoutedEventArgs e)
        {
            // Level Two add wrapped in MakeRequest, as in the Ctrl+Shift+A shortcut.
            Service?.MakeRequest(() => Service.RetrievePartsInLevelTwo(ListInteraction.Add));
        }

        private void LevelTwoRemoveFromListButton_Click(object sender, RoutedEventArgs e)
        {
            // Level Two removal, called directly as in the Ctrl+Shift+Z shortcut.
            this.Service?.RetrievePartsInLevelTwo(ListInteraction.Remove);
        }
        private void InteractingPartsRemoveFromListByPickingButton_Click(object sender, RoutedEventArgs e)
        {
            // Same action as Ctrl+Shift+C at level Two.
            this.Service?.RemovePartsFromDividingElements();
        }

        private void ClearListButton_Click(object sender, RoutedEventArgs e)
        {
            // Same action as Ctrl+Shift+X, but without the checked-item condition.
            ListOwner?.GetListControls()
                ?.FirstOrDefault()
                ?.GetService()
                ?.ChangeListLevel(ListLevel.One);
        }
    }
}
