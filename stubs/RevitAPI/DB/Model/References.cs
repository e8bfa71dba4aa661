// Stand-in for the Revit API, written for this project: references to elements and their faces, and ray casts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>An element, or one of its faces by its place in the element's geometry; a reference through a link
    /// names the link instance (ElementId) and the element in the linked model (LinkedElementId).</summary>
    public class Reference
    {
        internal Reference(Document document, ElementId elementId, ElementId linkedElementId, int faceIndex, XYZ globalPoint)
        {
            Document = document; ElementId = elementId; LinkedElementId = linkedElementId; FaceIndex = faceIndex; GlobalPoint = globalPoint;
        }

        internal Reference(Element element, int faceIndex) : this(element.Document, element.Id, ElementId.InvalidElementId, faceIndex, null) { }

        /// <summary>Host side (examples and tests): the element as picked by the user, at a point if given.</summary>
        public Reference(Element element, XYZ globalPoint = null) : this(element.Document, element.Id, ElementId.InvalidElementId, -1, globalPoint) { }

        internal Document Document { get; }
        internal int FaceIndex { get; }
        /// <summary>For a hatch line of a face's pattern: its grid and its direction.</summary>
        internal int HatchGrid { get; init; } = -1;
        internal XYZ LineDirection { get; init; }
        public ElementId ElementId { get; }
        public ElementId LinkedElementId { get; }
        public XYZ GlobalPoint { get; }

        internal Reference At(XYZ point) => new Reference(Document, ElementId, LinkedElementId, FaceIndex, point);

        /// <summary>This reference (made in a linked model) as seen through the link instance.</summary>
        public Reference CreateLinkReference(RevitLinkInstance revitLinkInstance) =>
            new Reference(revitLinkInstance.Document, revitLinkInstance.Id, ElementId, FaceIndex, GlobalPoint);

        /// <summary>The element in the linked model that this link reference names.</summary>
        public Reference CreateReferenceInLink()
        {
            var link = Document.GetElement(ElementId) as RevitLinkInstance ?? throw new Autodesk.Revit.Exceptions.InvalidOperationException("Not a reference through a link.");
            return new Reference(link.GetLinkDocument(), LinkedElementId, ElementId.InvalidElementId, FaceIndex, GlobalPoint);
        }

        /// <summary>"uniqueId", "uniqueId:face:SURFACE", and for a link "linkUniqueId:0:RVTLINK/linkedUniqueId[:face:SURFACE]";
        /// parsing also takes a hatch line of a face, "uniqueId:face:SURFACE/n" (see Hatches.LineReference).</summary>
        public string ConvertToStableRepresentation(Document document)
        {
            string own = FaceIndex >= 0 ? $":{FaceIndex}:SURFACE" : "";
            string uid = document.GetElement(ElementId)?.UniqueId ?? throw new ArgumentException("The reference is not in this document.");
            if (LinkedElementId == ElementId.InvalidElementId) return uid + own;
            var link = (RevitLinkInstance)document.GetElement(ElementId);
            return $"{uid}:0:RVTLINK/{link.GetLinkDocument().GetElement(LinkedElementId)?.UniqueId}{own}";
        }

        public static Reference ParseFromStableRepresentation(Document document, string representation)
        {
            Element Find(Document d, string uid) =>
                d.Elements.FirstOrDefault(e => e.UniqueId == uid) ?? throw new ArgumentException("No element has this unique id.");
            string[] parts = representation.Split(':');
            int hatch = parts[^1].StartsWith("SURFACE/") ? int.Parse(parts[^1].Substring(8)) : -1;
            if (hatch >= 0) parts[^1] = "SURFACE";
            int face = -1;
            if (parts.Length >= 3 && parts[^1] == "SURFACE") { face = int.Parse(parts[^2]); parts = parts[..^2]; }
            Element element = Find(document, parts[0]);
            if (hatch >= 0) return Hatches.LineReference(element, face, hatch);
            if (parts.Length >= 3 && parts[2].StartsWith("RVTLINK/") && element is RevitLinkInstance link)
                return new Reference(document, link.Id, Find(link.GetLinkDocument(), parts[2].Substring(8)).Id, face, null);
            return new Reference(document, element.Id, ElementId.InvalidElementId, face, null);
        }
    }

    public class ReferenceArray
    {
        private readonly List<Reference> items = new List<Reference>();
        public ReferenceArray() { }
        public void Append(Reference reference) => items.Add(reference);
        public int Size => items.Count;
        public Reference this[int index] => items[index];
    }

    public class ReferenceWithContext
    {
        private readonly Reference reference;
        internal ReferenceWithContext(Reference reference, double proximity) { this.reference = reference; Proximity = proximity; }
        public Reference GetReference() => reference;
        public double Proximity { get; }
    }

    public enum FindReferenceTarget { Element, All }

    /// <summary>Casts rays against the solids of the elements that pass the filter.</summary>
    public class ReferenceIntersector
    {
        private readonly ElementFilter filter;
        private readonly FindReferenceTarget target;
        private readonly View3D view;

        public ReferenceIntersector(ElementFilter filter, FindReferenceTarget targetType, View3D view3d)
        {
            this.filter = filter; target = targetType; view = view3d;
        }

        /// <summary>Every face the ray from origin along direction crosses, with its distance; for the Element target the
        /// references name the elements, otherwise the faces.</summary>
        public IList<ReferenceWithContext> Find(XYZ origin, XYZ direction)
        {
            XYZ d = direction.Normalize();
            var hits = new List<ReferenceWithContext>();
            foreach (Element e in view.Document.Elements.Where(e => e is not ElementType && filter.PassesFilter(e) && !e.IsHidden(view)))
            {
                List<Face> faces = e.ModelFaces();
                foreach (Solid s in e.ModelSolids())
                    foreach (var (t, face) in s.RayHits(origin, d))
                    {
                        XYZ p = origin.Add(d.Multiply(t));
                        int index = faces.FindIndex(f => f is PlanarFace pf && pf.FaceNormal.IsAlmostEqualTo(face.FaceNormal) && pf.Contains(p));
                        Reference r = target == FindReferenceTarget.Element || index < 0 ? new Reference(e, p) : faces[index].Reference.At(p);
                        hits.Add(new ReferenceWithContext(r, t));
                    }
            }
            return hits.OrderBy(h => h.Proximity).ToList();
        }

        public ReferenceWithContext FindNearest(XYZ origin, XYZ direction) => Find(origin, direction).FirstOrDefault();
    }
}
