/*
 * Solids operation component whose data type, SolidsListingAndOperationData from
 * Model.Dtos.Features, is also the data type of the solids element listing component. It adds a
 * SolidsOperationComponentCoreService<T> and the owning IListControl<T>.
 */
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services.Features.EditionOperation;

namespace MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation
{
    public interface ISolidsOperationComponent<T> : IOperationComponent where T : BimListItem<T>, IListItem<T>, new()
    {
        new SolidsListingAndOperationData Data { get; }

        new SolidsOperationComponentCoreService<T> Service { get; }

        new IListControl<T> OwnerListControl { get; }
    }
}
