/*
 * Generic list control that links a tree list UI to a list data object (Data) and a list service
 * (Service). Keyboard shortcuts, context-menu items, check boxes and in-row editors become calls
 * on the service. Data holds the check state, the display messages and the text last
 * right-clicked. Almost every member guards with null-conditionals, so events do nothing while
 * Data or Service is missing. Edits can be pushed to every selected row when
 * Data.ShouldAssignPropertyValueToSelected is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.List;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services.Lists;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Enums;
using MelriZa.Extensions;
using MelriZa.Model.Tree.Components;
using MelriZa.Resources.Strings;
using MelriZa.Services.Lists;
using TreeList = MelriZa.CustomControls.TreeList;

namespace MelriZa.Abstractions.BaseControls
{
    public abstract partial class ListControlBase<T> : AppControlBase
        where T : class, IListItem<T>, new()
    {
        #region INHERIT
        //CONSTRUCTORS
        public ListControlBase(IApp app, IListOwnerView listOwnerControl) : base(app)
        {
            // The owner view is stored as given; it is not null-checked here.
            OwnerView = listOwnerControl;
        }
        //INTERFACE MEMBERS
        public IListControlData GetData()
        {
            return Data;
        }
        public IListControlService GetService()
        {
            return Service;
        }
        /// <summary>
        /// Resets the list to its starting state: select-all listing is on, the checked ids and
        /// items are empty, and the display message goes back to the default. The service then
        /// empties the list and clears check-all, and the refreshing flag is dropped. Nothing at
        /// all happens when Data is null.
        /// </summary>
        public virtual void SetListInitialValues(string defaultDisplayMessage, bool fireUpdate = true)
        {
            if (Data != null)
            {
                Data.DefaultDisplayMessage = defaultDisplayMessage;
                Data.IsListedSelectAll = true;
                // New empty lists replace the previous checked ids and items.
                Data.CheckedListedIds = new List<long>();
                Data.CheckedListedItems = new List<T>();
                Data.IsDisplayMessageChanged = false;
                Data.DisplayMessage = Data.DefaultDisplayMessage;

                // The data fields are reset before the service empties the list, so anything the
                // service reads while emptying already sees the default message and empty checks.
                // fireUpdate is passed through unchanged.
                Service?.EmptyList(fireUpdate);
                Service?.SetListedCheckAllPropertyValue(false);
                Data.IsRefreshing = false;
            }
        }

        //BASE CONTROL METHODS
        public virtual void UnselectItems()
        {
            // Both the multi-selection collection and the single SelectedItem are cleared, because
            // either can hold a selection.
            if (TreeList != null)
            {
                TreeList.SelectedItems.Clear();
                TreeList.SelectedItem = null;
            }
        }

        //EVENTS
        //CONTROL PREVIEW EVENT
        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The Ctrl-only shortcuts use exact equality, so Ctrl+Alt+A fails this test. It
            // reaches the mask test below instead, and that test also accepts extra modifiers. For
            // example, Ctrl+Alt+Shift+A still toggles check-all.
            if (e.Key == Key.A && Keyboard.Modifiers == ModifierKeys.Control)
                Service?.SelectAllItems();

            else if (e.Key == Key.R && Keyboard.Modifiers == ModifierKeys.Control)
                Service?.FilterListedItems();

            else if (e.Key == Key.Enter && Keyboard.Modifiers == ModifierKeys.Shift)
                Service?.ToggleIsCheckedValueForSelectedItems();

            else if (e.Key == Key.A && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Alt)) == (ModifierKeys.Control | ModifierKeys.Alt))
                Service?.ToggleListedCheckAllPropertyValue();

            else if (e.Key == Key.C && Keyboard.Modifiers == ModifierKeys.Control)
                Service?.CopySelectedItemsContent();

            else if (e.Key == Key.C && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Alt)) == (ModifierKeys.Control | ModifierKeys.Alt))
                Service?.CopySelectedItemsContent(true);

            else if (e.Key == Key.Space)
                Service?.UnselectItems();

            else if (e.Key == Key.Escape)
            {
                e.Handled = true;
                Service?.UnselectItems();
            }
        }

        //TEXT BOX AND TEXT BLOCK EVENT(S)
        protected virtual void Text_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Records the text of the right-clicked TextBlock or TextBox in Data.SelectedContent
            // before any context menu acts. Other senders leave the previous value in place.
            if (Data == null)
                return;
            if (sender is TextBlock textBlock)
                Data.SelectedContent = textBlock.Text;
            else if (sender is TextBox textBox)
                Data.SelectedContent = textBox.Text;
        }

        //TREE LIST EVENTS
        protected virtual void ItemsTreeList_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Suppresses the context menu when the tree list has no rows. A null Rows collection
            // also counts as empty, because !(null > 0) is true.
            if (sender is TreeList.TreeList sTreeList)
                if (!(sTreeList.Rows?.Count > 0))
                    e.Handled = true;
        }
        protected virtual void AllCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // A null (indeterminate) or false check-all state is pushed as false. Only an explicit
            // true is pushed as true.
            if (Data?.ListedCheckAll == null || Data.ListedCheckAll == false)
                Service?.SetListedCheckAllPropertyValue(false);
            else
                Service?.SetListedCheckAllPropertyValue(true);
        }
        protected virtual void ItemCheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (sender is CheckBox sCheckBox)
                if (TreeList?.SelectedNodes?.Contains(sCheckBox?.GetParentOfType<TreeList.TreeListItem>()?.Node) == true)
                {
                    bool isChecked = sCheckBox.IsChecked == true;
                    Service?.SetIsCheckedValueForSelectedItems(isChecked);
                }
                else
                    Service?.SetCheckedListsAndStoreUsable();
        }
        protected virtual void SetPropertyValueToMultiple_Event(object sender, RoutedEventArgs e)
        {
            // Acts only in assign-to-selected mode, and only when the edited element's DataContext
            // is the Tag of a selected TreeNode. Edits on unselected rows are not copied.
            if (Data?.ShouldAssignPropertyValueToSelected == true)
                if (TreeList?.SelectedItems?.OfType<TreeNode>()?.Select(n => n.Tag)?.Contains((sender as FrameworkElement)?.DataContext) == true)
                {
                    string propertyName = null;
                    object propertyValue = null;

                    if (sender is TextBox sTextBox)
                    {
                        propertyValue = sTextBox.Text;
                        // The target property name is taken from the control's binding, so the
                        // same handler works for any bound column.
                        if (sTextBox.GetBindingExpression(TextBox.TextProperty).ResolvedSourcePropertyName is string propertyNameText)
                            propertyName = propertyNameText; 
                    }
                    else if (sender is ComboBox sComboBox)
                    {
                        propertyValue = sComboBox.SelectedItem;
                        if(sComboBox.GetBindingExpression(ComboBox.SelectedItemProperty).ResolvedSourcePropertyName is string propertyNameSelection)
                            propertyName = propertyNameSelection;
                    }
                    else if (sender is CheckBox sCheckBox)
                    {
                        // The value is a plain bool, so an indeterminate check box is sent as
                        // false.
                        propertyValue = sCheckBox.IsChecked == true;
                        if(sCheckBox.GetBindingExpression(CheckBox.IsCheckedProperty).ResolvedSourcePropertyName is string propertyNameCheck)
                            propertyName = propertyNameCheck; 
                    }

                    // Nothing is sent unless both parts are known. For example, a ComboBox with no
                    // selection gives a null value and is skipped.
                    if (propertyValue != null && propertyName != null)
                        Service?.SetPropertyValueForSelected(propertyValue, propertyName);
                }
        }
        protected virtual void SetNumericParamPropertyValueToMultiple_Event(object sender, RoutedEventArgs e)
        {
            // The App extension handles the input first. Copying to other rows happens only when
            // it returns true, and short-circuiting means it runs only for text boxes.
            if (sender is TextBox sTextBox && App.TryHandleNumericParamTextBoxInput(sTextBox))
                if (Data?.ShouldAssignPropertyValueToSelected == true)
                    if (TreeList?.SelectedItems?.OfType<TreeNode>()?.Contains(sTextBox?.GetParentOfType<TreeList.TreeListItem>()?.DataContext) == true)
                    {
                        // The value sent is the text box's DataContext object, not its Text, and
                        // the name comes from the DataContext binding.
                        object propertyValue = sTextBox.DataContext;
                        string propertyName = sTextBox.GetBindingExpression(TextBox.DataContextProperty).ResolvedSourcePropertyName;

                        if (propertyValue != null && propertyName != null)
                            Service?.SetPropertyValueForSelected(propertyValue, propertyName);
                    }
        }

        /// <summary>
        /// The button and menu handlers below forward straight to the service and do nothing while
        /// Service is null.
        /// </summary>
        protected void FilterListedItemsButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.FilterListedItems();
        }
        protected void SelectAllMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SelectAllItems();
        }
        protected void ClearSelectionMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.UnselectItems();
        }
        protected void InvertChecksMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.ToggleIsCheckedValueForSelectedItems();
        }
        protected void CheckUncheckAllMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.ToggleListedCheckAllPropertyValue();
        }
        protected void ExpandSelectedMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.ExpandSelectedItems(true);
        }
        protected void CollapseSelectedMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.CollapseSelectedItems(true);
        }
        protected void ExpandAllMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.ExpandAllItems();
        }
        protected void CollapseAllMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.CollapseAllItems();
        }
        protected void CopySelectedContentMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.CopySelectedContentText();
        }
        protected void CopyRowContentMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.CopySelectedItemsContent();
        }
        /// <summary>
        /// Same call as the Ctrl+Alt+C shortcut.
        /// </summary>
        protected void CopyRowContentCSVMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.CopySelectedItemsContent(true);
        }
        #endregion
    }
}
