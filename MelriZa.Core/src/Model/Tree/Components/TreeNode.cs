using System.Collections.ObjectModel;

namespace MelriZa.Model.Tree.Components;

/// <summary>
/// Node of a tree list row: Tag is the list item shown, Level its depth (0 for top-level items)
/// and Children the nodes created for its children.
/// </summary>
public class TreeNode
{
    public object Tag { get; set; }

    public int Level { get; set; }

    public Collection<TreeNode> Children { get; } = new Collection<TreeNode>();
}
