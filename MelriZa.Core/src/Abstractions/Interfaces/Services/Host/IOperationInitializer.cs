using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Model.Tree.Items.Generic;

namespace MelriZa.Abstractions.Interfaces.Services.Host
{
    /// <summary>
    /// Interface to centralize host operations in order to have it's reference in the ViewModels using DI.
    /// </summary>
    public interface IOperationInitializer
    {
        /// <summary>
        /// T is the operation interface that is resolved; T1 is the list item type the operation
        /// works on, bound by the same constraint as the operation generics.
        /// </summary>
        T InitializeHostOperation<T, T1>() where T : class, IHostOperation where T1 : BimListItem<T1>, IListItem<T1>, new();
    }
}
