/*
 * Wall-type exclusion component that, unlike its siblings, declares no typed Data, so its data is
 * reached only through IOperationComponent.GetData. It adds a
 * WallTypesExclusionComponentCoreService<T> and its IListControl<T>.
 */
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services.Features.EditionOperation;

namespace MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation
{
    public interface IWallTypesExclusionComponent<T> : IOperationComponent where T : BimListItem<T>, IListItem<T>, new()
    {
        new WallTypesExclusionComponentCoreService<T> Service { get; }

        new IListControl<T> OwnerListControl { get; }
    }
}
