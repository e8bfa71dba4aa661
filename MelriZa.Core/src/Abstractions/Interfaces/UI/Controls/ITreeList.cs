/*
 * Tree-shaped list behind a list control: a root node, an observable Rows collection, selection as
 * both raw items and TreeNode objects, and a current ListLevel. It also provides expansion, child
 * creation, row removal, insertion and refresh operations.
 */
using MelriZa.Model.Tree.Components;
using MelriZa.Enums;
using System.Collections;
using System.Collections.Generic;

namespace MelriZa.Abstractions.Interfaces.UI.Controls
{
    public interface ITreeList
    {
        TreeNode Root { get; }

        TreeObservableCollection<TreeNode> Rows { get; set; }

        /// <summary>
        /// SelectedItem is settable as a plain object, while SelectedNode and both plural selection
        /// members are read-only.
        /// </summary>
        object SelectedItem { get; set; }
        TreeNode SelectedNode { get; }

        IList SelectedItems { get; }
        ICollection<TreeNode> SelectedNodes { get; }

        ListLevel Level { get; set; }

        void SetIsExpanded(TreeNode node, bool value);

        void CreateChildrenNodes(TreeNode node);

        void DropChildrenRows(TreeNode node, bool removeParent);

        void InsertNewNode(TreeNode parent, object tag, int rowIndex, int index);

        void ExpandSelectedNodes(bool includeChildren = false);

        void ExpandChildrenOfSelectedNodes(bool includeSelf = false, bool includeChildrenSubnodes = false);

        void CollapseSelectedNodes(bool includeChildren = false);

        void CollapseChildrenOfSelectedNodes(bool includeSelf = false, bool includeChildrenSubnodes = false);

        void ExpandAll();

        void CollapseAll();

        void RefreshList();
    }
}
