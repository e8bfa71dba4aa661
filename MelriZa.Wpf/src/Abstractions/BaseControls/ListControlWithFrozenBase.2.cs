/*
 * Keeps a frozen tree list and the scrollable TreeList in step, so the two behave as one grid. A
 * selection on either list is mirrored to the other by item position, and scroll offsets are
 * copied across. The preventOtherListChange flag stops the mirroring from bouncing back, since
 * changing one list's selection raises that list's SelectionChanged. The scroll viewers are looked
 * up from each list's visual tree on first use and then cached.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.UI;
using TreeList = MelriZa.CustomControls.TreeList;

namespace MelriZa.Abstractions.BaseControls
{
    public abstract partial class ListControlWithFrozenBase<T> : ListControlBase<T>
        where T : class, IListItem<T>, new()
    {
        #region PROTECTED
        //CONSTRUCTORS
        public ListControlWithFrozenBase(IApp app, IListOwnerView listOwnerControl) : base(app, listOwnerControl) { }

        //BASE CONTROL METHODS
        public override void UnselectItems()
        {
            // Both lists are cleared, because a selection can sit in either one.
            base.UnselectItems();
            if (FrozenTreeList != null)
            {
                FrozenTreeList.SelectedItems.Clear();
                FrozenTreeList.SelectedItem = null;
            }
        }
        #endregion

        #region EVENTS
        //TREE LISTS EVENTS
        private void ApplySelectionChangeToOtherTreeList(TreeList.TreeList senderTreeList, TreeList.TreeList otherTreeList)
        {
            // The flag is set while the other list is being changed. That list's SelectionChanged
            // then comes back here and stops at this test. Mirroring is also skipped while
            // PreventUIEvents is set.
            if (!preventOtherListChange && !PreventUIEvents && senderTreeList != null && otherTreeList != null)
            {
                preventOtherListChange = true;
                otherTreeList.SelectedItems.Clear();
                otherTreeList.SelectedItem = null;

                if (senderTreeList?.SelectedItems?.Count > 0)
                    foreach (object obj in senderTreeList.SelectedItems)
                    {
                        // Rows are matched by position, which relies on both lists holding the
                        // same items in the same order. Row 3 selected in one list selects row 3
                        // in the other.
                        int index = senderTreeList.Items.IndexOf(obj);
                        if (index >= 0)
                            otherTreeList.SelectedItems.Add(otherTreeList.Items[index]);
                    }
                else if (senderTreeList?.SelectedItem != null)
                {
                    int index = senderTreeList.Items.IndexOf(senderTreeList.SelectedItem);
                    if (index >= 0)
                        otherTreeList.SelectedItem = otherTreeList.Items[index];
                }
                // Cleared only after all the other list's selection changes are made, so none of
                // them echo back.
                preventOtherListChange = false;
            }
        }
        private void ApplyScrollChangeToOtherTreeList(ScrollViewer otherTreeListScrollViewer, ScrollChangedEventArgs e)
        {
            // Only an axis that actually moved is copied, so a vertical scroll leaves the other
            // list's horizontal offset alone.
            if (e.VerticalChange != 0)
                otherTreeListScrollViewer?.ScrollToVerticalOffset(e.VerticalOffset);
            if (e.HorizontalChange != 0)
                otherTreeListScrollViewer?.ScrollToHorizontalOffset(e.HorizontalOffset);
        }
        protected void TreeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender == TreeList)
                ApplySelectionChangeToOtherTreeList(TreeList as TreeList.TreeList, FrozenTreeList);
            else if (sender == FrozenTreeList)
                ApplySelectionChangeToOtherTreeList(FrozenTreeList, TreeList as TreeList.TreeList);
        }
        protected void TreeList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (sender == TreeList)
            {
                //Initialize frozenTreeListScrollViewer if it hasn't been already
                if(frozenTreeListScrollViewer == null)
                    frozenTreeListScrollViewer = (((Decorator)VisualTreeHelper.GetChild(FrozenTreeList, 0)).Child) as ScrollViewer;
                ApplyScrollChangeToOtherTreeList(frozenTreeListScrollViewer, e);
            }
            else if (sender == FrozenTreeList)
            {
                //Initialize scrollableTreeListScrollViewer if it hasn't been already
                if (scrollableTreeListScrollViewer == null)
                    scrollableTreeListScrollViewer = (((Decorator)VisualTreeHelper.GetChild(TreeList as TreeList.TreeList, 0)).Child) as ScrollViewer;
                ApplyScrollChangeToOtherTreeList(scrollableTreeListScrollViewer, e);
            }
        }
        #endregion
    }
}
