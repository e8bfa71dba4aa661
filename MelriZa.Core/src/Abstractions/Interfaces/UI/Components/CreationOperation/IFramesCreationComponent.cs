/*
 * Specialises IOperationComponent for frame creation over items T. It adds typed
 * FramesCreationData, a FramesCreationComponentCoreService<T> and an IListControl<T>, next to the
 * base's untyped GetData, GetService and ListOwner.
 */
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services.Features.CreationOperation;

namespace MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation
{
    public interface IFramesCreationComponent<T> : IOperationComponent where T : BimListItem<T>, IListItem<T>, new()
    {
        new FramesCreationData Data { get; }

        new FramesCreationComponentCoreService<T> Service { get; }

        new IListControl<T> OwnerListControl { get; }
    }
}
