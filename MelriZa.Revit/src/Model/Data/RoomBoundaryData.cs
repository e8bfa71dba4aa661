/*
 * Pairs a room tree item with its boundary loops through a primary constructor; T must be a
 * BimListItem of itself with a public parameterless constructor.
 */
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Tree.Items.Generic;

namespace MelriZa.Model.Data; 

internal class RoomBoundaryData<T>(T roomItem, List<BoundaryLoopInfo> boundaryLoops) where T : BimListItem<T>, IListItem<T>, new()
{
    public T RoomItem { get; set; } = roomItem;
    public List<BoundaryLoopInfo> BoundaryLoops { get; set; } = boundaryLoops;
}
