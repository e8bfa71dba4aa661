using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Tree.Items.Generic;

namespace MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation
{
    /// <summary>
    /// Operation panel for creating floors; it shares data and service with the other horizontal
    /// elements.
    /// </summary>
    public interface IFloorsCreationComponent<T> : IHorizontalElemsCreationComponent<T> where T : BimListItem<T>, IListItem<T>, new()
    {
    }
}
