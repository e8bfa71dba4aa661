/*
 * Keeps two TreeLists in step: the base class's scrollable TreeList and a FrozenTreeList set by
 * derived classes. Selection and scroll changes in either list are mirrored onto the other. Rows
 * are matched by their index in Items, so both lists must show the same rows in the same order. A
 * flag stops the mirrored selection change from echoing back.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.CustomControls.TreeList;
using MelriZa.Model.Dtos.UI;

namespace MelriZa.Abstractions.BaseControls
{
    public abstract class ListControlWithFrozenBase<T> : ListControlBase<T>
        where T : class, IListItem<T>, new()
    {
        /// <summary>
        /// Must be assigned before scrolling starts, because TreeList_ScrollChanged walks its
        /// visual tree without a null check.
        /// </summary>
        protected TreeList FrozenTreeList;

        /// <summary>
        /// Inner ScrollViewers of each list, looked up on the first scroll event from the other
        /// list and cached after that.
        /// </summary>
        private ScrollViewer scrollableTreeListScrollViewer;
        private ScrollViewer frozenTreeListScrollViewer;
        /// <summary>
        /// True while one list's selection is being copied to the other. The other list's own
        /// SelectionChanged then returns without copying back.
        /// </summary>
        private bool preventOtherListChange;


        public ListControlWithFrozenBase(IApp app, IListOwnerView listOwnerControl) : base(app, listOwnerControl) { }

        /// <summary>
        /// Clears the frozen list too, so neither list keeps a stale selection.
        /// </summary>
        public override void UnselectItems()
        {
            base.UnselectItems();
            if (FrozenTreeList != null)
            {
                FrozenTreeList.SelectedItems.Clear();
                FrozenTreeList.SelectedItem = null;
            }
        }

        /// <summary>
        /// The other list is cleared first and then given the same positions. For example, if rows
        /// 2 and 5 are selected in the sender, the other list selects its Items[2] and Items[5].
        /// When SelectedItems is empty, the single SelectedItem is mirrored instead. Nothing
        /// happens while PreventUIEvents is set.
        /// </summary>
        private void ApplySelectionChangeToOtherTreeList(TreeList senderTreeList, TreeList otherTreeList)
        {
            if (!preventOtherListChange && !PreventUIEvents && senderTreeList != null && otherTreeList != null)
            {
                preventOtherListChange = true;
                otherTreeList.SelectedItems.Clear();
                otherTreeList.SelectedItem = null;

                if (senderTreeList?.SelectedItems?.Count > 0)
                {
                    foreach (var selectedItem in senderTreeList.SelectedItems)
                    {
                        int index = senderTreeList.Items.IndexOf(selectedItem);
                        if (index >= 0)
                        {
                            // otherTreeList.Items[index] requires the other list to have at least
                            // as many rows as the sender.
                            otherTreeList.SelectedItems.Add(otherTreeList.Items[index]);
                        }
                    }
                }
                else if (senderTreeList?.SelectedItem != null)
                {
                    int index = senderTreeList.Items.IndexOf(senderTreeList.SelectedItem);
                    if (index >= 0)
                    {
                        otherTreeList.SelectedItem = otherTreeList.Items[index];
                    }
                }
                preventOtherListChange = false;
            }
        }
        /// <summary>
        /// Copies only the axes that moved, so a purely horizontal scroll does not reset the other
        /// list's vertical offset.
        /// </summary>
        private void ApplyScrollChangeToOtherTreeList(ScrollViewer otherTreeListScrollViewer, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange != 0)
            {
                otherTreeListScrollViewer?.ScrollToVerticalOffset(e.VerticalOffset);
            }
            if (e.HorizontalChange != 0)
            {
                otherTreeListScrollViewer?.ScrollToHorizontalOffset(e.HorizontalOffset);
            }
        }

        protected void TreeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // TreeList is an ITreeList, and the as cast yields null if it is not the concrete
            // TreeList. ApplySelectionChangeToOtherTreeList then skips the copy.
            if (sender == TreeList)
            {
                ApplySelectionChangeToOtherTreeList(TreeList as TreeList, this.FrozenTreeList);
            }
            else if (sender == FrozenTreeList)
            {
                ApplySelectionChangeToOtherTreeList(this.FrozenTreeList, TreeList as TreeList);
            }
        }
        protected void TreeList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (sender == TreeList)
            {
                if (frozenTreeListScrollViewer == null)
                {
                    // The list's template must already be applied: its first visual child is
                    // expected to be a Decorator whose Child is the ScrollViewer.
                    frozenTreeListScrollViewer = (VisualTreeHelper.GetChild(this.FrozenTreeList, 0) as Decorator).Child as ScrollViewer;
                }
                ApplyScrollChangeToOtherTreeList(frozenTreeListScrollViewer, e);
            }
            else if (sender == FrozenTreeList)
            {
                if (scrollableTreeListScrollViewer == null)
                {
                    scrollableTreeListScrollViewer = (VisualTreeHelper.GetChild(TreeList as TreeList, 0) as Decorator).Child as ScrollViewer;
                }
                ApplyScrollChangeToOtherTreeList(scrollableTreeListScrollViewer, e);
            }
        }
    }
}
