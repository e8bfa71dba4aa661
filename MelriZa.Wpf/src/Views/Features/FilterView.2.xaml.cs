/*
 * Hosts a filter feature that connects a list control, a vertical visualization tools panel and
 * four selector controls (categories, families, types and parameters) to a FilterViewCoreService.
 * Button clicks, menu clicks, combo-box changes and keyboard shortcuts are passed on to that
 * service, or to the list control's own service when the list is cleared. The constructor builds
 * Data and Service, sets initial values and loads collections before InitializeComponent, then
 * fills the XAML slots. Collections are reloaded when the view loads and when the linked-models
 * toggle changes. Element retrieval, sending, and category, family, type and parameter selection
 * changes run through Service.MakeRequest, while adding, removing and clearing filter items calls
 * the service directly.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Enums;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Dtos.Features.Filter;
using MelriZa.Model.Extensions;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features;
using MelriZa.Utilization.Revit.Model.FeaturesServices.Generic;
using MelriZa.Views.Lists;
using MelriZa.Views.Tools;

namespace MelriZa.Views.Features
{
    /// <summary>
    /// Interaction logic for FilterView.xaml
    /// </summary>
    public partial class FilterView 
        : MainOneListOwnerControlBase<ElementItem>, 
            IFilterView<ElementItem>
    {
        /// <summary>
        /// Data, Service and resources are set up before InitializeComponent. Every use of a named
        /// XAML element (ItemsListSlot, VisualToolsSlot, Categories, Families, Types, Parameters)
        /// comes after it, because WPF creates those fields inside InitializeComponent and they are
        /// null before that call.
        /// </summary>
        public FilterView(IApp app, string viewTitle = "Filter")
            : base(app, viewTitle)
        {
            MainContainerType = MainContainerType.MainFeatureView;
            InitializeBaseDependencies(app);
            ListControl = new ElementListView(
                App, this, false, ListLevel.MainList
            );
            Data = new FilterData<ElementItem>();
            Service = new FilterViewCoreService<ElementItem>(App, this);
            Service.SetInitialValues();
            // The constructor is the only caller here that passes loadParameters: true.
            // ExecuteOnLoading and the linked-models toggle call SetCollections with the
            // parameter's default value.
            Service.SetCollections(loadParameters: true);
            SetResources();
            InitializeComponent();
            ItemsListSlot.Content = ListControl;
            // Registers this view in the features storage held by the state manager. If App or any
            // step of that chain is null, the null-conditional operators skip the registration
            // without throwing.
            App?.StateManager?.FeaturesStorage?.AddInstance(this);
            VisualizationToolsView = new VisualizationToolsVertView(app, this);
            VisualToolsSlot.Content = VisualizationToolsView;
            // Each selector control receives a combo-box member name as a plain string. For
            // example, nameof(CategoryComboBox) yields "CategoryComboBox", so renaming that member
            // also changes the stored name.
            CategoriesControl = Categories;
            CategoriesControl.ComboBoxName = nameof(CategoryComboBox);
            FamiliesControl = Families;
            FamiliesControl.ComboBoxName = nameof(FamilyComboBox);
            TypesControl = Types;
            TypesControl.ComboBoxName = nameof(TypeComboBox);
            ParametersControl = Parameters;
            ParametersControl.ComboBoxName = nameof(ParameterComboBox);
            // The view itself is the binding source, so XAML bindings resolve against this
            // control's properties rather than against Data.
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

        public override void ExecuteOnLoading()
        {
            base.ExecuteOnLoading();
            // The base loading runs first, then the service rebuilds its collections using the
            // default loadParameters value.
            Service?.SetCollections();
        }
        
        /// <summary>
        /// Each Ctrl+Shift shortcut fires only while its matching button is enabled, so the
        /// keyboard follows the same enable state as the buttons. The mask keeps only the Ctrl and
        /// Shift bits before comparing, so both must be held and Alt may also be held. For example,
        /// Ctrl+Shift+Alt+Q masks to Ctrl|Shift and still matches. The first branch that matches
        /// marks the event handled, which keeps the key from reaching the focused control, and then
        /// returns.
        /// </summary>
        private void FilterView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers - Q, Elements - Override
            if (OverrideItemsButton.IsEnabled && 
                e.Key == Key.Q && 
                (Keyboard.Modifiers & (ModifierKeys.Control 
                                       | ModifierKeys.Shift)) 
                == (ModifierKeys.Control 
                    | ModifierKeys.Shift))
            {
                e.Handled = true;
                // The keyboard shortcuts call RetrieveElements directly, while the matching button
                // handlers wrap the same call in MakeRequest.
                Service?.RetrieveElements(ListInteraction.Override);
                return;
            }
            
            // Modifiers - A, Elements - Add
            if (AddItemsButton.IsEnabled && 
                e.Key == Key.A && 
                (Keyboard.Modifiers & (ModifierKeys.Control 
                                       | ModifierKeys.Shift)) 
                == (ModifierKeys.Control 
                    | ModifierKeys.Shift))
            {
                e.Handled = true;
                Service?.RetrieveElements(ListInteraction.Add);
                return;
            }
            
            // Modifiers - Z, Elements - Remove
            if (RemoveItemsButton.IsEnabled && 
                e.Key == Key.Z && 
                (Keyboard.Modifiers & (ModifierKeys.Control 
                                       | ModifierKeys.Shift)) 
                == (ModifierKeys.Control 
                    | ModifierKeys.Shift))
            {
                e.Handled = true;
                Service?.RetrieveElements(ListInteraction.Remove);
                return;
            }
            
            // Modifiers - X, Items - Clear
            if (ClearItemsButton.IsEnabled && 
                e.Key == Key.X && 
                (Keyboard.Modifiers & (ModifierKeys.Control 
                                       | ModifierKeys.Shift)) 
                == (ModifierKeys.Control 
                    | ModifierKeys.Shift))
            {
                e.Handled = true;
                // Clearing goes through the list control's own service rather than the filter
                // service, the same as ClearItemsButton_Click.
                ListControl?.Service?.EmptyList();
                return;
            }

            // Modifiers - C, Categories - Add
            if (AddCategoryButton.IsEnabled && 
                e.Key == Key.C && 
                (Keyboard.Modifiers & (ModifierKeys.Control 
                                       | ModifierKeys.Shift)) 
                == (ModifierKeys.Control 
                    | ModifierKeys.Shift))
            {
                e.Handled = true;
                Service?.AddCategoryItem();
                return;
            }

            // Modifiers - V, Categories - Remove
            if (RemoveCategoryButton.IsEnabled &&
                e.Key == Key.V && 
                (Keyboard.Modifiers & (ModifierKeys.Control 
                                       | ModifierKeys.Shift)) 
                == (ModifierKeys.Control 
                    | ModifierKeys.Shift))
            {
                e.Handled = true;
                Service?.RemoveCategoryItem();
                return;
            }
            
            // Modifiers - F, Families - Add
            if (AddFamilyButton.IsEnabled && 
                e.Key == Key.F && 
                (Keyboard.Modifiers & (ModifierKeys.Control 
                                       | ModifierKeys.Shift)) 
                == (ModifierKeys.Control 
                    | ModifierKeys.Shift))
            {
                e.Handled = true;
                Service?.AddFamilyItem();
                return;
            }

            // Modifiers - G, Families - Remove
            if (RemoveFamilyButton.IsEnabled &&
                e.Key == Key.G && 
                (Keyboard.Modifiers & (ModifierKeys.Control 
                                       | ModifierKeys.Shift)) 
                == (ModifierKeys.Control 
                    | ModifierKeys.Shift))
            {
                e.Handled = true;
                Service?.RemoveFamilyItem();
                return;
            }
            
            // Modifiers - T, Types - Add
            if (AddTypeButton.IsEnabled && 
                e.Key == Key.T && 
                (Keyboard.Modifiers & (ModifierKeys.Control 
                                       | ModifierKeys.Shift)) 
                == (ModifierKeys.Control 
                    | ModifierKeys.Shift))
            {
                e.Handled = true;
                Service?.AddTypeItem();
                return;
            }

            // Modifiers - Y, Types - Remove
            if (RemoveTypeButton.IsEnabled && 
                e.Key == Key.Y && 
                (Keyboard.Modifiers & (ModifierKeys.Control 
                                       | ModifierKeys.Shift)) 
                == (ModifierKeys.Control 
                    | ModifierKeys.Shift))
            {
                e.Handled = true;
                Service?.RemoveTypeItem();
                return;
            }
            
            // Modifiers - P, Parameters - Add
            if (AddParameterButton.IsEnabled && 
                e.Key == Key.P && 
                (Keyboard.Modifiers & (ModifierKeys.Control 
                                       | ModifierKeys.Shift)) 
                == (ModifierKeys.Control 
                    | ModifierKeys.Shift))
            {
                e.Handled = true;
                Service?.AddParameterItem();
                return;
            }

            // Modifiers - O, Parameters - Remove
            if (RemoveParameterButton.IsEnabled && 
                e.Key == Key.O && 
                (Keyboard.Modifiers & (ModifierKeys.Control 
                                       | ModifierKeys.Shift)) 
                == (ModifierKeys.Control 
                    | ModifierKeys.Shift))
            {
                e.Handled = true;
                Service?.RemoveParameterItem();
                return;
            }
            
            // Control, Interaction Mode
            if (e.Key == Key.OemPeriod && Keyboard.Modifiers == ModifierKeys.Control
                || e.Key == Key.Decimal && Keyboard.Modifiers == ModifierKeys.Control)
            {
                // The interaction-mode shortcuts compare Modifiers with ==, so Ctrl must be held
                // on its own; Ctrl+Shift+Period does not match. Both the main-keyboard key and the
                // numeric-keypad key are accepted, for example OemPlus or Add for Add mode.
                e.Handled = true;
                Service?.SetListInteraction(ListInteraction.Override);
                return;
            }
            
            // Control, Interaction Mode
            if (e.Key == Key.OemPlus && Keyboard.Modifiers == ModifierKeys.Control
                || e.Key == Key.Add && Keyboard.Modifiers == ModifierKeys.Control)
            {
                e.Handled = true;
                Service?.SetListInteraction(ListInteraction.Add);
                return;
            }

            // This is the last branch, so it needs no return. A key that matches no branch is left
            // unhandled and continues to the focused control as normal.
            if (e.Key == Key.OemMinus && Keyboard.Modifiers == ModifierKeys.Control
                || e.Key == Key.Subtract && Keyboard.Modifiers == ModifierKeys.Control)
            {
                e.Handled = true;
                Service?.SetListInteraction(ListInteraction.Remove);
            }
        }

        private void ComboBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // When Return is released, focus moves to the next element in tab order, so Enter
            // moves the user from a combo box to the following field.
            if (e.Key == Key.Return && e.Key == Key.Return)
            {
                (sender as UIElement)?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }
        
        private void IncludeLinkedModelsToggleButton_ValueChanged(object sender, RoutedEventArgs e)
        {
            // Any change of the toggle rebuilds the service's collections using the default
            // loadParameters value.
            Service?.SetCollections();
        }
        
        private void CategoryComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Check if the sender is a ComboBox
            if (sender is ComboBox comboBox)
            {
                // Do something with the selected item
                Service?.MakeRequest(() =>
                {
                    // The item comes from the combo box's DataContext, not from its SelectedItem,
                    // so the handler acts on the object the combo box is bound to. If the
                    // DataContext is of another type, the as cast yields null and that null is
                    // passed on. The call runs inside MakeRequest and passes true as the second
                    // argument.
                    Service?.CategorySelectionProcess(comboBox.DataContext as CategoryItem<ElementItem>, true);
                });
            }
        }
        
        private void FamilyComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Check if the sender is a ComboBox
            if (sender is ComboBox comboBox)
            {
                // Do something with the selected item
                Service?.MakeRequest(() =>
                {
                    Service?.FamilySelectionProcess(comboBox.DataContext as FamilyItem<ElementItem>, true);
                });
            }
        }
        
        private void TypeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Check if the sender is a ComboBox
            if (sender is ComboBox comboBox)
            {
                // Do something with the selected item
                Service?.MakeRequest(() =>
                {
                    Service?.TypeSelectionProcess(comboBox.DataContext as TypeItem<ElementItem>, true);
                });
            }
        }
        
        private void ParameterComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Check if the sender is a ComboBox
            if (sender is ComboBox comboBox)
            {
                // Do something with the selected item
                Service?.MakeRequest(() =>
                {
                    // Unlike the category, family and type handlers, ParameterSelectionProcess
                    // takes only the bound item and no second flag.
                    Service?.ParameterSelectionProcess(comboBox.DataContext as ParameterItem);
                });
            }
        }
        
        private void ConditionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ComboBox comboBox)
            {
                // Unlike ParameterComboBox_SelectionChanged, this call is not wrapped in
                // MakeRequest. A change of condition passes the bound ParameterItem to
                // SetParameterInputType.
                Service?.SetParameterInputType(comboBox.DataContext as ParameterItem);
            }
        }
        
        private void AddCategoryButton_Click(object sender, RoutedEventArgs e)
        {
            // The category, family, type and parameter buttons map one-to-one onto the service's
            // Add, Remove and Clear methods. The Ctrl+Shift shortcuts call the same Add and Remove
            // methods.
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
                // The Override, Add and Remove button handlers differ only in the ListInteraction
                // value passed to RetrieveElements.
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

        private void ClearItemsButton_Click(object sender, RoutedEventArgs e)
        {
            ListControl?.Service?.EmptyList();
        }
        
        private void OverrideListInteractionMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The menu items only change the interaction mode and retrieve nothing. They match the
            // Ctrl+Period, Ctrl+Plus and Ctrl+Minus shortcuts.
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

        private void SendItemsButton_Click(object sender, RoutedEventArgs e)
        {
            // SendELementsToLoadedFeature is passed as a method group. If Service is null, the
            // null-conditional operator skips both the call and the evaluation of its argument, so
            // no delegate is created.
            Service?.MakeRequest(Service.SendELementsToLoadedFeature);
        }
    }
}
