/*
 * Drives a tree-shaped list control: it reads and changes the selection, check state and order of
 * the T items held in listControl.Data, and rebuilds the displayed tree model whenever the item
 * collection changes. The bulk operations (fill, add, remove, perform actions) share one sequence:
 * InitializeListProcessing clears the shared message, dialog type and operation counter, disables
 * the main container and resets the progress values. The work then runs inside try/catch, and one
 * of the End helpers publishes the result, runs the caller's consequences, shows the gathered
 * messages and re-enables the container. Check changes end in SetCheckedListsAndStoreUsable, which
 * recomputes the checked items and ids and sends the ids to Visualization.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;
using MelriZa.Abstractions.Interfaces.Services.Host;
using MelriZa.Abstractions.Interfaces.Model.Tree;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services.Lists;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Enums;
using MelriZa.Extensions;
using MelriZa.Model.Dtos.UI;
using MelriZa.Model.Tree;
using MelriZa.Model.Tree.Components;
using MelriZa.Model.Tree.Items;
using MelriZa.Resources.Strings;
using MelriZa.Utils;

namespace MelriZa.Services.Lists
{
    /// <inheritdoc/>
    public class ListControlCoreService<T> : IListControlService where T : IListItem<T>, new()
    {
        /// <summary>
        /// Owner control. TreeList, Data, App and OwnerView are all reached through it. Some
        /// members guard it with null-conditional access, but the processing methods dereference it
        /// directly, so they need a non-null control whose Data and App are set.
        /// </summary>
        private readonly IListControl<T> listControl;
        /// <inheritdoc/>
        public readonly IVisualizationService Visualization;

        /// <summary>
        /// Text gathered through UpdateIncomingMessage during a processing run.
        /// InitializeListProcessing clears it. The End helpers either append it to their own
        /// message or show it in a dialog of its own.
        /// </summary>
        private string incomingMessage;
        /// <summary>
        /// Reset to Default by InitializeListProcessing. It is changed by SetDialogType, or by
        /// UpdateIncomingMessage when that call brings the first message. The ByFunction variants
        /// pass it to the End helpers, and EndAndDisplayActionResult checks it for Warning.
        /// </summary>
        private DialogType dialogType;
        /// <summary>
        /// Counter that caller actions raise through OperationsCountIncrement or
        /// SetOperationsCount. PerformActionWithCountedOperations reads it to decide between the
        /// success and failure dialogs, and the Multiple variants reset it before each action.
        /// </summary>
        private int operationsDone;
        /// <summary>
        /// Step that ProgressIncrement adds to Data.PBValue on each call. ProgressReset sets it
        /// back to 1, and ProgressIncrementUpdate shrinks it so that extra steps still fit into the
        /// room left on the bar.
        /// </summary>
        private double incrementValue;

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="listControl">Owner List Control</param>
        /// <param name="visualization">Visualization if exists</param>
        public ListControlCoreService(IListControl<T> listControl, IVisualizationService visualization)
        {
            // Both dependencies are stored as given. Visualization may be null, because
            // SetCheckedListsAndStoreUsable reaches it only through a null-conditional call.
            this.listControl = listControl;
            this.Visualization = visualization;
        }

        #region Getters And List Extensions
        /// <inheritdoc/>
        public List<T> GetSelectedItems()
        {
            // Starts empty, so a list with no selection yields an empty list rather than null.
            var selectedItems = new List<T>();
            // A multi-selection takes precedence. The single SelectedNode is used only when
            // SelectedNodes is null or empty.
            if (listControl?.TreeList?.SelectedNodes?.Count > 0)
            {
                foreach (var selectedNode in listControl.TreeList.SelectedNodes)
                {
                    // In a ListLevel.Two tree, nodes at Level 0 are skipped, so only nodes beneath
                    // the top level are returned. In every other level mode, each selected node is
                    // returned.
                    if (listControl.TreeList.Level != ListLevel.Two || selectedNode.Level != 0)
                    {
                        // The node's Tag carries the bound T item. The cast throws if the tag
                        // holds another type.
                        selectedItems.Add((T)selectedNode.Tag);
                    }
                }
            } else if (listControl.TreeList.SelectedNode != null)
            {
                // This fallback adds the single selected node without the ListLevel.Two filter
                // used on the multi-selection path.
                selectedItems.Add((T)listControl.TreeList.SelectedNode.Tag);
            }
            return selectedItems;
        }
        /// <inheritdoc/>
        public List<T> GetItemsFromListByPropertyValue(string propertyName, object targetedPropertyValue, bool invertLogic = false, ListLevel targetedLevel = ListLevel.One, bool isRecursive = false)
        {
            // Delegates to the shared extension. The level enum is cast to an int depth, and the
            // walk starts at depth 0. isRecursive defaults to false here but to true in
            // SetPropertyValueForListItems.
            return ListItemExtensions.GetItemsFromCollectionByPropertyValue(listControl.Data.ListedItems, propertyName, targetedPropertyValue, invertLogic, (int)targetedLevel, 0, isRecursive);
        }
        /// <inheritdoc/>
        public void CopyPropertyValue(string propertyName)
        {
            // The property is looked up once on T by name. The read loop that follows sits inside
            // a catch-all, so a failure part-way through keeps only the lines appended before it.
            PropertyInfo property = typeof(T).GetProperty(propertyName);
            StringBuilder builder = new StringBuilder();
            try
            {
                if (listControl?.TreeList.SelectedNodes?.Count > 0)
                {
                    foreach (var selectedNode in listControl.TreeList.SelectedNodes)
                    {
                        if (listControl.TreeList.Level != ListLevel.Two || selectedNode.Level != 0)
                        {
                            // Appends one line per selected item, using the same ListLevel.Two
                            // filter as GetSelectedItems. Unlike GetSelectedItems, there is no
                            // fallback to a single SelectedNode.
                            builder.AppendLine(property?.GetValue(selectedNode.Tag, null).ToString());
                        }
                    }
                }

            } catch { /*ignore*/ }
            // The clipboard is written only when at least one line was gathered, so an empty
            // selection leaves the clipboard content untouched.
            if (!string.IsNullOrEmpty(builder.ToString()))
            {
                listControl?.App?.SystemServices?.CopyContentToClipboard(builder.ToString());
            }
        }
        /// <inheritdoc/>
        public void CopySelectedItemsContent(bool toCSV = false)
        {
            StringBuilder builder = new StringBuilder();
            try
            {
                if (listControl?.TreeList?.SelectedNodes?.Count > 0)
                {
                    foreach (var selectedNode in listControl.TreeList.SelectedNodes)
                    {
                        if (listControl.TreeList.Level != ListLevel.Two || selectedNode.Level != 0)
                        {
                            // toCSV picks the ToCSVString extension per item. Otherwise the item's
                            // own ToString text is used, one item per line.
                            if (toCSV)
                            {
                                builder.AppendLine(((T)selectedNode.Tag).ToCSVString());
                            }
                            else
                            {
                                builder.AppendLine(selectedNode.Tag.ToString());
                            }
                        }
                    }
                }
            } catch { /*ignore*/ }
            if (!string.IsNullOrEmpty(builder.ToString()))
            {
                listControl?.App?.SystemServices?.CopyContentToClipboard(builder.ToString());
            }
        }
        /// <inheritdoc/>
        public void CopySelectedContentText()
        {
            // Copies Data.SelectedContent exactly as stored, and only when it is non-empty.
            if (!string.IsNullOrEmpty(listControl?.Data?.SelectedContent))
            {
                listControl?.App?.SystemServices?.CopyContentToClipboard(listControl.Data.SelectedContent);
            }
        }
        #endregion

        #region Interactions
        /// <inheritdoc/>
        public void SetPropertyValueForListItems(string propertyName, object targetedPropertyValue, bool invertLogic = false, ListLevel targetedLevel = ListLevel.One, bool isRecursive = true)
        {
            // Writes the value onto every matching item found from depth 0 down to the targeted
            // level. isRecursive defaults to true here, unlike the matching getter.
            ListItemExtensions.SetPropertyValueForItemsInCollection(listControl.Data.ListedItems, propertyName, targetedPropertyValue, invertLogic, (int)targetedLevel, 0, isRecursive);
        }
        /// <inheritdoc/>
        public void SetPropertyValueForSelected(object value, string propertyName)
        {
            // Assigns the value by reflection to each selected item, with the usual ListLevel.Two
            // filter. It then recomputes the checked lists, so a change to IsChecked through this
            // path is reflected in CheckedListedIds and the highlighting.
            foreach (var selectedNode in listControl?.TreeList?.SelectedNodes)
            {
                if (listControl.TreeList.Level != ListLevel.Two || selectedNode.Level != 0)
                {
                    typeof(T).GetProperty(propertyName).SetValue((T)selectedNode.Tag, value);
                }
            }
            SetCheckedListsAndStoreUsable();
        }
        /// <inheritdoc/>
        public void SelectAllItems()
        {
            // Acts only when the root has children. SelectedItems is cleared first, so the
            // selection ends up holding exactly the nodes chosen by the level mode.
            if (listControl?.TreeList?.Root?.Children?.Count > 0)
            {
                listControl.TreeList.SelectedItems.Clear();
                if (listControl.TreeList.Level == ListLevel.Two)
                {
                    // In a ListLevel.Two tree, only nodes whose depth (0 for the root's direct
                    // children) equals the integer value of ListLevel.Two are selected.
                    RecursivelySelectNodes(listControl.TreeList.Root.Children, false, 0, (int)ListLevel.Two);
                }
                else if (listControl.TreeList.Level == ListLevel.Multiple)
                {
                    // In ListLevel.Multiple mode, every node at every depth is added to the
                    // selection.
                    RecursivelySelectNodes(listControl.TreeList.Root.Children, true);
                }
                else
                {
                    // Other modes use the default target depth of 0, so only the root's direct
                    // children are selected.
                    RecursivelySelectNodes(listControl.TreeList.Root.Children);
                }
            }
        }
        /// <inheritdoc/>
        public void UnselectItems()
        {
            // This method and the expand and collapse methods below only forward to the control or
            // its TreeList. A null control or tree makes them do nothing.
            listControl?.UnselectItems();
        }
        /// <inheritdoc/>
        public void ExpandSelectedItems(bool includeChildren)
        {
            listControl?.TreeList?.ExpandSelectedNodes(includeChildren);
        }
        /// <inheritdoc/>
        public void CollapseSelectedItems(bool includeChildren)
        {
            listControl?.TreeList?.CollapseSelectedNodes(includeChildren);
        }
        /// <inheritdoc/>
        public void ExpandChildrenOfSelectedItems(bool includeSelf, bool includeChildrenSubitems)
        {
            listControl?.TreeList?.ExpandChildrenOfSelectedNodes(includeSelf, includeChildrenSubitems);
        }
        /// <inheritdoc/>
        public void CollapseChildrenOfSelectedItems(bool includeSelf, bool includeChildrenSubitems)
        {
            listControl?.TreeList?.CollapseChildrenOfSelectedNodes(includeSelf, includeChildrenSubitems);
        }
        /// <inheritdoc/>
        public void ExpandAllItems()
        {
            listControl?.TreeList?.ExpandAll();
        }
        /// <inheritdoc/>
        public void CollapseAllItems()
        {
            listControl?.TreeList?.CollapseAll();
        }
        /// <inheritdoc/>
        public void SetIsCheckedValueForItemsById(ICollection<string> ids, bool value, ListLevel targetedLevel = ListLevel.One, bool isRecursive = true)
        {
            // Finds the items whose Uid property matches any of the given ids, within the targeted
            // depth. Those items get the new IsChecked value, and the checked lists are then
            // rebuilt even when nothing matched.
            var items = ListItemExtensions.GetItemsFromCollectionByPropertyValues(listControl.Data.ListedItems, "Uid", ids, false, (int)targetedLevel, 0, isRecursive);
            if (items?.Count > 0)
            {
                foreach (var item in items)
                {
                    item.IsChecked = value;
                }
            }
            SetCheckedListsAndStoreUsable();
        }
        /// <inheritdoc/>
        public void SetIsCheckedValueForSelectedItems(bool value)
        {
            // Unlike the other selection loops, ListLevel.Two mode here changes only nodes at
            // exactly Level 1, so nodes deeper than Level 1 keep their check state.
            foreach (var selectedNode in listControl?.TreeList?.SelectedNodes)
            {
                if (listControl.TreeList.Level != ListLevel.Two || selectedNode.Level == 1)
                {
                    var item = (T)selectedNode.Tag;
                    item.IsChecked = value;
                }
            }
            SetCheckedListsAndStoreUsable();
        }
        /// <inheritdoc/>
        public void SetListedCheckAllPropertyValue(bool? value)
        {
            // A null request is treated as uncheck-all. From here on, value holds true or false,
            // and that value is what ListedCheckAll receives below.
            value ??= false;
            if (value != null)
            {
                var targetedValue = (bool)value;
                // In ListLevel.Two mode, only the direct children of the top-level items change.
                // The top-level items keep their own IsChecked.
                if (listControl?.TreeList?.Level == ListLevel.Two)
                {
                    foreach (var item in listControl.Data?.ListedItems)
                    {
                        if (item.Children?.Count > 0)
                        {
                            foreach (var child in item.Children)
                            {
                                child.IsChecked = targetedValue;
                            }
                        }
                    }
                }
                else
                {
                    // Other modes set IsChecked on every item at every depth.
                    RecursivelySetIsChecked(listControl.Data?.ListedItems, targetedValue);
                }
            }
            // SetCheckedListsAndStoreUsable then recomputes ListedCheckAll from the actual counts
            // through GetListGlobalCheckStatus. The value stored here lasts only until that call.
            listControl.Data.ListedCheckAll = value;
            SetCheckedListsAndStoreUsable();
        }
        /// <inheritdoc/>
        public void ToggleIsCheckedValueForSelectedItems(bool invertAllItemsIfNoneSelected = true)
        {
            // With a selection, only the selected items are flipped. With no selection and
            // invertAllItemsIfNoneSelected set, the whole list is flipped by level mode. Otherwise
            // nothing changes and the checked lists are not recomputed.
            if (listControl?.TreeList?.SelectedNodes?.Count > 0)
            {
                foreach (var selectedNode in listControl.TreeList.SelectedNodes)
                {
                    if (listControl.TreeList.Level != ListLevel.Two || selectedNode.Level != 0)
                    {
                        var item = (T)selectedNode.Tag;
                        item.IsChecked = !((T)selectedNode.Tag).IsChecked;
                    }
                }
                SetCheckedListsAndStoreUsable();
            }
            else if (invertAllItemsIfNoneSelected)
            {
                if (listControl?.TreeList?.Level == ListLevel.Two)
                {
                    // For ListLevel.Two, only items at the depth equal to the integer value of
                    // ListLevel.Two are flipped, counting top-level items as depth 0.
                    RecursivelyToggleChecks(listControl.Data?.ListedItems, false, (int)ListLevel.Two);
                }
                else if (listControl?.TreeList?.Level == ListLevel.Multiple)
                {
                    // In ListLevel.Multiple mode, items at every depth are flipped.
                    RecursivelyToggleChecks(listControl.Data?.ListedItems, true);
                }
                else
                {
                    // Other modes flip only the top-level items, because the default target depth
                    // is 0.
                    RecursivelyToggleChecks(listControl?.Data?.ListedItems);
                }
                SetCheckedListsAndStoreUsable();
            }
        }
        /// <inheritdoc/>
        public void ToggleListedCheckAllPropertyValue()
        {
            bool? newValue = default;
            // Cycles the tri-state flag. True and null (partly checked) both lead to false, and
            // false leads to true. For example, with two of five items checked the flag is null,
            // so this call unchecks everything.
            if (listControl?.Data?.ListedCheckAll != false) 
            {
                newValue = false;
            }
            else if (listControl?.Data != null)
            {
                newValue = true;
            }
            SetListedCheckAllPropertyValue(newValue);
        }
        /// <inheritdoc/>
        public void Sort(string propertyName)
        {
            // Sorting needs a tree model with children. Otherwise the list is left untouched and
            // IsRefreshing is not set.
            if (listControl?.Data?.TreeModel?.HasChildren() != true) 
            {
                return;
            }
            // While IsRefreshing is true, SetListedItems skips re-applying check-all, so the items
            // keep their check state when they are republished in the new order.
            listControl.Data.IsRefreshing = true;
            // Check if ordering is required.
            // Otherwise user is toggling ordering asc/desc.
            var flatIds1 = new List<string>();
            // Records the current order as a depth-first list of Uids. The new order is compared
            // against this to decide between ascending and descending.
            SetFlatIds(listControl.Data.TreeModel.GetChildren().OfType<T>(), ref flatIds1);
            PropertyInfo property = typeof(T).GetProperty(propertyName);
            // An unknown property name ends the sort here without reordering anything.
            if (property == default)
            {
                return;
            }
            // Sorts ascending at every depth. OrderByRecursively also writes each sorted child
            // list back onto its parent item.
            var ordering = OrderByRecursively(property, listControl.Data.TreeModel.GetChildren().OfType<T>());
            var flatIds2 = new List<string>();
            SetFlatIds(ordering, ref flatIds2);
            // An ascending result identical to the current order means the list is already
            // ascending, so the sort switches to descending. For example, A,B,C sorts ascending to
            // A,B,C, an equal sequence, so the result becomes C,B,A, and repeated calls alternate
            // between the two.
            if (flatIds1.SequenceEqual(flatIds2))
            {
                ordering = OrderByDescendingRecursively(property, listControl.Data.TreeModel.GetChildren().OfType<T>());
                flatIds2 = new List<string>();
                SetFlatIds(ordering, ref flatIds2);
            }
            // The list is republished only when the order really changed. If every value is equal,
            // both orders match the snapshot and the list is not republished.
            if (!flatIds1.SequenceEqual(flatIds2))
            {
                // SetListedItems rebuilds the tree model and the counts, and renumbers the items
                // when ShowItemNumbers is on.
                var orderedItems = new ObservableCollection<T>(ordering);
                SetListedItems(orderedItems);
            }
            listControl.Data.IsRefreshing = false;
        }
        #endregion
        #region Display Message and Progress Bar

        /// <inheritdoc/>
        public void ProgressReset(int maxValue, string displayMessage = null)
        {
            if (listControl?.Data != null)
            {
                // Each reset restores a step of 1. For example, ProgressReset(1) gives PBMax 1 and
                // PBValue 0, so a single ProgressIncrement fills the bar.
                this.incrementValue = 1;
                listControl.Data.PBMax = maxValue;
                listControl.Data.PBValue = 0;
                if (displayMessage != null)
                {
                    listControl.Data.DisplayMessage = displayMessage;
                }
                // DoEvents lets the UI repaint the progress and status text while the synchronous
                // work continues.
                listControl.App.EventDispatcher.DoEvents();
            }
        }
        /// <inheritdoc/>
        public void ProgressMaxAddition(int amount)
        {
            if (listControl?.Data != null)
            {
                // Raises only the maximum. PBValue and the step size stay as they are.
                listControl.Data.PBMax = listControl.Data.PBMax + amount;
                listControl.App.EventDispatcher.DoEvents();
            }
        }
        /// <inheritdoc/>
        public void ProgressIncrementUpdate(int additionToMax)
        {
            if (listControl?.Data != null)
            {
                double remainingValue = listControl.Data.PBMax - listControl.Data.PBValue;
                // Rescales the step so that the old number of remaining steps plus additionToMax
                // fills the room left. For example, with PBMax 1, PBValue 0 and a step of 1,
                // adding 2 gives 1/(1+2) = 1/3, so three increments fill the bar. With nothing
                // left, the step becomes 0.
                incrementValue = remainingValue / ((remainingValue / incrementValue) + additionToMax);
            }
        }
        /// <inheritdoc/>
        public void ProgressIncrement(int amount = 1)
        {
            if (listControl?.Data != null)
            {
                // Adds the current step amount times, and then repaints once after all the steps.
                for (int i = 0; i < amount; i++)
                {
                    listControl.Data.PBValue = listControl.Data.PBValue + incrementValue;
                }
                listControl.App.EventDispatcher.DoEvents();
            }
        }

        /// <inheritdoc/>
        public string GetIncomingMessage()
        {
            return this.incomingMessage;
        }
        /// <inheritdoc/>
        public void UpdateIncomingMessage(string newMessage, DialogType dialogType = DialogType.None)
        {
            // Only the message that starts an empty incomingMessage can set the dialog type. Later
            // messages are appended without changing it, and DialogType.None never sets it.
            if (string.IsNullOrEmpty(incomingMessage) && dialogType != DialogType.None)
            {
                this.dialogType = dialogType;
            }
            // Appends the new text to the gathered message through MessageUtils.BreakLineAndAdd.
            // InitializeListProcessing clears the message at the start of each run.
            incomingMessage = MessageUtils.BreakLineAndAdd(incomingMessage, newMessage);
        }
        /// <inheritdoc/>
        public void SetDialogType(DialogType dialogType)
        {
            // Overrides the shared dialog type unconditionally. Only the ByFunction variants and
            // EndAndDisplayActionResult read it back.
            this.dialogType = dialogType;
        }
        /// <inheritdoc/>
        public int GetOperationsCount()
        {
            return operationsDone;
        }
        /// <inheritdoc/>
        public void SetOperationsCount(int count)
        {
            // Caller actions use this and OperationsCountIncrement to report how many operations
            // they completed.
            this.operationsDone = count;
        }
        /// <inheritdoc/>
        public void OperationsCountIncrement(int amount = 1)
        {
            this.operationsDone += amount;
        }

        #endregion
        #region List Handling
        /// <inheritdoc/>
        public void EmptyList(bool fireUpdate = true)
        {
            if (listControl?.Data != null)
            {
                // FireUpdate stays on Data after this call. SetListedItems, called with no
                // explicit flag, reads it to decide whether the owner view is notified.
                listControl.Data.FireUpdate = fireUpdate;
                SetListedItems(new ObservableCollection<T>());
                listControl.Data.DisplayMessage = listControl.Data.DefaultDisplayMessage;
                // Leaves the bar at 0 of 1, ready for the next run.
                ProgressReset(1);
            }
        }
        /// <inheritdoc/>
        public void SetListedItems(ObservableCollection<T> collection, bool? fireUpdate = default)
        {
            if (listControl?.Data != null)
            {
                // A null fireUpdate leaves Data.FireUpdate as it was. A value overwrites it for
                // this publish and for later publishes too.
                if (fireUpdate != null)
                {
                    var previousState = (bool)fireUpdate;
                    listControl.Data.FireUpdate = previousState;
                }
                listControl.Data.ListedItems = collection;
                // Computed after ListedItems is replaced, because GetListTotalItemsCount reads the
                // new collection and the current level mode.
                listControl.Data.ListedItemsCount = GetListTotalItemsCount();
                // A fresh tree model whose root children are a List copy of the collection. The T
                // items themselves are shared, not cloned.
                var treeModel = new TreeModel<T>();
                var root = treeModel.Root;
                root.Children = listControl.Data.ListedItems?.ToList();
                listControl.Data.TreeModel = treeModel;
                // Outside a sort, every publish re-applies check-all or uncheck-all according to
                // IsListedSelectAll. Earlier per-item checks are replaced, and the checked lists
                // and highlights are recomputed.
                if (!listControl.Data.IsRefreshing)
                {
                    if (listControl.Data.IsListedSelectAll)
                    {
                        SetListedCheckAllPropertyValue(true);
                    } 
                    else
                    {
                        SetListedCheckAllPropertyValue(false);
                    }
                }
                // A null or empty collection switches the tree back to ListLevel.One and clears
                // both checked lists.
                if (!(collection?.Count > 0))
                {
                    SetListLevel(ListLevel.One);
                    listControl.Data.CheckedListedItems = new List<T>();
                    listControl.Data.CheckedListedIds = new List<long>();
                }
                // The owner view is cast without a type check, so a non-null OwnerView must
                // implement IMainListOwnerUserControl<T>. A null OwnerView makes the notification
                // do nothing.
                if (listControl.Data.FireUpdate)
                {
                    ((IMainListOwnerUserControl<T>)listControl.OwnerView)?.ListUpdate(listControl);
                }
                if (listControl.Data.ShowItemNumbers)
                {
                    // Numbering runs last, on the tree model built above, and writes ItemNumber,
                    // Index and parent references onto the items.
                    RecursivelyNumberSubItems();
                }
            }
        }
        /// <inheritdoc/>
        public void FilterListedItems()
        {
            // Keeps the checked items and the ancestors of checked items.
            // RecursivelyFilterListedItems also removes the hidden items from the source
            // collections before the result is published.
            SetListedItems(RecursivelyFilterListedItems(listControl?.Data?.ListedItems), true);
        }
        /// <inheritdoc/>
        public void ChangeListLevel(ListLevel newLevel, bool emptyList = false)
        {
            // The old level is captured before SetListLevel changes it, so the republish below
            // runs only on a real change.
            var previousState = listControl?.TreeList?.Level;
            SetListLevel(newLevel);
            if (emptyList)
            {
                EmptyList();
            }
            else if (newLevel != ListLevel.None && previousState != newLevel)
            {
                // Republishes the same items in a new collection so that the count and check state
                // are recomputed under the new level mode. Note that check-all or uncheck-all is
                // re-applied as part of this.
                SetListedItems(new ObservableCollection<T>(listControl?.Data?.ListedItems), true);
            }
        }
        /// <inheritdoc/>
        public void PickItemsAndEditList(List<string> messages, Func<ICollection<T>> retrievalFunction, ListInteraction listInteraction = ListInteraction.Override, 
            bool sortById = true, Action runConsequences = null, ListLevel turnToLevel = ListLevel.None, 
            ListLevel targetedLevel = ListLevel.One, bool isRecursive = false, bool makeTargetedLevelTopLevel = true)
        {
            // Kept so that a failure can restore the status text when the list still has items.
            var previousStatus = listControl.Data.DisplayMessage;
            // messages needs three entries: [0] is the status shown while working, [1] the success
            // status, and [2] the failure text.
            InitializeListProcessing(messages[0]);
            bool hasAddedSomething = false;
            ObservableCollection<T> resultingList;
            if (makeTargetedLevelTopLevel)
            {
                // Flattens the items found at the targeted depth into a new top-level collection
                // and then treats that as level One. Edits go to this copy, and Data.ListedItems
                // is replaced only when the result is published.
                resultingList = new ObservableCollection<T>(listControl.Data.ListedItems.GetCollectionAtLevel((int)targetedLevel, 0));
                targetedLevel = ListLevel.One;
            }
            else
            {
                // Without flattening, the edits change Data.ListedItems in place, even before the
                // result is published.
                resultingList = listControl.Data.ListedItems;
            }
            try
            {
                var someItems = retrievalFunction();
                if (someItems != null && someItems.Count > 0)
                {
                    if (listInteraction == ListInteraction.Remove)
                    { 
                        // Removal reports through the same hasAddedSomething flag, with
                        // removeEmptyParents set to true. Any removal therefore counts as success.
                        resultingList.RemoveItemsFromCollection(someItems, hasAddedSomething, out hasAddedSomething, true, (int)targetedLevel, 0, isRecursive);
                    }
                    else if (listInteraction == ListInteraction.Add)
                    {
                        resultingList.AddItemsToCollection(someItems, hasAddedSomething, out hasAddedSomething, (int)targetedLevel, 0, isRecursive);
                    } 
                    else
                    {
                        // Any interaction other than Remove or Add replaces the whole list with
                        // the retrieved items.
                        resultingList = new ObservableCollection<T>(someItems);
                        hasAddedSomething = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // The log names the delegate through its ToString, which yields the delegate's
                // type name, not the target method.
                listControl.App.DialogLauncher.ShowCancelDialog(MessageUtils.FormatErrorLogMessagePart(string.Empty, retrievalFunction.ToString(), ex.Message, ex.StackTrace), DialogType.Failure);
            }
            finally
            {
                // Runs after the exception dialog too. A failed retrieval leaves hasAddedSomething
                // false and ends with the failure message.
                if (hasAddedSomething)
                {
                    // ListLevel.None keeps the current level, because SetListLevel ignores it.
                    SetListLevel(turnToLevel);
                    if (sortById) 
                    {
                        // With sortById, the result is published first. EndByGroupingWithSuccess
                        // then removes duplicate Uids and publishes again without firing the owner
                        // update.
                        SetListedItems(new ObservableCollection<T>(resultingList));
                        EndByGroupingWithSuccess(messages[1], runConsequences, DialogType.Warning);
                    } 
                    else 
                    {
                        EndByFillingWithSuccess(messages[1], resultingList, runConsequences, DialogType.Warning);
                    }
                }
                else
                {
                    // On failure, the status reverts to the previous text if the list has items,
                    // or to the default message if it is empty.
                    EndAndDisplayFailureMessage(previousStatus, messages[2]);
                }
            }
        }
        /// <inheritdoc/>
        public void FillList(List<string> messages, ICollection<T> fillingItems, bool sortById = false, Action runConsequences = null, ListLevel turnToLevel = ListLevel.None, bool allowEmptyCollection = false)
        {
            var previousStatus = listControl.Data.DisplayMessage;
            InitializeListProcessing(messages[0]);
            // Collects a copy of the given items, so the displayed collection never is the
            // caller's own collection.
            ObservableCollection<T> emptyCollection = new ObservableCollection<T>();
            try
            {
                if (fillingItems is not null && fillingItems.Any())
                {
                    emptyCollection.AddRange(fillingItems);
                }
            }
            catch (Exception ex)
            {
                listControl.App.DialogLauncher.ShowCancelDialog(MessageUtils.FormatErrorLogMessagePart(string.Empty, fillingItems.ToString(), ex.Message, ex.StackTrace), DialogType.Failure);
            }
            finally
            {
                // allowEmptyCollection makes an empty result a success, which clears the list.
                // Without it, an empty or null input ends with messages[2].
                if (allowEmptyCollection || emptyCollection?.Count > 0)
                {
                    var statusMessage = messages[1];
                    // With allowEmptyCollection, items present and a null messages[1], the
                    // previous status text is kept. With an empty result, a null messages[1] falls
                    // back to DefaultDisplayMessage in the End helper.
                    if (allowEmptyCollection && emptyCollection?.Count > 0 && messages[1] is null)
                    { 
                        statusMessage = previousStatus;
                    }
                    SetListLevel(turnToLevel);
                    if (sortById)
                    {
                        // Publishes with the owner update fired. The grouping step that follows
                        // republishes without firing it.
                        SetListedItems(new ObservableCollection<T>(emptyCollection), true);
                        EndByGroupingWithSuccess(statusMessage, runConsequences, DialogType.Warning);
                    }
                    else
                    {
                        EndByFillingWithSuccess(statusMessage, emptyCollection, runConsequences, DialogType.Warning);
                    }
                }
                else
                {
                    EndAndDisplayFailureMessage(previousStatus, messages[2]);
                }
            }
        }
        /// <inheritdoc/>
        public void FillListByFunction(List<string> messages, Func<ICollection<T>> getFillingItems, bool sortById = false, Action runConsequences = null, ListLevel turnToLevel = ListLevel.None, bool allowEmptyCollection = false)
        {
            var previousStatus = listControl.Data.DisplayMessage;
            InitializeListProcessing(messages[0]);
            ObservableCollection<T> emptyCollection = new ObservableCollection<T>();
            try
            {
                var fillingItems = getFillingItems();
                if (fillingItems is not null && fillingItems.Any())
                {
                    emptyCollection.AddRange(fillingItems);
                }
            }
            catch (Exception ex)
            {
                listControl.App.DialogLauncher.ShowCancelDialog(MessageUtils.FormatErrorLogMessagePart(string.Empty, getFillingItems.ToString(), ex.Message, ex.StackTrace), DialogType.Failure);
            }
            finally
            {
                if (allowEmptyCollection || emptyCollection?.Count > 0)
                { // Caso haja elementos a serem exibidos mas sem status adicional definido significa que deveria ter um elemento
                    var statusMessage = messages[1];
                    if (allowEmptyCollection && emptyCollection?.Count > 0 && messages[1] is null)
                    {
                        statusMessage = previousStatus;
                    }
                    SetListLevel(turnToLevel);
                    if (sortById)
                    {
                        SetListedItems(new ObservableCollection<T>(emptyCollection), true);
                        // Unlike FillList, this passes the shared dialogType, so SetDialogType or
                        // UpdateIncomingMessage calls made inside getFillingItems decide the
                        // dialog shown.
                        EndByGroupingWithSuccess(statusMessage, runConsequences, dialogType);
                    }
                    else
                    {
                        EndByFillingWithSuccess(statusMessage, emptyCollection, runConsequences, dialogType);
                    }
                }
                else
                {
                    EndAndDisplayFailureMessage(previousStatus, messages[2], dialogType);
                }
            }
        }

        /// <inheritdoc/>
        public void AddItemsToList(List<string> messages, ICollection<T> additionalItems, bool sortById = true, Action runConsequences = null, ListLevel turnToLevel = ListLevel.None,
            ListLevel targetedLevel = ListLevel.One, bool isRecursive = true, bool makeTargetedLevelTopLevel = true)
        {
            var previousStatus = listControl.Data.DisplayMessage;
            bool hasAddedSomething = false;
            InitializeListProcessing(messages[0]);
            ObservableCollection<T> resultingList;
            if (makeTargetedLevelTopLevel)
            {
                resultingList = new ObservableCollection<T>(listControl.Data.ListedItems.GetCollectionAtLevel((int)targetedLevel, 0));
                targetedLevel = ListLevel.One;
            }
            else
            {
                resultingList = listControl.Data.ListedItems;
            }
            try
            {
                if (additionalItems is not null && additionalItems.Any())
                {
                    resultingList.AddItemsToCollection(additionalItems, hasAddedSomething, out hasAddedSomething, (int)targetedLevel, 0, isRecursive);
                }
            }
            catch (Exception ex)
            {
                listControl.App.DialogLauncher.ShowCancelDialog(MessageUtils.FormatErrorLogMessagePart(string.Empty, additionalItems.ToString(), ex.Message, ex.StackTrace), DialogType.Failure);
            }
            finally
            {
                // Success needs both a reported addition and a non-empty result.
                if (hasAddedSomething && resultingList?.Count > 0 )
                {
                    SetListLevel(turnToLevel);
                    if (sortById)
                    {
                        // Publishes resultingList itself rather than a copy, so with
                        // makeTargetedLevelTopLevel false, Data keeps the same collection
                        // instance.
                        SetListedItems(resultingList, true);
                        EndByGroupingWithSuccess(messages[1], runConsequences, DialogType.Warning);
                    }
                    else
                    {
                        EndByFillingWithSuccess(messages[1], resultingList, runConsequences, DialogType.Warning);
                    }
                }
                else
                {
                    EndAndDisplayFailureMessage(previousStatus, messages[2]);
                }
            }
        }
        /// <inheritdoc/>
        public void AddItemsToListByFunction(List<string> messages, Func<ICollection<T>> getAdditionalItems, bool sortById = true, Action runConsequences = null, ListLevel turnToLevel = ListLevel.None,
            ListLevel targetedLevel = ListLevel.One, bool isRecursive = true, bool makeTargetedLevelTopLevel = true)
        {
            var previousStatus = listControl.Data.DisplayMessage;
            bool hasAddedSomething = false;
            InitializeListProcessing(messages[0]);
            ObservableCollection<T> resultingList;
            if (makeTargetedLevelTopLevel)
            {
                resultingList = new ObservableCollection<T>(listControl.Data.ListedItems.GetCollectionAtLevel((int)targetedLevel, 0));
                targetedLevel = ListLevel.One;
            }
            else
            {
                resultingList = listControl.Data.ListedItems;
            }
            // A recursive count taken before the call. Growth in the total counts as success
            // below, even when AddItemsToCollection reports no addition.
            int previousItemsCount = GetItemsCount(resultingList);
            try
            {
                var additionalItems = getAdditionalItems();
                if (additionalItems is not null && additionalItems.Any())
                {
                    resultingList.AddItemsToCollection(additionalItems, hasAddedSomething, out hasAddedSomething, (int)targetedLevel, 0, isRecursive);
                }
            }
            catch (Exception ex)
            {
                listControl.App.DialogLauncher.ShowCancelDialog(MessageUtils.FormatErrorLogMessagePart(string.Empty, getAdditionalItems.ToString(), ex.Message, ex.StackTrace), DialogType.Failure);
            }
            finally
            {
                if (hasAddedSomething || previousItemsCount < GetItemsCount(resultingList))
                {
                    // A change that still leaves the top-level collection empty is reported as a
                    // failure.
                    if (resultingList?.Count > 0)
                    {
                        SetListLevel(turnToLevel);
                        if (sortById)
                        {
                            SetListedItems(resultingList, true);
                            EndByGroupingWithSuccess(messages[1], runConsequences, dialogType);
                        }
                        else
                        {
                            EndByFillingWithSuccess(messages[1], resultingList, runConsequences, dialogType);
                        }
                    }
                    else
                    {
                        EndAndDisplayFailureMessage(previousStatus, messages[2], dialogType);
                    }
                }
                else
                {
                    EndAndDisplayFailureMessage(previousStatus, messages[2], dialogType);
                }
            }
        }
        /// <inheritdoc/>
        public void RemoveItemsFromList(List<string> messages, ICollection<T> itemsToBeRemoved, bool sortById = true, Action runConsequences = null,
            bool removeEmptyParents = false, ListLevel targetedLevel = ListLevel.One, bool isRecursive = false)
        {
            var previousStatus = listControl.Data.DisplayMessage;
            bool hasRemovedSomething = false;
            InitializeListProcessing(messages[0]);
            // With the bar at 0 of 1 and a step of 1, this fills it at once. The later
            // ProgressIncrementUpdate then sees nothing remaining and sets the step to 0.
            ProgressIncrement();
            try
            {
                if (itemsToBeRemoved is not null && itemsToBeRemoved.Any())
                {
                    // Removes in place from Data.ListedItems, so the items are already gone before
                    // the success path republishes.
                    listControl.Data.ListedItems.RemoveItemsFromCollection(itemsToBeRemoved, hasRemovedSomething, out hasRemovedSomething, removeEmptyParents, (int)targetedLevel, 0, isRecursive);
                }
            } 
            catch (Exception ex)
            {
                listControl.App.DialogLauncher.ShowCancelDialog(MessageUtils.FormatErrorLogMessagePart(string.Empty, itemsToBeRemoved.ToString(), ex.Message, ex.StackTrace), DialogType.Failure);
            }
            finally
            {
                if (hasRemovedSomething)
                {
                    if (sortById)
                    {
                        // The grouping path republishes the list that was changed in place, after
                        // removing duplicate Uids.
                        EndByGroupingWithSuccess(messages[1], runConsequences, DialogType.Warning);
                    }
                    else
                    {
                        EndByFillingWithSuccess(messages[1], listControl.Data.ListedItems, runConsequences, DialogType.Warning);
                    }
                }
                else
                {
                    EndAndDisplayFailureMessage(previousStatus, messages[2]);
                }
            }
        }
        /// <inheritdoc/>
        public void RemoveItemsFromListByFunction(List<string> messages, Func<ICollection<T>> getItemsToBeRemoved, bool sortById = true, Action runConsequences = null, 
            bool removeEmptyParents = false, ListLevel targetedLevel = ListLevel.One, bool isRecursive = false)
        {
            var previousStatus = listControl.Data.DisplayMessage;
            bool hasRemovedItems = false;
            InitializeListProcessing(messages[0]);
            // A recursive count taken before the removal, so that any shrink counts as success
            // below even when the extension reports nothing.
            var previousItemsCount = GetItemsCount(listControl.Data.ListedItems);
            try
            {
                var itemsToBeRemoved = getItemsToBeRemoved();
                if (itemsToBeRemoved is not null && itemsToBeRemoved.Any())
                {
                    listControl.Data.ListedItems.RemoveItemsFromCollection(itemsToBeRemoved, hasRemovedItems, out hasRemovedItems, removeEmptyParents, (int)targetedLevel, 0, isRecursive);
                }
            }
            catch (Exception ex)
            {
                listControl.App.DialogLauncher.ShowCancelDialog(MessageUtils.FormatErrorLogMessagePart(string.Empty, getItemsToBeRemoved.ToString(), ex.Message, ex.StackTrace), DialogType.Failure);
            }
            finally
            {
                if (hasRemovedItems || previousItemsCount > GetItemsCount(listControl.Data.ListedItems))
                {
                    if (sortById)
                    {
                        EndByGroupingWithSuccess(messages[1], runConsequences, dialogType);
                    }
                    else
                    {
                        EndByFillingWithSuccess(messages[1], listControl.Data.ListedItems, runConsequences, dialogType);
                    }
                }
                else
                {
                    EndAndDisplayFailureMessage(previousStatus, messages[2], dialogType);
                }
            }
        }

        /// <inheritdoc/>
        public void RemoveItemsFromListByPropertyValue<T1>(bool isFromAllAttributes, string propertyName, T1 targetedPropertyValue, Action runConsequences = null, bool invertLogic = false,
            bool removeEmptyParents = false, ListLevel targetedLevel = ListLevel.One, bool isRecursive = false)
        {
            // Empties the whole list and ignores every other argument. runConsequences is not run
            // on this path.
            if (isFromAllAttributes)
            {
                EmptyList();
            } 
            else 
            {
                var previousStatus = listControl.Data.DisplayMessage;
                // Starts as success, and only an exception turns it into failure. A removal that
                // matched nothing still takes the success path.
                bool hasRemovedItems = true;
                // The success status is the current status, so the display text does not change
                // after a successful removal.
                List<string> messages = new List<string>() { StatusStrings.RemovingItems, previousStatus, MessageStrings.RemoveItemsFailure };
                InitializeListProcessing(messages[0]);
                ProgressIncrement();
                try
                {
                    listControl.Data.ListedItems.RemoveItemsFromCollectionByPropertyValue(propertyName, targetedPropertyValue, invertLogic, removeEmptyParents, (int)targetedLevel, 0, isRecursive);
                }
                catch (Exception ex)
                {
                    // A fixed method name is logged here, because there is no delegate whose name
                    // could be used.
                    listControl.App.DialogLauncher.ShowCancelDialog(MessageUtils.FormatErrorLogMessagePart(string.Empty, "RemoveItemsFromListByPropertyValue", ex.Message, ex.StackTrace), DialogType.Failure);
                    hasRemovedItems = false;
                }
                finally
                {
                    if (!hasRemovedItems)
                    {
                        EndAndDisplayFailureMessage(previousStatus, messages[2]);
                    }
                    else
                    {
                        EndByFillingWithSuccess(messages[1], listControl.Data.ListedItems, runConsequences, DialogType.Warning);
                    }
                }
            }
        }
        /// <inheritdoc/>
        public void RemoveItemsFromListByValueOfFunction<T1>(bool isFromAllAttributes, Func<T,T1> getValueFunction, T1 targetedValue, Action runConsequences = null, bool invertLogic = false,
            bool removeEmptyParents = false, ListLevel targetedLevel = ListLevel.One, bool isRecursive = false)
        {
            if (isFromAllAttributes)
            {
                EmptyList();
            }
            else
            {
                var previousStatus = listControl.Data.DisplayMessage;
                bool hasRemovedItems = true;
                // Same messages layout as the property-based removal. Success keeps the status
                // text as it was.
                List<string> messages = new List<string>() { StatusStrings.RemovingItems, previousStatus, MessageStrings.RemoveItemsFailure };
                InitializeListProcessing(messages[0]);
                ProgressIncrement();
                try
                {
                    // Removes the items whose getValueFunction result matches targetedValue, or
                    // does not match it when invertLogic is set.
                    listControl.Data.ListedItems.RemoveItemsFromCollectionByValueOfFunction(getValueFunction, targetedValue, invertLogic, removeEmptyParents, (int)targetedLevel, 0, isRecursive);
                }
                catch (Exception ex)
                {
                    listControl.App.DialogLauncher.ShowCancelDialog(MessageUtils.FormatErrorLogMessagePart(string.Empty, getValueFunction.ToString(), ex.Message, ex.StackTrace), DialogType.Failure);
                    hasRemovedItems = false;
                }
                finally
                {
                    if (!hasRemovedItems)
                    {
                        EndAndDisplayFailureMessage(previousStatus, messages[2]);
                    }
                    else
                    {
                        EndByFillingWithSuccess(messages[1], listControl.Data.ListedItems, runConsequences, DialogType.Warning);
                    }
                }
            }
        }

        #endregion
        #region Actions
        /// <inheritdoc/>
        public void PerformActionWithCountedOperations(List<string> messages, Action action, Action runConsequences = null)
        {
            var previousStatus = listControl.Data.DisplayMessage;
            InitializeListProcessing(messages[0]);
            try
            {
                action();
            }
            catch (Exception ex)
            {
                listControl.App.DialogLauncher.ShowCancelDialog(MessageUtils.FormatErrorLogMessagePart(string.Empty, action.ToString(), ex.Message, ex.StackTrace), DialogType.Failure);
            }
            finally
            {
                // InitializeListProcessing zeroes operationsDone, so the action must raise it
                // itself. For example, three OperationsCountIncrement calls produce messages[1]
                // followed by " 3".
                if (operationsDone > 0)
                {
                    EndAndDisplayActionResult(previousStatus, messages[1] + " " + operationsDone, runConsequences);
                }
                else
                {
                    EndAndDisplayFailureMessage(previousStatus, messages[2]);
                }
            }
        }
        /// <inheritdoc/>
        public void PerformMultipleActionsWithCountedOperations(List<string> messages, Dictionary<Action, string> multipleActionsAndStatusesDict, Action runConsequences = null)
        {
            var previousStatus = listControl.Data.DisplayMessage;
            int totalCount = 0;
            InitializeListProcessing(messages[0]);
            try
            {
                // Each action gets a fresh counter and its own status text, then one progress
                // step. Its count is added to the total, and the bar is reset for the next action.
                // An exception stops the remaining actions, but the total so far still decides the
                // final dialog.
                foreach (Action action in multipleActionsAndStatusesDict.Keys)
                {
                    SetOperationsCount(0);
                    listControl.Data.DisplayMessage = multipleActionsAndStatusesDict[action];
                    action();
                    ProgressIncrement();
                    totalCount += operationsDone;
                    ProgressReset(1);
                }
            }
            catch (Exception ex)
            {
                listControl.App.DialogLauncher.ShowCancelDialog(MessageUtils.FormatErrorLogMessagePart(string.Empty, multipleActionsAndStatusesDict.ToString(), ex.Message, ex.StackTrace), DialogType.Failure);
            }
            finally
            {
                if (totalCount > 0)
                {
                    EndAndDisplayActionResult(previousStatus, messages[1] + " " + totalCount, runConsequences);
                }
                else
                {
                    EndAndDisplayFailureMessage(previousStatus, messages[2]);
                }
            }
        }

        /// <inheritdoc/>
        public void PerformFunctionAndCountCollection<T1>(List<string> messages, Func<ICollection<T1>> function, Action runConsequences = null)
        {
            var previousStatus = listControl.Data.DisplayMessage;
            InitializeListProcessing(messages[0]);
            int countedOperations = 0;
            try
            {
                // The size of the returned collection is the operation count. A null result counts
                // as 0 and ends in the failure message.
                countedOperations = function()?.Count ?? 0;

            }
            catch (Exception ex)
            {
                listControl.App.DialogLauncher.ShowCancelDialog(MessageUtils.FormatErrorLogMessagePart(string.Empty, function.ToString(), ex.Message, ex.StackTrace), DialogType.Failure);
            }
            finally
            {
                if (countedOperations > 0)
                {
                    EndAndDisplayActionResult(previousStatus, messages[1] + " " + countedOperations, runConsequences);
                }
                else
                {
                    EndAndDisplayFailureMessage(previousStatus, messages[2]);
                }
            }
        }
        /// <inheritdoc/>
        public void PerformMultipleFunctionAndCountCollections<T1>(List<string> messages, Dictionary<Func<ICollection<T1>>, string> multipleFunctionsAndStatusesDict, Action runConsequences = null)
        {
            var previousStatus = listControl.Data.DisplayMessage;
            int totalCount = 0;
            InitializeListProcessing(messages[0]);
            try
            {
                foreach (Func<ICollection<T1>> function in multipleFunctionsAndStatusesDict.Keys)
                {
                    SetOperationsCount(0);
                    listControl.Data.DisplayMessage = multipleFunctionsAndStatusesDict[function];
                    // The count comes from the returned collection. The operationsDone reset above
                    // does not affect it.
                    var countedOperations = function()?.Count ?? 0;
                    ProgressIncrement();
                    totalCount += countedOperations;
                    ProgressReset(1);
                }
            }
            catch (Exception ex)
            {
                listControl.App.DialogLauncher.ShowCancelDialog(MessageUtils.FormatErrorLogMessagePart(string.Empty, multipleFunctionsAndStatusesDict.ToString(), ex.Message, ex.StackTrace), DialogType.Failure);
            }
            finally
            {
                if (totalCount > 0)
                {
                    EndAndDisplayActionResult(previousStatus, messages[1] + " " + totalCount, runConsequences);
                }
                else
                {
                    EndAndDisplayFailureMessage(previousStatus, messages[2]);
                }
            }
        }

        /// <inheritdoc/>
        public void PerformFunctionWithSuccessCheck(List<string> messages, Func<bool> function, Action runConsequences = null)
        {
            var previousStatus = listControl.Data.DisplayMessage;
            bool successfullyWent = false;
            InitializeListProcessing(messages[0]);
            try
            {
                successfullyWent = function();
            }
            catch (Exception ex)
            {
                listControl.App.DialogLauncher.ShowCancelDialog(MessageUtils.FormatErrorLogMessagePart(string.Empty, function.ToString(), ex.Message, ex.StackTrace), DialogType.Failure);
            }
            finally
            {
                if (successfullyWent)
                {
                    EndAndDisplayActionResult(previousStatus, messages[1], runConsequences);
                }
                else
                {
                    EndAndDisplayFailureMessage(previousStatus, messages[2]);
                }
            }
        }
        /// <inheritdoc/>
        public void PerformMultipleFunctionsWithSuccessCheck(List<string> messages, Dictionary<Func<bool>, string> multipleFunctionsAndStatuses, Action runConsequences = null)
        {
            var previousStatus = listControl.Data.DisplayMessage;
            // Starts as success, and any false result marks the run as failed even if later
            // functions return true. An empty dictionary therefore ends with the success message.
            bool successfullyWent = true;
            InitializeListProcessing(messages[0]);
            try
            {
                foreach (Func<bool> function in multipleFunctionsAndStatuses.Keys)
                {
                    SetOperationsCount(0);
                    listControl.Data.DisplayMessage = multipleFunctionsAndStatuses[function];
                    var functionResult = function();
                    ProgressIncrement();
                    if (!functionResult)
                    {
                        successfullyWent = functionResult;
                    }
                    ProgressReset(1);
                }
            }
            catch (Exception ex)
            {
                listControl.App.DialogLauncher.ShowCancelDialog(MessageUtils.FormatErrorLogMessagePart(string.Empty, multipleFunctionsAndStatuses.ToString(), ex.Message, ex.StackTrace), DialogType.Failure);
            }
            finally
            {
                if (successfullyWent)
                {
                    EndAndDisplayActionResult(previousStatus, messages[1], runConsequences);
                }
                else
                {
                    EndAndDisplayFailureMessage(previousStatus, messages[2]);
                }
            }
        }
        /// <inheritdoc/>
        public void PerformSimpleAction(List<string> messages, Action action, Action runConsequences = null)
        {
            int previousCount = listControl.Data.ListedItems.Count;
            var previousStatus = listControl.Data.DisplayMessage;
            InitializeListProcessing(messages[0]);
            try
            {
                // The consequences run inside the try block, so an exception from them also leads
                // to the cancel dialog and the failure message. No result dialog is shown on
                // success.
                action();
                ProgressIncrement();
                if (runConsequences != null)
                {
                    runConsequences();
                }
                ProgressIncrement();
                // A null success message falls back to the default status text.
                listControl.Data.DisplayMessage = (messages[1] is not null) ? messages[1] : listControl.Data.DefaultDisplayMessage;
                // Re-enables the main container that InitializeListProcessing disabled.
                EndListProcessing();
            }
            catch (Exception ex)
            {
                listControl.App.DialogLauncher.ShowCancelDialog(MessageUtils.FormatErrorLogMessagePart(string.Empty, action.ToString(), ex.Message, ex.StackTrace), DialogType.Failure);
                EndAndDisplayFailureMessage(previousStatus, messages[2]);
            }
        }
        /// <inheritdoc/>
        public void PerformMultipleSimpleActions(List<string> messages, Dictionary<Action, string> multipleActionsAndStatuses, Action actionConsequence = null)
        {
            int previousCount = listControl.Data.ListedItems.Count;
            var previousStatus = listControl.Data.DisplayMessage;
            InitializeListProcessing(messages[0]);
            try
            {
                foreach (Action action in multipleActionsAndStatuses.Keys)
                {
                    SetOperationsCount(0);
                    listControl.Data.DisplayMessage = multipleActionsAndStatuses[action];
                    action();
                    ProgressIncrement();
                    // Resetting after each action gives every action a bar of its own.
                    ProgressReset(1);
                }
                if (actionConsequence != null)
                {
                    actionConsequence();
                }
                listControl.Data.DisplayMessage = (messages[1] is not null) ? messages[1] : listControl.Data.DefaultDisplayMessage;
                EndListProcessing();
                // After the final step, the bar is reset to a maximum of 0.
                ProgressReset(0);
            }
            catch (Exception ex)
            {
                listControl.App.DialogLauncher.ShowCancelDialog(MessageUtils.FormatErrorLogMessagePart(string.Empty, multipleActionsAndStatuses.ToString(), ex.Message, ex.StackTrace), DialogType.Failure);
                EndAndDisplayFailureMessage(previousStatus, messages[2]);
            }
        }
            #endregion
            #region Item Recursivity Methods

        /// <inheritdoc/>
        public ObservableCollection<T> RecursivelyFilterListedItems(ICollection<T> collection)
        {
            // Builds the visible top-level collection. An item stays if CheckedListedItems
            // contains it, or if any of its descendants stay. The hidden items are also removed
            // from each source collection, including item.Children.
            ObservableCollection<T> filteredCollection = new ObservableCollection<T>();
            if (collection != null && collection.Count > 0)
            {
                HashSet<T> itemsToRemove = new HashSet<T>();
                foreach (var item in collection)
                {
                    bool isVisible = false;
                    List<T> subItems = new List<T>();
                    // Membership uses the list's Contains, so visibility depends on how T defines
                    // equality.
                    if (listControl?.Data?.CheckedListedItems?.Contains(item) ?? false)
                    {
                        isVisible = true;
                    }
                    if (item.Children?.Count > 0)
                    {
                        // The recursive call filters item.Children in place. For example, an
                        // unchecked parent with one checked child out of three keeps that single
                        // child and stays visible.
                        subItems.AddRange(RecursivelyFilterListedItems(item.Children));
                        if (isVisible || subItems.Count > 0)
                        {
                            filteredCollection.Add(item);
                        }
                        else
                        {
                            itemsToRemove.Add(item);
                        }
                    }
                    else if (isVisible)
                    {
                        filteredCollection.Add(item);
                    }
                    else
                    {
                        itemsToRemove.Add(item);
                    }
                }
                // Removal is deferred until the loop ends, because the collection cannot be
                // changed while it is being enumerated.
                collection.RemoveRange(itemsToRemove);
            }
            return filteredCollection;
        }
        /// <inheritdoc/>
        private void RecursivelySelectNodes(ICollection<TreeNode> originalCollection, bool isRecursive = false, int recursiveLevel = 0, int targetedLevel = 0)
        {
            // Depth counts from 0 at the collection passed in. Every node is visited so that
            // deeper target depths can be reached, but nodes are added to the selection only when
            // isRecursive is set or their depth equals targetedLevel.
            var nextRecursiveLevel = recursiveLevel + 1;
            if (originalCollection == null || originalCollection != null && originalCollection.Count < 0) { return; }
            foreach (var item in originalCollection)
            {
                if (isRecursive || recursiveLevel == targetedLevel)
                {
                    listControl?.TreeList?.SelectedItems?.Add(item);
                }
                if (item.Children?.Count > 0)
                {
                    RecursivelySelectNodes(item.Children, isRecursive, nextRecursiveLevel, targetedLevel);
                }
            }
        }
        /// <inheritdoc/>
        private void SetListLevel(ListLevel newLevel)
        {
            // ListLevel.None and the current level are ignored, so callers can pass None to keep
            // the current mode.
            if (newLevel != ListLevel.None && listControl?.TreeList != null && listControl?.TreeList?.Level != newLevel)
            {
                listControl.TreeList.Level = newLevel;

            }
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Counts the nodes depth-first. For example, two top-level items with three and one
        /// children give 2 + 3 + 1 = 6. The recursive call uses the default isRecursive of true.
        /// </summary>
        private int GetItemsCount(ICollection<T> collection, bool isRecursive = true)
        {
            int totalCount = 0;
            if (collection is not null && collection.Count > 0)
            {
                totalCount += collection.Count;
                if (isRecursive)
                {
                    foreach (var item in collection)
                    {
                        totalCount += GetItemsCount(item.Children);
                    }
                }
            }
            return totalCount;
        }
        /// <summary>
        /// Counts the items at exactly targetedLevel. For example, with targetedLevel 1 it sums the
        /// sizes of the top-level items' child lists. Items without children add nothing.
        /// </summary>
        private int GetItemsCountInSpecificLevel(ICollection<T> collection, int targetedLevel = 0, int recursiveLevel = 0)
        {
            int totalCount = 0;
            if (recursiveLevel == targetedLevel)
            {
                totalCount += collection.Count;
            }
            else
            {
                recursiveLevel++;
                foreach (var item in collection)
                {
                    if (item is not null && item.Children?.Count > 0)
                    {
                        totalCount += GetItemsCountInSpecificLevel(item.Children, targetedLevel, recursiveLevel);
                    }
                }
            }
            return totalCount;
        }
        /// <summary>
        /// ListLevel.One counts only top-level items. ListLevel.Two counts everything below the top
        /// level, for example 6 - 2 = 4 in the tree above. Other modes count every node.
        /// </summary>
        private int GetListTotalItemsCount()
        {
            int totalAmount = 0;
            if (listControl?.Data?.ListedItems != null)
            {
                if (listControl.TreeList?.Level == ListLevel.One)
                {
                    totalAmount = listControl.Data.ListedItems.Count;
                }
                else if (listControl.TreeList?.Level == ListLevel.Two)
                {
                    totalAmount = GetItemsCount(listControl.Data.ListedItems) - listControl.Data.ListedItems.Count;
                }
                else
                {
                    totalAmount = GetItemsCount(listControl.Data.ListedItems);
                }
            }
            return totalAmount;
        }

        /// <summary>
        /// Sets the value on every item at every depth.
        /// </summary>
        private void RecursivelySetIsChecked(ICollection<T> collection, bool isCheckedValue)
        {
            foreach (var item in collection)
            {
                item.IsChecked = isCheckedValue;
                if (item.Children?.Count > 0)
                {
                    RecursivelySetIsChecked(item.Children, isCheckedValue);
                }
            }
        }

        /// <inheritdoc/>
        public void RecursivelyToggleChecks(ICollection<T> collection, bool isRecursive = false, int targetedLevel = 0, int recursiveLevel = 0)
        {
            // Depth counts from 0 at the collection passed in. Every node is visited, but only
            // those at targetedLevel, or all of them when isRecursive is set, are flipped.
            var nextRecursiveLevel = recursiveLevel + 1;
            if (collection == null || collection != null && collection.Count < 0) { return; }
            foreach (var item in collection)
            {
                if (isRecursive || recursiveLevel == targetedLevel)
                {
                    item.IsChecked = !item.IsChecked;
                }
                if (item.Children?.Count > 0)
                {
                    RecursivelyToggleChecks(item.Children, isRecursive, targetedLevel, nextRecursiveLevel);
                }
            }
        }



        /// <summary>
        /// Store all checked items, can use Related Ids for storing IDs on children referent to related domain model
        /// </summary>
        /// <param name="useRelatedIds">true for storing related IDs, false if not</param>
        public void SetCheckedListsAndStoreUsable(bool useRelatedIds = false) 
        {
            // Nothing is recomputed when there is no Data.
            if (listControl?.Data == null)
            {
                return;
            }
            var checkedItems = new List<T>();
            var checkedIds = new List<long>();
            if (listControl.Data.ListedItems?.Count > 0)
            {
                // ListLevel.One considers only top-level items.
                if (listControl.TreeList?.Level == ListLevel.One)
                {
                    foreach (var item in listControl.Data.ListedItems)
                    {
                        if (item.IsChecked)
                        {
                            checkedItems.Add(item);
                            if (useRelatedIds)
                            {
                                checkedIds.AddRange(item.RelatedIds);
                            }
                            else
                            {
                                checkedIds.Add(item.IdValue);
                            }
                        }
                    }
                }
                else if (listControl.TreeList?.Level == ListLevel.Two)
                {
                    // ListLevel.Two considers only the direct children of the top-level items, so
                    // checked top-level items are not stored.
                    foreach (var item in listControl.Data.ListedItems)
                    {
                        foreach (var subItem in item.Children)
                        {
                            if (subItem.IsChecked)
                            {
                                checkedItems.Add(subItem);
                                if (useRelatedIds)
                                {
                                    checkedIds.AddRange(subItem.RelatedIds);
                                }
                                else
                                {
                                    checkedIds.Add(subItem.IdValue);
                                }

                            }
                        }
                    }
                }
                else
                {
                    // Other modes gather checked items from every depth.
                    RecursivelyStoreCheckedItems(listControl.Data.ListedItems, checkedItems, checkedIds, useRelatedIds);
                }
            }
            listControl.Data.CheckedListedItems = checkedItems;
            // If any checked item is an ElementItem with ElementsCount above 0, the ids are
            // replaced by the RelatedIds of all checked items, whatever useRelatedIds says.
            if (listControl.Data.CheckedListedItems?.OfType<ElementItem>()?.Any(i => i.ElementsCount > 0) == true)
            {
                listControl.Data.CheckedListedIds = listControl.Data.CheckedListedItems.SelectMany(i => i.RelatedIds).ToList();
            }
            else
            {
                listControl.Data.CheckedListedIds = checkedIds;
            }
            // Recomputed from the counts, so the tri-state check-all flag follows the per-item
            // changes.
            listControl.Data.ListedCheckAll = GetListGlobalCheckStatus();
            // Sends the checked ids to the visualization service when one is present.
            Visualization?.RequestHighlightElements(listControl.Data.CheckedListedIds);
        }
        /// <summary>
        /// Returns true when everything counted is checked, null when only some are, and false when
        /// none are.
        /// </summary>
        private bool? GetListGlobalCheckStatus()
        {
            bool? isGlobalCheck;
            if (listControl?.TreeList?.Level == ListLevel.Two)
            {
                // For ListLevel.Two, the number of children is compared with the number of checked
                // ids. For example, 4 children with 4 ids gives true, 2 ids gives null, and 0 ids
                // gives false. When related ids are stored, the id count need not match the item
                // count.
                if (listControl.Data?.ListedItems?.SelectMany(i => i.Children)?.Count() > 0 
                    && listControl.Data?.ListedItems?.SelectMany(i => i.Children)?.Count() == listControl.Data?.CheckedListedIds?.Count)
                {
                    isGlobalCheck = true;
                }
                else if (listControl.Data?.CheckedListedIds?.Count > 0)
                {
                    isGlobalCheck = default;
                }
                else
                {
                    isGlobalCheck = false;
                }
            }
            else
            {
                // Other modes compare against ListedItemsCount, the count that
                // GetListTotalItemsCount worked out for the current level.
                if (listControl?.Data?.ListedItemsCount > 0 && listControl?.Data?.ListedItemsCount == listControl?.Data?.CheckedListedIds?.Count)
                {
                    isGlobalCheck = true;
                } 
                else if (listControl?.Data?.CheckedListedIds?.Count > 0)
                {
                    isGlobalCheck = default;
                }
                else
                {
                    isGlobalCheck = false;
                }
            }
            return isGlobalCheck;
        }

        /// <summary>
        /// Pre-order walk: a checked item is stored before its checked descendants.
        /// </summary>
        private void RecursivelyStoreCheckedItems(ICollection<T> collection, List<T> storedItems, List<long> storedIds, bool useRelatedIds = false)
        {
            foreach (var item in collection)
            {
                if (item.IsChecked)
                {
                    storedItems.Add(item);
                    if (useRelatedIds)
                    {
                        storedIds.AddRange(item.RelatedIds);
                    } 
                    else
                    {
                        storedIds.Add(item.IdValue);
                    }
                }
                if (item.Children?.Count > 0)
                {
                    RecursivelyStoreCheckedItems(item.Children, storedItems, storedIds, useRelatedIds);
                }
            }
        }
        /// <summary>
        /// An ItemNumber sort uses Index, the numeric position set during numbering, so for example
        /// item 10 sorts after item 9.
        /// </summary>
        private static List<T> OrderByRecursively(PropertyInfo property, IEnumerable<T> collection)
        {
            try
            {
                if (property.Name == "ItemNumber")
                {
                    collection = new List<T>(collection.OrderBy(i => i.Index));
                }
                else
                {
                    // The first item's value type decides the mode. The negated isString is passed
                    // as checkNumericValue to GetPropertyValueForSorting.
                    var isString = property.GetValue(collection.FirstOrDefault(), null) is string;
                    collection = collection.OrderBy(i => GetPropertyValueForSorting(i, property, !isString));
                }
                // Each item's children are replaced by their own sorted list, so the sort changes
                // the items' Children as well as the top-level order.
                foreach (var item in collection)
                {
                    if (item?.Children != null && item.Children.Any())
                    {
                        item.Children = ListControlCoreService<T>.OrderByRecursively(property, item.Children);
                    }
                }
            }
            catch { /* ignored */ }
            return collection.ToList();
        }
        /// <summary>
        /// Mirrors OrderByRecursively with descending order at every depth, and also writes the
        /// sorted children back onto each item.
        /// </summary>
        private static List<T> OrderByDescendingRecursively(PropertyInfo property, IEnumerable<T> collection)
        {
            try 
            {
                if (property.Name == "ItemNumber")
                {
                    collection = new List<T>(collection.OrderByDescending(i => i.Index));
                }
                else
                {
                    var isString = property.GetValue(collection.FirstOrDefault(), null) is string;
                    collection = collection.OrderByDescending(i => GetPropertyValueForSorting(i, property, !isString));
                }
                foreach (var item in collection)
                {
                    if (item?.Children != null && item.Children.Any())
                    {
                        item.Children = ListControlCoreService<T>.OrderByDescendingRecursively(property, item.Children);
                    }
                }
            } 
            catch { /* ignored */}
            return collection.ToList();
        }
        /// <summary>
        /// Appends Uids depth-first, parent before children. Sort compares two such lists to detect
        /// whether the order changed.
        /// </summary>
        private void SetFlatIds(IEnumerable<T> originalCollection, ref List<string> idsList)
        {
            foreach (var item in originalCollection)
            {
                idsList.Add(item.Uid);
                if (item.Children.Any())
                {
                    SetFlatIds(item.Children, ref idsList);
                }

            }
        }
        /// <summary>
        /// Starts from the tree model's root when called without a parent. Each child gets its
        /// parent's Uid and IdValue, and a 1-based Index. Top-level children get ItemNumber "1",
        /// "2" and so on, while deeper ones extend the parent's number; for example, the second
        /// child of item 3 becomes "3.2".
        /// </summary>
        private void RecursivelyNumberSubItems(T parent = default)
        {
            if (parent == null)
            {
                parent = listControl.Data.TreeModel.Root;
            }
            if (parent.Children != null && parent.Children?.Count > 0)
            {
                var index = 1;
                foreach (var child in parent.Children)
                {
                    child.ParentGuid = parent.Uid;
                    child.ParentIdValue = parent.IdValue;
                    child.Index = index;
                    // Top-level children are recognized by comparing the parent's Uid with the
                    // root's Uid.
                    if (parent.Uid == listControl.Data.TreeModel.Root.Uid)
                    {
                        child.ItemNumber = index.ToString();
                    }
                    else
                    {
                        child.ItemNumber = parent.ItemNumber + "." + index;
                    }
                    index++;
                    if (child.Children.Any())
                    {
                        RecursivelyNumberSubItems(child);
                    }
                }
            }
        }

        #endregion
        #region Static Methods

        /// <summary>
        /// Returns the value used as the sort key. With checkNumericValue set, a string made only
        /// of a number is compared as a double, so for example "9" sorts before "10", which plain
        /// string order would reverse.
        /// </summary>
        private static object GetPropertyValueForSorting<T1>(T1 item, PropertyInfo property, bool checkNumericValue = true)
        {

            object propertyValue = property.GetValue(item, null);
            if (checkNumericValue)
            {
                if (propertyValue is not null && propertyValue is string stringValue && NumbersConverter.IsEntirelyANumber(stringValue))
                {
                    var convertedNumber = NumbersConverter.DoubleFromString(stringValue, out bool isPositiveInfinity);
                    // When the converter flags positive infinity, the original string is kept as
                    // the sort key.
                    if (!isPositiveInfinity)
                    {
                        return convertedNumber;
                    }
                }
            }
            return propertyValue;
        }

        #endregion
        #region Private List Generic Processing Methods

        /// <summary>
        /// Prepares a processing run. It clears the gathered message and the exception text, sets
        /// the dialog type to Default and zeroes the operation counter. It then disables the main
        /// container, shows the working status and resets the bar to 0 of 1. Every bulk operation
        /// calls this first.
        /// </summary>
        private void InitializeListProcessing(string message)
        {
            incomingMessage = string.Empty;
            listControl.App.ExceptionHandler.ResetExceptionMessage();
            dialogType = DialogType.Default;
            operationsDone = 0;
            listControl.App.StateManager.DisableMainContainer();
            listControl.Data.DisplayMessage = message;
            listControl.Data.IsDisplayMessageChanged = true;
            ProgressReset(1);
        }

        /// <summary>
        /// Adds a final progress step, clears the changed-message flag and re-enables the
        /// container. Every End helper calls this.
        /// </summary>
        private void EndListProcessing()
        {
            ProgressIncrement();
            listControl.Data.IsDisplayMessageChanged = false;
            listControl.App.StateManager.EnableMainContainer();
        }
        
        /// <summary>
        /// The dialogType parameter hides the field of the same name. Default becomes Warning here,
        /// and the shared field is left unchanged.
        /// </summary>
        private void EndByGroupingWithSuccess(string message, Action runConsequences = null, DialogType dialogType = DialogType.Warning)
        {
            // Adds room for the two increments that follow: the one after the consequences and the
            // one in EndListProcessing.
            ProgressIncrementUpdate(2);
            dialogType = (dialogType == DialogType.Default) ? DialogType.Warning : dialogType;
            listControl.Data.DisplayMessage = (message is not null) ? message :  listControl.Data.DefaultDisplayMessage;
            // Keeps the first item for each Uid. For example, items with Uids a, b, a become a, b.
            // The result is published without firing the owner update.
            var groupedCollection = new ObservableCollection<T>(listControl.Data.ListedItems.GroupBy(eI => eI.Uid).Select(g => g.FirstOrDefault()));
            SetListedItems(groupedCollection, false);
            if (runConsequences != null)
            {
                runConsequences();
            }
            ProgressIncrement();
            // Gathered messages are shown as they are for Success and Info. Other types wrap them
            // through FormatPartialSuccessMessage.
            if (!string.IsNullOrEmpty(incomingMessage))
            {
                if (dialogType == DialogType.Success || dialogType == DialogType.Info)
                {
                    listControl.App.DialogLauncher.ShowExpandableOkDialog(incomingMessage, listControl.App.ExceptionHandler.ExceptionMessage, dialogType);
                }
                else
                {
                    listControl.App.DialogLauncher.ShowExpandableOkDialog(MessageUtils.FormatPartialSuccessMessage(incomingMessage), listControl.App.ExceptionHandler.ExceptionMessage, dialogType);
                }
            }
            EndListProcessing();
            // A list with items ends with the bar reset to a maximum of 0. An empty list ends at 0
            // of 1.
            if (listControl.Data.ListedItems.Count > 0)
            {
                ProgressReset(0);
            }
            else
            {
                ProgressReset(1);
            }
        }
        /// <summary>
        /// Same flow as EndByGroupingWithSuccess, but it publishes the given collection with the
        /// owner update fired, without removing duplicates.
        /// </summary>
        private void EndByFillingWithSuccess(string message, ObservableCollection<T> newCollection, Action runConsequences = null, DialogType dialogType = DialogType.Warning)
        {
            ProgressIncrementUpdate(2);
            dialogType = (dialogType == DialogType.Default) ? DialogType.Warning : dialogType;
            listControl.Data.DisplayMessage = (message is not null) ? message : listControl.Data.DefaultDisplayMessage;
            SetListedItems(newCollection, true);
            if (runConsequences != null)
            {
                runConsequences();
            }
            ProgressIncrement();
            if (!string.IsNullOrEmpty(incomingMessage))
            {
                if (dialogType == DialogType.Success || dialogType == DialogType.Info)
                {
                    listControl.App.DialogLauncher.ShowExpandableOkDialog(incomingMessage, listControl.App.ExceptionHandler.ExceptionMessage, dialogType);
                }
                else
                {
                    listControl.App.DialogLauncher.ShowExpandableOkDialog(MessageUtils.FormatPartialSuccessMessage(incomingMessage), listControl.App.ExceptionHandler.ExceptionMessage, dialogType);
                }
            }
            EndListProcessing();
            if (listControl.Data.ListedItems.Count > 0)
            {
                ProgressReset(0);
            }
            else
            {
                ProgressReset(1);
            }
        }

        /// <summary>
        /// Restores the previous status text, runs the consequences and always shows a result
        /// dialog. Gathered messages are appended when the shared dialog type is not Warning and
        /// the result type is Success or Info. Otherwise the dialog becomes a Warning built with
        /// FormatWarningsMessage.
        /// </summary>
        private void EndAndDisplayActionResult(string previousStatus, string message, Action runConsequences = null, DialogType dialogType = DialogType.Success)
        {
            ProgressIncrementUpdate(2);
            dialogType = (dialogType == DialogType.Default) ? DialogType.Success : dialogType;
            listControl.Data.DisplayMessage = (previousStatus is not null) ? previousStatus : listControl.Data.DefaultDisplayMessage;
            if (runConsequences != null)
            {
                runConsequences();
            }
            ProgressIncrement();
            if (!string.IsNullOrEmpty(incomingMessage))
            {
                if (this.dialogType != DialogType.Warning && (dialogType == DialogType.Success || dialogType == DialogType.Info))
                {
                    message = MessageUtils.BreakLineAndAdd(message, incomingMessage);
                } 
                else
                {
                    dialogType = DialogType.Warning;
                    message = MessageUtils.FormatWarningsMessage(message, incomingMessage);
                }
            }
            listControl.App.DialogLauncher.ShowExpandableOkDialog(message, listControl.App.ExceptionHandler.ExceptionMessage, dialogType);
            EndListProcessing();
            ProgressReset(0);
        }
        /// <summary>
        /// Default and Success are turned into Failure. The status reverts to the previous text
        /// only while the list still has items, and gathered messages are folded into the failure
        /// text.
        /// </summary>
        private void EndAndDisplayFailureMessage(string previousStatus, string failureMessage, DialogType dialogType = DialogType.Failure)
        {
            dialogType = (dialogType == DialogType.Default || dialogType == DialogType.Success) ? DialogType.Failure : dialogType;
            listControl.Data.DisplayMessage = (listControl.Data.ListedItems?.Count > 0) ? previousStatus : listControl.Data.DefaultDisplayMessage;
            if (!string.IsNullOrEmpty(incomingMessage))
            {
                failureMessage = MessageUtils.FormatWarningsMessage(failureMessage, incomingMessage);
            }
            listControl.App.DialogLauncher.ShowExpandableOkDialog(failureMessage, listControl.App.ExceptionHandler.ExceptionMessage, dialogType);
            EndListProcessing();
            ProgressReset(1);
        }


        #endregion
    }
}
