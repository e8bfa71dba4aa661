// Stand-in for the Revit API, written for this project: picking answers what the host side (an example or a test)
// has queued; with nothing queued, a pick is cancelled as if the user pressed Esc.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Element, LinkedElement, Face }

    [System.Flags]
    public enum ObjectSnapTypes { None = 0, Nearest = 1 }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    public class Selection
    {
        private readonly Document document;
        private List<ElementId> selected = new List<ElementId>();

        internal Selection(Document document) { this.document = document; }

        /// <summary>Host side: what the user picks, one entry per pick call (PickObject takes the first allowed reference).</summary>
        public Queue<IList<Reference>> Picks { get; } = new Queue<IList<Reference>>();

        /// <summary>Host side: the points the user clicks, one per PickPoint call.</summary>
        public Queue<XYZ> PickedPoints { get; } = new Queue<XYZ>();

        public ICollection<ElementId> GetElementIds() => selected.ToList();
        public void SetElementIds(ICollection<ElementId> elementIds) => selected = elementIds.ToList();

        /// <summary>The queued references the filter lets the user pick.</summary>
        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            if (Picks.Count == 0) throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user cancelled the pick.");
            return Picks.Dequeue().Where(r => Allowed(objectType, selectionFilter, r)).ToList();
        }

        public Reference PickObject(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt) =>
            PickObjects(objectType, selectionFilter, statusPrompt).FirstOrDefault()
            ?? throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user cancelled the pick.");

        public XYZ PickPoint(ObjectSnapTypes snapSettings, string statusPrompt)
        {
            if (PickedPoints.Count == 0) throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user cancelled the pick.");
            return PickedPoints.Dequeue();
        }

        /// <summary>Elements are offered to AllowElement; faces and linked elements to AllowReference as well.</summary>
        private bool Allowed(ObjectType objectType, ISelectionFilter filter, Reference r)
        {
            if (filter is null) return true;
            if (!filter.AllowElement(document.GetElement(r))) return false;
            return objectType == ObjectType.Element || filter.AllowReference(r, r.GlobalPoint);
        }
    }
}
