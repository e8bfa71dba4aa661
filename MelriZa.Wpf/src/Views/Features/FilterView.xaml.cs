/*
 * Hosts a WPF filter panel for ElementItem results: four filter controls for categories, families,
 * types and parameters sit beside a result list and a vertical visualization toolbar. The
 * constructor builds the data object and a FilterViewCoreService and seeds its collections. It
 * then loads the XAML and wires up the named controls, so the service exists before any handler
 * can fire. Buttons, menu items, combo-box selections and keyboard shortcuts all forward to that
 * service, and the retrieval buttons, the send button and the selection changes go through its
 * MakeRequest wrapper. Clearing the results goes to the list control's own service instead.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Abstractions.Services;
using MelriZa.CustomControls.Buttons;
using MelriZa.CustomControls.ItemsControls;
using MelriZa.Enums;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Dtos.Features.Filter;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features;
using MelriZa.Views.Lists;
using MelriZa.Views.Tools;

namespace MelriZa.Views.Features
{
    public partial class FilterView : IFilterView<ElementItem>
    {
        /// <summary>
        /// The four filter controls are get-only and are assigned from XAML-named elements in the
        /// constructor, so they stay null until InitializeComponent has run.
        /// </summary>
        public IFilterItemsControl CategoriesControl { get; }
        public IFilterItemsControl FamiliesControl { get; }
        public IFilterItemsControl TypesControl { get; }
        public IFilterItemsControl ParametersControl { get; }
        public FilterData<ElementItem> Data { get; }
        /// <summary>
        /// Handed this view at construction; the handlers keep no state of their own and pass all
        /// filter work to this service.
        /// </summary>
        public FilterViewCoreService<ElementItem> Service { get; }

        public FilterView(IApp app, string viewTitle = "Filter")
            : base(app, viewTitle)
        {
            MainContainerType = MainContainerType.GridWithFixedWidthExpander;

            InitializeBaseDependencies(app);

            ListControl = new ElementListView(App, this, false, ListLevel.One);

            Data = new FilterData<ElementItem>();
            Service = new FilterViewCoreService<ElementItem>(App, this);
            // Initial values are set before the first collection load, which passes true; the
            // later reloads in ExecuteOnLoading and the linked-models toggle pass false.
            Service.SetInitialValues();
            Service.SetCollections(true);

            // Called before InitializeComponent, so any resources it supplies are already in place
            // when the XAML is loaded.
            SetResources(null);
            InitializeComponent();

            // ItemsListSlot and VisualToolsSlot only exist after InitializeComponent, so these
            // slot assignments must come after it.
            ItemsListSlot.Content = ListControl;

            // Registers this instance in the feature storage; if App, its StateManager or its
            // storage is null, the null-conditional chain skips registration without error.
            App?.StateManager?.FeaturesStorage?.AddInstance<FilterView>(this);

            VisualizationToolsView = new VisualizationToolsVertView(app, this);
            VisualToolsSlot.Content = VisualizationToolsView;

            // Exposes the XAML controls through the interface properties and gives each a
            // combo-box name that matches the SelectionChanged handlers below.
            CategoriesControl = Categories;
            CategoriesControl.ComboBoxName = "CategoryComboBox";
            FamiliesControl = Families;
            FamiliesControl.ComboBoxName = "FamilyComboBox";
            TypesControl = Types;
            TypesControl.ComboBoxName = "TypeComboBox";
            ParametersControl = Parameters;
            ParametersControl.ComboBoxName = "ParameterComboBox";

            // Set last, so bindings to this view's properties see the fully built Data, Service
            // and filter controls.
            DataContext = this;
        }

        public override IMainControlData GetData()
        {
            return Data;
        }

        public override IMainControlCoreService GetService()
        {
            return Service;
        }

        /// <summary>
        /// The base loading runs first, then the collections are refreshed with false, unlike the
        /// true used during construction.
        /// </summary>
        public override void ExecuteOnLoading()
        {
            base.ExecuteOnLoading();
            Service?.SetCollections(false);
        }

        private void FilterView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The Ctrl+Shift shortcuts are tested in order, and each fires only while its matching
            // button is enabled, so a shortcut cannot do what the UI currently disallows. The mask
            // test needs both Ctrl and Shift but ignores extra modifiers: Ctrl+Shift+Alt+Q still
            // matches, while Ctrl+Q does not.
            if (OverrideItemsButton.IsEnabled &&
                (e.Key == Key.Q && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)))
            {
                // Marking this tunnelling event handled keeps the focused child, such as a combo
                // box, from also acting on the key. This shortcut calls RetrieveElements directly,
                // not through MakeRequest as the button handler does.
                e.Handled = true;
                Service?.RetrieveElements(ListInteraction.Override);
                return;
            }
            else if (AddItemsButton.IsEnabled &&
                (e.Key == Key.A && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)))
            {
                e.Handled = true;
                Service?.RetrieveElements(ListInteraction.Add);
                return;
            }
            else if (RemoveItemsButton.IsEnabled &&
                (e.Key == Key.Z && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)))
            {
                e.Handled = true;
                Service?.RetrieveElements(ListInteraction.Remove);
                return;
            }
            else if (ClearItemsButton.IsEnabled &&
                (e.Key == Key.X && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)))
            {
                e.Handled = true;
                // Empties the result list through the list's own service, firing the list update.
                ListControl?.Service?.EmptyList(true);
                return;
            }
            else if (AddCategoryButton.IsEnabled &&
                (e.Key == Key.C && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)))
            {
                // The category, family, type and parameter shortcuts mirror the Add and Remove
                // buttons; the Clear buttons have no shortcut.
                e.Handled = true;
                Service?.AddCategoryItem();
                return;
            }
            else if (RemoveCategoryButton.IsEnabled &&
                (e.Key == Key.V && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)))
            {
                e.Handled = true;
                Service?.RemoveCategoryItem();
                return;
            }
            else if (AddFamilyButton.IsEnabled &&
                (e.Key == Key.F && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)))
            {
                e.Handled = true;
                Service?.AddFamilyItem();
                return;
            }
            else if (RemoveFamilyButton.IsEnabled &&
                (e.Key == Key.G && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)))
            {
                e.Handled = true;
                Service?.RemoveFamilyItem();
                return;
            }
            else if (AddTypeButton.IsEnabled &&
                (e.Key == Key.T && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)))
            {
                e.Handled = true;
                Service?.AddTypeItem();
                return;
            }
            else if (RemoveTypeButton.IsEnabled &&
                (e.Key == Key.Y && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)))
            {
                e.Handled = true;
                Service?.RemoveTypeItem();
                return;
            }
            else if (AddParameterButton.IsEnabled &&
                (e.Key == Key.P && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)))
            {
                e.Handled = true;
                Service?.AddParameterItem();
                return;
            }
            else if (RemoveParameterButton.IsEnabled &&
                (e.Key == Key.O && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)))
            {
                e.Handled = true;
                Service?.RemoveParameterItem();
                return;
            }
            else if ((e.Key == Key.OemPeriod && Keyboard.Modifiers == ModifierKeys.Control) ||
                     (e.Key == Key.Decimal && Keyboard.Modifiers == ModifierKeys.Control))
            {
                // These three interaction shortcuts need Ctrl alone, so Ctrl+Shift+Plus is
                // ignored. Each accepts both the main-keyboard key and its numeric-keypad key.
                // They only change the interaction mode and check no button state.
                e.Handled = true;
                Service?.SetListInteraction(ListInteraction.Override);
                return;
            }
            else if ((e.Key == Key.OemPlus && Keyboard.Modifiers == ModifierKeys.Control) ||
                     (e.Key == Key.Add && Keyboard.Modifiers == ModifierKeys.Control))
            {
                e.Handled = true;
                Service?.SetListInteraction(ListInteraction.Add);
                return;
            }
            else if ((e.Key == Key.OemMinus && Keyboard.Modifiers == ModifierKeys.Control) ||
                     (e.Key == Key.Subtract && Keyboard.Modifiers == ModifierKeys.Control))
            {
                e.Handled = true;
                Service?.SetListInteraction(ListInteraction.Remove);
                return;
            }
        }

        private void ComboBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Pressing Enter in a combo box moves keyboard focus to the next element in tab order,
            // so the user can step through the filter inputs from the keyboard.
            if (e.Key == Key.Enter && e.Key == Key.Enter)
            {
                (sender as UIElement)?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        /// Switching whether linked models are included reloads the collections the same way
        /// loading does.
        /// </summary>
        private void IncludeLinkedModelsToggleButton_ValueChanged(object sender, RoutedEventArgs e)
        {
            Service?.SetCollections(false);
        }

        private void CategoryComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The row item comes from the combo box's DataContext; a DataContext of any other type
            // makes the as-cast pass null to the service.
            if (sender is ComboBox comboBox)
            {
                // The selection work is wrapped in MakeRequest, and the closure captures the combo
                // box, so its DataContext is read when MakeRequest runs the lambda.
                Service?.MakeRequest(() =>
                {
                    Service?.CategorySelectionProcess(comboBox.DataContext as CategoryItem<ElementItem>, true);
                });
            }
        }

        private void FamilyComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                Service?.MakeRequest(() =>
                {
                    Service?.FamilySelectionProcess(comboBox.DataContext as FamilyItem<ElementItem>, true);
                });
            }
        }

        private void TypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                Service?.MakeRequest(() =>
                {
                    Service?.TypeSelectionProcess(comboBox.DataContext as TypeItem<ElementItem>, true);
                });
            }
        }

        private void ParameterComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                // Parameter selection passes no flag, unlike the category, family and type
                // selections.
                Service?.MakeRequest(() =>
                {
                    Service?.ParameterSelectionProcess(comboBox.DataContext as ParameterItem);
                });
            }
        }

        private void ConditionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                // Changing the condition only updates the parameter's input type and, unlike the
                // selections above, is not wrapped in MakeRequest.
                Service?.SetParameterInputType(comboBox.DataContext as ParameterItem);
            }
        }

        /// <summary>
        /// The Add, Remove and Clear buttons for each of the four filter levels call the service
        /// directly, with no MakeRequest wrapper.
        /// </summary>
        private void AddCategoryButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.AddCategoryItem();
        }

        private void RemoveCategoryButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.RemoveCategoryItem();
        }

        private void ClearCategoriesButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.ClearCategoryItems();
        }

        private void AddFamilyButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.AddFamilyItem();
        }

        private void RemoveFamilyButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.RemoveFamilyItem();
        }

        private void ClearFamiliesButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.ClearFamilyItems();
        }

        private void AddTypeButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.AddTypeItem();
        }

        private void RemoveTypeButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.RemoveTypeItem();
        }

        private void ClearTypesButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.ClearTypeItems();
        }

        private void AddParameterButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.AddParameterItem();
        }

        private void RemoveParameterButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.RemoveParameterItem();
        }

        private void ClearParametersButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.ClearParameterItems();
        }

        private void OverrideItemsButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.MakeRequest(() =>
            {
                // Service is get-only and assigned in the constructor, so the unguarded call
                // inside the lambda reaches the same instance the outer null check saw.
                Service.RetrieveElements(ListInteraction.Override);
            });
        }

        private void AddItemsButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.MakeRequest(() =>
            {
                Service.RetrieveElements(ListInteraction.Add);
            });
        }

        private void RemoveItemsButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.MakeRequest(() =>
            {
                Service.RetrieveElements(ListInteraction.Remove);
            });
        }

        /// <summary>
        /// Clearing empties the list through the list control's own service, not the filter
        /// service, the same path the Ctrl+Shift+X shortcut takes.
        /// </summary>
        private void ClearItemsButton_Click(object sender, RoutedEventArgs e)
        {
            ListControl?.Service?.EmptyList(true);
        }

        /// <summary>
        /// The menu items set the interaction mode, the same as the Ctrl shortcuts, without
        /// retrieving any elements.
        /// </summary>
        private void OverrideListInteractionMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetListInteraction(ListInteraction.Override);
        }

        private void AddListInteractionMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetListInteraction(ListInteraction.Add);
        }

        private void RemoveListInteractionMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetListInteraction(ListInteraction.Remove);
        }

        /// <summary>
        /// Sending the current elements to the loaded feature also goes through MakeRequest, like
        /// the retrieval buttons.
        /// </summary>
        private void SendItemsButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.MakeRequest(() =>
            {
                Service.SendELementsToLoadedFeature();
            });
        }
    }
}
