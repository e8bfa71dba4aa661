/*
 * Wall-type adjustment component exposing WallTypeAdjustmentData, a
 * WallTypeAdjustmentComponentCoreService<T> and its owning IListControl<T>. These come in addition
 * to the untyped members IOperationComponent declares for code that does not know T.
 */
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Model.Dtos.Features.EditionOperation;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services.Features.EditionOperation;

namespace MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation
{
    public interface IWallTypeAdjustmentComponent<T> : IOperationComponent where T : BimListItem<T>, IListItem<T>, new()
    {
        new WallTypeAdjustmentData Data { get; }

        new WallTypeAdjustmentComponentCoreService<T> Service { get; }

        new IListControl<T> OwnerListControl { get; }
    }
}
