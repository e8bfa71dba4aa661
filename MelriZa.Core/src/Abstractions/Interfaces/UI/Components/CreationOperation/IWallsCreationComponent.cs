/*
 * Wall-creation component whose typed data is WallsByLinesCreationData, paired with a
 * WallsCreationComponentCoreService<T> and the owning IListControl<T>. GetData, inherited from
 * IOperationComponent, still returns IOperationData.
 */
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services.Features.CreationOperation;

namespace MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation
{
    public interface IWallsCreationComponent<T> : IOperationComponent where T : BimListItem<T>, IListItem<T>, new()
    {
        new WallsByLinesCreationData Data { get; }

        new WallsCreationComponentCoreService<T> Service { get; }

        new IListControl<T> OwnerListControl { get; }
    }
}
