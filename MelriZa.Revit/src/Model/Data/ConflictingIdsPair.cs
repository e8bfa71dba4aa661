/*
 * Couples two element ids, one named prevailing and one disposable. The constructor also exposes
 * them as a two-item list in that same order.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace MelriZa.Model.Data
{
    public class ConflictingIdsPair
    {
        public readonly ElementId PrevailingId;
        public readonly ElementId DisposableId;
        public readonly List<ElementId> Ids;      

        public ConflictingIdsPair(ElementId prevailingId, ElementId disposableId)
        {
            PrevailingId = prevailingId;
            DisposableId = disposableId;

            Ids = [PrevailingId, DisposableId];
        }
    }
}
