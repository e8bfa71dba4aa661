using System.Collections;

namespace MelriZa.Abstractions.Interfaces.Model.Tree
{
    /// <summary>
    /// Model interface used with TreeControl. Declares the tree model.
    /// Please, see the <code>GetChildren</code> and <code>HasChildren</code>
    /// methods, used by WPF to create/initialize the tree nodes.
    /// </summary>
    public interface ITreeModel
    {
        /// <summary>
        /// Returns the child nodes of a parent object.
        /// </summary>
        IEnumerable GetChildren(object parent);
        /// <summary>
        /// Lets the tree show an expander without loading the children.
        /// </summary>
        bool HasChildren(object parent);
    }
}
