using System.Collections;
using MelriZa.Abstractions.Interfaces.Model.Tree;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;

namespace MelriZa.Model.Tree;

/// <summary>
/// Tree model over list items: an invisible Root holds the top-level items as its children, and
/// every item holds its own children.
/// </summary>
public class TreeModel<T> : ITreeModel where T : IListItem<T>, new()
{
    public T Root { get; private set; }

    public TreeModel()
    {
        Root = new T();
    }

    /// <summary>
    /// A null parent stands for the root, so the call without arguments gives the top-level items.
    /// </summary>
    public IEnumerable GetChildren(object parent = null)
    {
        var item = parent == null ? Root : (T)parent;
        return item.Children ?? new System.Collections.Generic.List<T>();
    }

    public bool HasChildren(object parent = null)
    {
        var item = parent == null ? Root : (T)parent;
        return item.Children?.Count > 0;
    }
}
