/*
 * Keeps two horizontal-element entry points with their full signatures. Room-based creation
 * returns an empty collection and frame merging does nothing, whatever arguments are passed.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services.Lists;

namespace MelriZa.Services.Operations.OldVersions
{
    /// <summary>
    /// Representa uma operação em lajes horizontais (como a criação de lajes e aberturas horizontais ou fusão de lajes)
    /// </summary>
    internal class OldVersions_HorizontalElemsOperation<T> where T : BimListItem<T>, IListItem<T>, new()
    {
        public ObservableCollection<T> CreateHorizontalElementsForRooms(
            IRevitApp app,
            WallFinishingsManager<T> finishingsManager,
            ICollection<T> selectedRoomItems,
            IHorizontalElemsCreationData operationData,
            ListControlCoreService<T> listService)
        {
            // No parameter is read, so any input, including null, gives a new empty
            // ObservableCollection that the caller can fill without affecting other results.
            return [];
        }

        public void MergeFloorsByFrames(
            IRevitApp app,
            HorizontalElemsOperation<T> originalOperation,
            ICollection<T> frameItems,
            ListControlCoreService<T> listService)
        {
        }
    }
}
