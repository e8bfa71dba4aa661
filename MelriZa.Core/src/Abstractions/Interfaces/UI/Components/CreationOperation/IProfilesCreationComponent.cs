/*
 * Profile-creation component over items T, which must derive from BimListItem<T> and be
 * constructible with new(). It exposes ProfilesCreationData, the typed core service and its
 * IListControl<T>.
 */
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services.Features.CreationOperation;

namespace MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation
{
    public interface IProfilesCreationComponent<T> : IOperationComponent where T : BimListItem<T>, IListItem<T>, new()
    {
        new ProfilesCreationData Data { get; }

        new ProfilesCreationComponentCoreService<T> Service { get; }
        new IListControl<T> OwnerListControl { get; }
    }
}
