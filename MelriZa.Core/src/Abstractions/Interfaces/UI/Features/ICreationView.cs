/*
 * Main list-owning control for creation features over items T, exposing non-generic CreationData
 * and a CreationViewCoreService<T> typed to the same items.
 */
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services.Features;


namespace MelriZa.Abstractions.Interfaces.UI.Features
{
    public interface ICreationView<T> : IMainListOwnerUserControl<T> where T : BimListItem<T>, IListItem<T>, new()
    {
        CreationData Data { get; }

        new CreationViewCoreService<T> Service { get; }
    }
}
