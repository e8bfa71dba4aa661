/*
 * Base for WPF list views whose rows are IListItem<T> items shown in an ITreeList. It pairs a
 * ListControlData<T> holding list state (check lists, display message, right-clicked text) with a
 * ListControlCoreService<T> that acts on rows and selection. Keyboard shortcuts, checkbox clicks,
 * edits in row cells and context-menu clicks are turned into calls on that service. Every service
 * call goes through ?., so each action does nothing until a derived class assigns Service through
 * its protected setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using MelriZa.Enums;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Model.Dtos.UI;
using MelriZa.Abstractions.Interfaces.Services.Lists;
using MelriZa.Model.Tree.Components;
using MelriZa.CustomControls.TreeList;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Services.Lists;
using MelriZa.Abstractions.Interfaces.Model.Data.List;
using MelriZa.Extensions;

namespace MelriZa.Abstractions.BaseControls
{
    public abstract class ListControlBase<T> : AppControlBase, IListControl<T>
        where T : class, IListItem<T>, new()
    {
        public IListOwnerView OwnerView { get; set; }

        // UI
        public ITreeList TreeList { get; set; }
        public ListControlData<T> Data { get; set; }

        // Services:
        public ListControlCoreService<T> Service { get; protected set; }


        /// <summary>
        /// Only the owner view is stored; TreeList, Data and Service start null, which is why the
        /// members below check for null before using them.
        /// </summary>
        public ListControlBase(IApp app, IListOwnerView listOwnerControl) : base(app) 
        {
            OwnerView = listOwnerControl;
        }


        // Methods:
        public IListControlData GetData()
        {
            // Returns the generic Data and Service through the non-generic interface types that
            // IListControl exposes.
            return Data;
        }
        public IListControlService GetService()
        {
            return Service;
        }

        /// <summary>
        /// Returns the list to its start state. It resets the check lists and the display message
        /// to the given default, then asks the service to empty the rows (passing fireUpdate on)
        /// and clear check-all, and finally clears IsRefreshing. It does nothing when Data is null.
        /// </summary>
        public virtual void SetListInitialValues(string defaultDisplayMessage, bool fireUpdate = true)
        {
            if (Data != null)
            {
                Data.DefaultDisplayMessage = defaultDisplayMessage;
                Data.IsListedSelectAll = true;
                // New list objects are assigned rather than the old ones cleared, so any reference
                // to the previous lists keeps its old content.
                Data.CheckedListedIds = new List<long>();
                Data.CheckedListedItems = new List<T>();
                Data.IsDisplayMessageChanged = false;
                // Both the default and the current message end up as defaultDisplayMessage, and
                // IsDisplayMessageChanged is reset to false just above.
                Data.DisplayMessage = Data.DefaultDisplayMessage;

                Service?.EmptyList(fireUpdate);
                Service?.SetListedCheckAllPropertyValue(false);
                Data.IsRefreshing = false;
            }
        }
        /// <summary>
        /// Clears both the multi-selection and the single SelectedItem. The frozen-column subclass
        /// overrides this to clear its second list as well.
        /// </summary>
        public virtual void UnselectItems()
        {
            if (TreeList != null)
            {
                TreeList.SelectedItems.Clear();
                TreeList.SelectedItem = null;
            }
        }


        // Event Methods:
        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The plain-Control tests use ==, so Ctrl+Alt+A and Ctrl+Alt+C fail them and fall
            // through to the HasFlag branches below. Shift+Enter inverts checks on the selection,
            // the same call the Invert Checks menu item makes.
            if (e.Key == Key.A && Keyboard.Modifiers == ModifierKeys.Control)
            {
                Service?.SelectAllItems();
            }
            else if (e.Key == Key.R && Keyboard.Modifiers == ModifierKeys.Control)
            {
                Service?.FilterListedItems();
            }
            else if (e.Key == Key.Enter && Keyboard.Modifiers == ModifierKeys.Shift)
            {
                Service?.ToggleIsCheckedValueForSelectedItems(true);

            }
            else if (e.Key == Key.A && Keyboard.Modifiers.HasFlag(ModifierKeys.Alt) && Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                Service?.ToggleListedCheckAllPropertyValue();
            }
            else if (e.Key == Key.C && Keyboard.Modifiers == ModifierKeys.Control)
            {
                Service?.CopySelectedItemsContent(false);
            }
            else if (e.Key == Key.C && Keyboard.Modifiers.HasFlag(ModifierKeys.Control) && Keyboard.Modifiers.HasFlag(ModifierKeys.Alt))
            {
                Service?.CopySelectedItemsContent(true);
            }
            else if (e.Key == Key.Space)
            {
                Service?.UnselectItems();
            }
            else if (e.Key == Key.Escape)
            {
                // Escape is marked handled so later handlers on the route do not see it.
                e.Handled = true;
                Service?.UnselectItems();
            }
        }
        /// <summary>
        /// Preview right-button events fire before the context menu opens, so Data.SelectedContent
        /// already holds the clicked TextBlock or TextBox text when a menu item runs. Other senders
        /// leave SelectedContent unchanged.
        /// </summary>
        protected virtual void Text_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Data == null)
            {
                return;
            }

            // Handle TextBlock:
            var textBlock = sender as TextBlock;
            if (textBlock != null)
            {
                Data.SelectedContent = textBlock.Text;
                return;
            }

            // Handle TextBox:
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                Data.SelectedContent = textBox.Text;
                return;
            }
        }
        /// <summary>
        /// Stops the context menu from opening when the list has no rows. This applies only when
        /// the sender is the concrete TreeList type; other senders are ignored.
        /// </summary>
        protected virtual void ItemsTreeList_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var tl = sender as MelriZa.CustomControls.TreeList.TreeList;
            if (tl != null)
            {
                if (tl.Rows == null || !(tl.Rows?.Count > 0))
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Toggles check-all: true becomes false, while false and null (the indeterminate state)
        /// both become true.
        /// </summary>
        protected virtual void AllCheckBox_Click(object sender, RoutedEventArgs e)
        {

            if (Data?.ListedCheckAll == true)
            {
                Service?.SetListedCheckAllPropertyValue(false);
            }
            else if (Data?.ListedCheckAll == false || Data?.ListedCheckAll == null)
            {
                Service?.SetListedCheckAllPropertyValue(true);
            }
        }
        /// <summary>
        /// If the clicked checkbox belongs to a selected row, its new state goes to every selected
        /// item. For example, with three rows selected, checking one of them checks all three. If
        /// the row is not selected, only SetCheckedListsAndStoreUsable(false) is called.
        /// </summary>
        protected virtual void ItemCheckBox_Click(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                // GetParentOfType walks up from the checkbox to its TreeListItem row container,
                // and that row's Node is looked up among the selected nodes.
                if (TreeList?.SelectedNodes?.Contains(checkBox.GetParentOfType<TreeListItem>()?.Node) == true)
                {
                    // A null IsChecked (indeterminate) is treated as unchecked.
                    bool isChecked = checkBox.IsChecked ?? false;
                    Service?.SetIsCheckedValueForSelectedItems(isChecked);
                }
                else
                {
                    Service?.SetCheckedListsAndStoreUsable(false);
                    return;
                }
            }
        }

        /// <summary>
        /// When ShouldAssignPropertyValueToSelected is on, an edit in a selected row is copied to
        /// every selected row. The edited value and the bound source property name are read from
        /// the sender and passed to SetPropertyValueForSelected.
        /// </summary>
        protected virtual void SetPropertyValueToMultiple_Event(object sender, RoutedEventArgs e)
        {
            if (Data?.ShouldAssignPropertyValueToSelected == true)
            {
                // The edit counts only when the sender's DataContext is the Tag of one of the
                // selected tree nodes, meaning the edited cell lies in a selected row.
                if (TreeList?.SelectedItems?.OfType<TreeNode>()?.Select(n => n.Tag)?.Contains((sender as FrameworkElement)?.DataContext) == true)
                {
                    string dcPropertyNameAndIndex = null;
                    object dcValue = null;

                    // Handle TextBox DataContext If so:
                    var textBox = sender as TextBox;
                    if (textBox != null)
                    {
                        dcValue = textBox.Text;
                        dcPropertyNameAndIndex = textBox.GetBindingExpression(TextBox.TextProperty).ResolvedSourcePropertyName; // to handle propert access with indexers [] // the sender's context
                    }
                    else
                    {
                        // Handle ComboBox DataContext If so:
                        var comboBox = sender as ComboBox;
                        // Only TextBox, ComboBox and CheckBox senders are read. Any other sender
                        // leaves both values null, and nothing is applied.
                        if (comboBox != null)
                        {
                            dcValue = comboBox.SelectedItem;
                            dcPropertyNameAndIndex = comboBox.GetBindingExpression(Selector.SelectedItemProperty).ResolvedSourcePropertyName; // to handle propert access with indexers [] // the sender's context
                        }
                        else
                        {
                            var checkBox = sender as CheckBox;
                            if (checkBox != null)
                            {
                                dcValue = checkBox.IsChecked ?? false;
                                dcPropertyNameAndIndex = checkBox.GetBindingExpression(ToggleButton.IsCheckedProperty).ResolvedSourcePropertyName; // to handle propert access with indexers [] // the sender's context
                            }
                        }
                    }

                    // A ComboBox with no selection gives a null value and is skipped here. A
                    // CheckBox always yields true or false.
                    if (dcValue != null && dcPropertyNameAndIndex != null)
                    {
                        // Apply to Selected If so
                        Service?.SetPropertyValueForSelected(dcValue, dcPropertyNameAndIndex);
                    }
                }
            }
        }
        /// <summary>
        /// Numeric variant of the handler above. It continues only when
        /// App.TryHandleNumericParamTextBoxInput returns true for the text box. It then passes the
        /// text box's DataContext object, not its text, along with the property name resolved from
        /// the DataContext binding.
        /// </summary>
        protected virtual void SetNumericParamPropertyValueToMultiple_Event(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                if (App.TryHandleNumericParamTextBoxInput(textBox))
                {
                    if (Data?.ShouldAssignPropertyValueToSelected == true)
                    {
                        // Check if the item is selected:
                        if (TreeList?.SelectedItems?.OfType<TreeNode>()?.Contains(textBox?.GetParentOfType<TreeListItem>()?.DataContext) == true)
                        {
                            // Handle TextBox DataContext If so:
                            var itemWithProp = textBox.DataContext;
                            var propNameAndIndex = textBox.GetBindingExpression(FrameworkElement.DataContextProperty).ResolvedSourcePropertyName; // to handle propert access with indexers [] // the sender's context
                            if (itemWithProp != null && propNameAndIndex != null)
                            {
                                // Apply to Selected If so
                                Service?.SetPropertyValueForSelected(itemWithProp, propNameAndIndex);
                            }
                        }
                    }
                }
            }
        }



        // PREVIEW > Execute Methods Here:
        protected void FilterListedItemsButton_Click(object sender, RoutedEventArgs e) => Service?.FilterListedItems();

        /// <summary>
        /// These menu handlers mirror the shortcuts in Control_PreviewKeyDown, so a menu click and
        /// its key run the same service call with the same argument.
        /// </summary>
        protected void SelectAllMenuItem_Click(object sender, RoutedEventArgs e) => Service?.SelectAllItems();
        protected void ClearSelectionMenuItem_Click(object sender, RoutedEventArgs e) => Service?.UnselectItems();
        protected void InvertChecksMenuItem_Click(object sender, RoutedEventArgs e) => Service?.ToggleIsCheckedValueForSelectedItems(true);
        protected void CheckUncheckAllMenuItem_Click(object sender, RoutedEventArgs e) => Service?.ToggleListedCheckAllPropertyValue();
        protected void ExpandSelectedMenuItem_Click(object sender, RoutedEventArgs e) => Service?.ExpandSelectedItems(true);
        protected void CollapseSelectedMenuItem_Click(object sender, RoutedEventArgs e) => Service?.CollapseSelectedItems(true);
        protected void ExpandAllMenuItem_Click(object sender, RoutedEventArgs e) => Service?.ExpandAllItems();
        protected void CollapseAllMenuItem_Click(object sender, RoutedEventArgs e) => Service?.CollapseAllItems();

        /// <summary>
        /// Copies the text recorded by Text_PreviewMouseRightButtonDown-driven state through the
        /// service, unlike the two row-copy items below that pass false and true.
        /// </summary>
        protected void CopySelectedContentMenuItem_Click(object sender, RoutedEventArgs e) => Service?.CopySelectedContentText();
        protected void CopyRowContentMenuItem_Click(object sender, RoutedEventArgs e) => Service?.CopySelectedItemsContent(false);
        protected void CopyRowContentCSVMenuItem_Click(object sender, RoutedEventArgs e) => Service?.CopySelectedItemsContent(true);
    }
}
