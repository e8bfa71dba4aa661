using System.Collections.Generic;

namespace MelriZa.Abstractions.Interfaces.Model.Tree.Generic
{
    /// <summary>
    /// Branch Node list item abstraction interface.
    /// </summary>
    public interface IListItem<T> : Tree.IListItem
    {
        //Tree Branch Node Properties.
        string ParentGuid { get; set; }
        /// <summary>
        /// Links the node to its parent by guid and id value.
        /// </summary>
        long ParentIdValue { get; set; }

        List<T> Children { get; set; }

        /// <summary>
        /// Clone copies the id by default, while Duplicate does not.
        /// </summary>
        T Clone(bool cloneId = true);

        T Duplicate(bool duplicateId = false);
    }
}
