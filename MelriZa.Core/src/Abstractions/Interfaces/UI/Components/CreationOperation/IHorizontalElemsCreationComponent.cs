/*
 * Specialises IOperationComponent for horizontal element creation. T must derive from
 * BimListItem<T>, implement IListItem<T> and have a parameterless constructor. The component
 * exposes HorizontalElemsCreationData, its generic service and the owning IListControl<T>.
 */
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services.Features.CreationOperation;

namespace MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation
{
    public interface IHorizontalElemsCreationComponent<T> : IOperationComponent where T : BimListItem<T>, IListItem<T>, new()
    {
        new HorizontalElemsCreationData Data { get; }

        new HorizontalElemsCreationComponentCoreService<T> Service { get; }

        new IListControl<T> OwnerListControl { get; }
    }
}
