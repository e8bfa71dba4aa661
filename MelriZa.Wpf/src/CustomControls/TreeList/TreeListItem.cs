using System.Windows.Controls;
using MelriZa.Model.Tree.Components;

namespace MelriZa.CustomControls.TreeList;

/// <summary>
/// Row container of a TreeList; its content is the row's TreeNode.
/// </summary>
public class TreeListItem : ListViewItem
{
    public TreeNode Node => Content as TreeNode;
}
