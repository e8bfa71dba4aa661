/*
 * Declares frame creation and editing over T items, with every member taking a
 * ListControlCoreService<T> last. The three creation methods take IFramesCreationData and return
 * an ObservableCollection<T>; the two filtering ones also take wall items, while the picking one
 * takes none. The four editing methods return void and take frame items, and only MoveFrames also
 * takes IFramesEditionData.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services.Lists;

namespace MelriZa.Abstractions.Interfaces.Services.Host.Operations
{
    public interface IFramesOperation<T> : IHostOperation where T : BimListItem<T>, IListItem<T>, new()
    {
        ObservableCollection<T> CreateFramesByFiltering
            (ICollection<T> wallItems, IFramesCreationData operationData, ListControlCoreService<T>listService);
        ObservableCollection<T> CreateMultipleFramesByFiltering
            (ICollection<T> wallItems, IFramesCreationData operationData, ListControlCoreService<T>listService);
        ObservableCollection<T> CreateFramesByPicking
            (IFramesCreationData operationData, ListControlCoreService<T>listService);
        void MirrorFrames
            (ICollection<T> frameItems, ListControlCoreService<T> listService);
        void FlipFrameByHand
            (ICollection<T> frameItems, ListControlCoreService<T> listService);
        void FlipFrameByFace
            (ICollection<T> selectedFrameItems, ListControlCoreService<T> listService);
        void MoveFrames
            (ICollection<T> selectedFrameItems, IFramesEditionData operationData, ListControlCoreService<T>listService );
    }
}
