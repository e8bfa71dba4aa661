/*
 * Shows a tree model as a flat list: Rows, the ItemsSource, holds the visible nodes in depth-first
 * order, and a node's visible descendants are always the rows right after it with a greater Level.
 * Expansion state lives in expandedNodes, separate from the nodes. Children are built lazily from
 * Model.GetChildren the first time a node is expanded. SetIsExpanded and DropChildrenRows insert
 * or remove those contiguous runs of rows, and the selection helpers build on them. Setting Model
 * rebuilds everything through RefreshList.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MelriZa.Abstractions.Interfaces.Model.Tree;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Enums;
using MelriZa.Model.Tree.Components;

namespace MelriZa.CustomControls.TreeList;

/// <summary>
/// List view over a tree model. Rows holds the visible nodes in display order, each a TreeNode
/// whose Tag is the list item; a node's children follow it in Rows while it is expanded. Root is
/// an invisible node at level -1 whose children are the top-level items.
/// </summary>
public class TreeList : ListView, ITreeList
{
    /// <summary>
    /// Any change of Model, including to null, calls RefreshList; with a null Model, Root gets no
    /// children and Rows ends empty.
    /// </summary>
    public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(
        nameof(Model), typeof(ITreeModel), typeof(TreeList), new PropertyMetadata(null, (d, e) => ((TreeList)d).RefreshList()));

    /// <summary>
    /// A node stays in this set even while an ancestor is collapsed, so re-expanding the ancestor
    /// brings back the deeper expanded levels through VisibleDescendants.
    /// </summary>
    private readonly HashSet<TreeNode> expandedNodes = new HashSet<TreeNode>();
    private TreeObservableCollection<TreeNode> rows;

    public TreeList()
    {
        // Goes through the Rows setter so the list shows this collection as its ItemsSource from
        // the start.
        Rows = new TreeObservableCollection<TreeNode>();
    }

    public ITreeModel Model
    {
        get => (ITreeModel)GetValue(ModelProperty);
        set => SetValue(ModelProperty, value);
    }

    /// <summary>
    /// RefreshList replaces Root, so a node taken from an earlier Root no longer compares equal to
    /// it.
    /// </summary>
    public TreeNode Root { get; private set; } = new TreeNode { Level = -1 };

    public TreeObservableCollection<TreeNode> Rows
    {
        get => rows;
        // Assigning Rows also rebinds ItemsSource; assigning ItemsSource directly would leave Rows
        // holding a collection the list no longer shows.
        set
        {
            rows = value;
            ItemsSource = value;
        }
    }

    public TreeNode SelectedNode => SelectedItem as TreeNode;

    public ICollection<TreeNode> SelectedNodes => SelectedItems.OfType<TreeNode>().ToList();

    public ListLevel Level { get; set; }

    protected override DependencyObject GetContainerForItemOverride() => new TreeListItem();

    protected override bool IsItemItsOwnContainerOverride(object item) => item is TreeListItem;

    /// <summary>
    /// Returns early for null or when the state already matches. Example: node at row 3 with
    /// children A and B, A already expanded with child A1: rows 4 to 6 become A, A1, B. A node not
    /// in Rows is only marked expanded.
    /// </summary>
    public void SetIsExpanded(TreeNode node, bool value)
    {
        if (node == null || expandedNodes.Contains(node) == value)
            return;

        if (value)
        {
            expandedNodes.Add(node);
            if (node.Children.Count == 0)
                CreateChildrenNodes(node);
            int index = Rows.IndexOf(node);
            if (index >= 0)
                Rows.InsertRange(index + 1, VisibleDescendants(node).ToList());
        }
        else
        {
            // Rows go first, while the node is still known; descendants keep their own expanded
            // marks.
            DropChildrenRows(node, false);
            expandedNodes.Remove(node);
        }
    }

    /// <summary>
    /// Existing children are discarded first; Root asks the model with a null parent, so top-level
    /// nodes get Level 0.
    /// </summary>
    public void CreateChildrenNodes(TreeNode node)
    {
        node.Children.Clear();
        var children = Model?.GetChildren(node == Root ? null : node.Tag);
        if (children == null)
            return;
        foreach (var child in children)
            node.Children.Add(new TreeNode { Tag = child, Level = node.Level + 1 });
    }

    public void DropChildrenRows(TreeNode node, bool removeParent)
    {
        // For Root, start is -1 and its Level is -1, so every row counts as a descendant and all
        // are removed; removeParent has no effect for Root.
        int start = node == Root ? -1 : Rows.IndexOf(node);
        if (start < 0 && node != Root)
            return;

        int count = 0;
        // Example: node at row 2, Level 0, then rows of Level 1, 2 and 0: count is 2 and rows 3
        // and 4 are removed.
        while (start + 1 + count < Rows.Count && Rows[start + 1 + count].Level > node.Level)
            count++;
        if (count > 0)
            Rows.RemoveRange(start + 1, count);
        if (removeParent && start >= 0)
            Rows.RemoveAt(start);
    }

    /// <summary>
    /// index is a position in parent.Children and rowIndex a position in Rows; the caller keeps the
    /// two consistent.
    /// </summary>
    public void InsertNewNode(TreeNode parent, object tag, int rowIndex, int index)
    {
        var node = new TreeNode { Tag = tag, Level = parent.Level + 1 };
        parent.Children.Insert(index, node);
        // A row is added only when the parent's children are on screen: the parent is Root, or it
        // is expanded and itself shown.
        if (parent == Root || expandedNodes.Contains(parent) && Rows.Contains(parent))
            Rows.Insert(rowIndex, node);
    }

    public void ExpandSelectedNodes(bool includeChildren = false)
    {
        // SelectedNodes is a copied list, so rows changing during the loop do not disturb it.
        foreach (var node in SelectedNodes)
            SetIsExpandedRecursively(node, true, includeChildren);
    }

    public void ExpandChildrenOfSelectedNodes(bool includeSelf = false, bool includeChildrenSubnodes = false)
    {
        foreach (var node in SelectedNodes)
        {
            if (includeSelf)
                SetIsExpanded(node, true);
            // Iterates a copy of Children, so rebuilding child lists during the recursion is
            // harmless.
            foreach (var child in node.Children.ToList())
                SetIsExpandedRecursively(child, true, includeChildrenSubnodes);
        }
    }

    public void CollapseSelectedNodes(bool includeChildren = false)
    {
        foreach (var node in SelectedNodes)
            SetIsExpandedRecursively(node, false, includeChildren);
    }

    public void CollapseChildrenOfSelectedNodes(bool includeSelf = false, bool includeChildrenSubnodes = false)
    {
        foreach (var node in SelectedNodes)
        {
            // Reverse of the expand order: children are collapsed while their rows still exist,
            // then the node itself.
            foreach (var child in node.Children.ToList())
                SetIsExpandedRecursively(child, false, includeChildrenSubnodes);
            if (includeSelf)
                SetIsExpanded(node, false);
        }
    }

    public void ExpandAll()
    {
        // Loads children from Model at every level as it goes, so the whole tree is read.
        foreach (var node in Root.Children.ToList())
            SetIsExpandedRecursively(node, true, true);
    }

    public void CollapseAll()
    {
        foreach (var node in Root.Children.ToList())
            SetIsExpandedRecursively(node, false, true);
    }

    /// <summary>
    /// Rebuilds the nodes from Model; every node starts collapsed.
    /// </summary>
    public void RefreshList()
    {
        // Expansion marks are cleared before Root is replaced, so no old node stays marked.
        expandedNodes.Clear();
        Root = new TreeNode { Level = -1 };
        CreateChildrenNodes(Root);
        Rows.Clear();
        Rows.InsertRange(0, Root.Children);
    }

    private void SetIsExpandedRecursively(TreeNode node, bool value, bool recursive)
    {
        // Children are expanded after their parent (their rows exist by then) and collapsed
        // before it.
        if (value)
            SetIsExpanded(node, true);
        // With recursive false only the node itself changes.
        if (recursive)
        {
            // Children are built only when expanding; collapsing never asks the model.
            if (value && node.Children.Count == 0)
                CreateChildrenNodes(node);
            foreach (var child in node.Children.ToList())
                SetIsExpandedRecursively(child, value, true);
        }
        if (!value)
            SetIsExpanded(node, false);
    }

    /// <summary>
    /// Lazy depth-first walk; a collapsed child is yielded but its subtree is skipped.
    /// </summary>
    private IEnumerable<TreeNode> VisibleDescendants(TreeNode node)
    {
        foreach (var child in node.Children)
        {
            yield return child;
            if (expandedNodes.Contains(child))
                foreach (var descendant in VisibleDescendants(child))
                    yield return descendant;
        }
    }
}
