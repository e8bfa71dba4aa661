// Stand-in for the Revit API, written for this project: location curves with their end joins, and the joins and
// cuts the document keeps as pairs. Joined and cut solids keep their own shape: the host would reshape them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class LocationCurve : Location
    {
        private readonly Element owner;
        private Curve curve;
        private readonly bool[] joinAllowed = { true, true };
        private readonly ElementArray[] setJoins = new ElementArray[2];
        private readonly JoinType[] joinTypes = { JoinType.Abut, JoinType.Abut };

        internal LocationCurve(Element owner, Curve curve) { this.owner = owner; this.curve = curve; }

        public Curve Curve
        {
            get => curve;
            set { owner.Track(curve, v => curve = v); curve = value.Clone(); }
        }

        internal bool IsJoinAllowed(int end) => joinAllowed[end];

        internal void SetJoinAllowed(int end, bool allowed)
        {
            owner.Track(joinAllowed[end], v => joinAllowed[end] = v);
            joinAllowed[end] = allowed;
        }

        /// <summary>This wall and the walls whose location curves reach its end (none when joins are not allowed there).</summary>
        public ElementArray get_ElementsAtJoin(int end)
        {
            if (setJoins[end] is not null) return setJoins[end];
            var result = new ElementArray();
            if (!joinAllowed[end] || !curve.IsBound) return result;
            XYZ p = curve.GetEndPoint(end);
            foreach (Wall w in owner.Document.ElementsOf<Wall>())
            {
                if (w == owner || w.Location is not LocationCurve lc || !lc.curve.IsBound || !lc.curve.Holds(p)) continue;
                int? touching = lc.curve.GetEndPoint(0).DistanceTo(p) < Curve.VertexTolerance ? 0 : lc.curve.GetEndPoint(1).DistanceTo(p) < Curve.VertexTolerance ? 1 : null;
                if (touching is int e && !lc.joinAllowed[e]) continue;
                result.Append(w);
            }
            if (result.Size > 0) result.Items.Insert(0, owner);
            return result;
        }

        public void set_ElementsAtJoin(int end, ElementArray elements)
        {
            owner.Track(setJoins[end], v => setJoins[end] = v);
            setJoins[end] = elements;
        }

        /// <summary>Host side (examples and tests): the join type at an end.</summary>
        public JoinType get_JoinType(int end) => joinTypes[end];

        public void set_JoinType(int end, JoinType type)
        {
            owner.Track(joinTypes[end], v => joinTypes[end] = v);
            joinTypes[end] = type;
        }
    }

    public static class WallUtils
    {
        public static void AllowWallJoinAtEnd(Wall wall, int end) => ((LocationCurve)wall.Location).SetJoinAllowed(end, true);
        public static void DisallowWallJoinAtEnd(Wall wall, int end) => ((LocationCurve)wall.Location).SetJoinAllowed(end, false);
    }

    /// <summary>Geometry joins (first of a pair cuts the second), solid cuts (cutter, cut) and void cuts (void, cut).</summary>
    internal class JoinTable
    {
        internal readonly List<(ElementId first, ElementId second)> Joined = new List<(ElementId, ElementId)>();
        internal readonly List<(ElementId cutter, ElementId cut)> Cuts = new List<(ElementId, ElementId)>();
        internal readonly List<(ElementId cutter, ElementId cut)> VoidCuts = new List<(ElementId, ElementId)>();

        internal void RemoveAll(ICollection<ElementId> ids)
        {
            Joined.RemoveAll(p => ids.Contains(p.first) || ids.Contains(p.second));
            Cuts.RemoveAll(p => ids.Contains(p.cutter) || ids.Contains(p.cut));
            VoidCuts.RemoveAll(p => ids.Contains(p.cutter) || ids.Contains(p.cut));
        }

        internal static int Find(List<(ElementId, ElementId)> list, Element a, Element b) =>
            list.FindIndex(p => (p.Item1 == a.Id && p.Item2 == b.Id) || (p.Item1 == b.Id && p.Item2 == a.Id));

        /// <summary>Adds or removes a pair so that RollBack can take the change back.</summary>
        internal static void Change(Document document, List<(ElementId, ElementId)> list, (ElementId, ElementId) pair, bool add)
        {
            if (add) { list.Add(pair); document.Record(() => list.Remove(pair)); }
            else { int i = list.IndexOf(pair); list.RemoveAt(i); document.Record(() => list.Insert(i, pair)); }
        }

        /// <summary>True when the boxes of the two elements meet.</summary>
        internal static bool Touch(Element a, Element b)
        {
            BoundingBoxXYZ x = a.get_BoundingBox(null), y = b.get_BoundingBox(null);
            return x is not null && y is not null && new Outline(x.Min, x.Max).Intersects(y, Curve.VertexTolerance);
        }
    }

    public static class JoinGeometryUtils
    {
        public static void JoinGeometry(Document document, Element firstElement, Element secondElement)
        {
            if (firstElement == secondElement || AreElementsJoined(document, firstElement, secondElement) || !JoinTable.Touch(firstElement, secondElement))
                throw new ArgumentException("The elements cannot be joined.");
            JoinTable.Change(document, document.Joins.Joined, (firstElement.Id, secondElement.Id), true);
        }

        public static void UnjoinGeometry(Document document, Element firstElement, Element secondElement)
        {
            int i = JoinTable.Find(document.Joins.Joined, firstElement, secondElement);
            if (i < 0) throw new ArgumentException("The elements are not joined.");
            JoinTable.Change(document, document.Joins.Joined, document.Joins.Joined[i], false);
        }

        public static bool AreElementsJoined(Document document, Element firstElement, Element secondElement) =>
            JoinTable.Find(document.Joins.Joined, firstElement, secondElement) >= 0;

        public static ICollection<ElementId> GetJoinedElements(Document document, Element element) =>
            document.Joins.Joined.Where(p => p.first == element.Id || p.second == element.Id).Select(p => p.first == element.Id ? p.second : p.first).ToList();

        /// <summary>Host side (examples and tests): whether the first element is the one that cuts in their join.</summary>
        public static bool IsCuttingElementInJoin(Document document, Element firstElement, Element secondElement) =>
            document.Joins.Joined.Contains((firstElement.Id, secondElement.Id));

        /// <summary>The other element now cuts.</summary>
        public static void SwitchJoinOrder(Document document, Element firstElement, Element secondElement)
        {
            int i = JoinTable.Find(document.Joins.Joined, firstElement, secondElement);
            if (i < 0) throw new ArgumentException("The elements are not joined.");
            var pair = document.Joins.Joined[i];
            JoinTable.Change(document, document.Joins.Joined, pair, false);
            JoinTable.Change(document, document.Joins.Joined, (pair.second, pair.first), true);
        }
    }

    public enum CutFailureReason { }

    public static class SolidSolidCutUtils
    {
        /// <summary>Any two distinct elements with solids that meet and are not yet cut either way.</summary>
        public static bool CanElementCutElement(Element cuttingElement, Element cutElement, out CutFailureReason reason)
        {
            // The reason is always the default here, and the enum declares no members, whereas
            // Revit reports through this out parameter why a cut is refused.
            reason = default;
            return cuttingElement != cutElement && cuttingElement.ModelSolids().Count > 0 && cutElement.ModelSolids().Count > 0
                && JoinTable.Find(cuttingElement.Document.Joins.Cuts, cuttingElement, cutElement) < 0 && JoinTable.Touch(cuttingElement, cutElement);
        }

        /// <summary>
        /// splitFacesOfCuttingSolid is ignored in this stub, while in Revit it controls whether
        /// faces of the cutting solid are split; only the (cutter, cut) pair is recorded either
        /// way.
        /// </summary>
        public static void AddCutBetweenSolids(Document document, Element solidToBeCut, Element cuttingSolid, bool splitFacesOfCuttingSolid)
        {
            if (!CanElementCutElement(cuttingSolid, solidToBeCut, out _)) throw new ArgumentException("The cut cannot be added.");
            JoinTable.Change(document, document.Joins.Cuts, (cuttingSolid.Id, solidToBeCut.Id), true);
        }

        public static void RemoveCutBetweenSolids(Document document, Element first, Element second)
        {
            int i = JoinTable.Find(document.Joins.Cuts, first, second);
            if (i < 0) throw new ArgumentException("No cut between the elements.");
            JoinTable.Change(document, document.Joins.Cuts, document.Joins.Cuts[i], false);
        }

        public static bool CutExistsBetweenElements(Element first, Element second, out bool firstCutsSecond)
        {
            int i = JoinTable.Find(first.Document.Joins.Cuts, first, second);
            firstCutsSecond = i >= 0 && first.Document.Joins.Cuts[i].cutter == first.Id;
            return i >= 0;
        }

        public static ICollection<ElementId> GetCuttingSolids(Element element) =>
            element.Document.Joins.Cuts.Where(p => p.cut == element.Id).Select(p => p.cutter).ToList();

        public static ICollection<ElementId> GetSolidsBeingCut(Element element) =>
            element.Document.Joins.Cuts.Where(p => p.cutter == element.Id).Select(p => p.cut).ToList();
    }

    public static class InstanceVoidCutUtils
    {
        /// <summary>Host objects take void cuts.</summary>
        public static bool CanBeCutWithVoid(Element element) => element is HostObject;

        public static void AddInstanceVoidCut(Document document, Element element, Element cuttingInstance)
        {
            if (!CanBeCutWithVoid(element) || cuttingInstance is not FamilyInstance || InstanceVoidCutExists(element, cuttingInstance))
                throw new ArgumentException("The void cut cannot be added.");
            JoinTable.Change(document, document.Joins.VoidCuts, (cuttingInstance.Id, element.Id), true);
        }

        public static void RemoveInstanceVoidCut(Document document, Element element, Element cuttingInstance)
        {
            if (!InstanceVoidCutExists(element, cuttingInstance)) throw new ArgumentException("No void cut between the elements.");
            JoinTable.Change(document, document.Joins.VoidCuts, (cuttingInstance.Id, element.Id), false);
        }

        public static bool InstanceVoidCutExists(Element element, Element cuttingInstance) =>
            element.Document.Joins.VoidCuts.Contains((cuttingInstance.Id, element.Id));

        public static ICollection<ElementId> GetCuttingVoidInstances(Element element) =>
            element.Document.Joins.VoidCuts.Where(p => p.cut == element.Id).Select(p => p.cutter).ToList();

        public static ICollection<ElementId> GetElementsBeingCut(Element element) =>
            element.Document.Joins.VoidCuts.Where(p => p.cutter == element.Id).Select(p => p.cut).ToList();
    }

    public static class HostObjectUtils
    {
        /// <summary>A wall's faces on one side; for other hosts, the upright faces.</summary>
        public static IList<Reference> GetSideFaces(HostObject hostObject, ShellLayerType side)
        {
            List<Face> faces = hostObject.ModelFaces();
            if (hostObject is Wall wall) return wall.SideFaceIndexes(side == ShellLayerType.Exterior).Where(i => i < faces.Count).Select(i => faces[i].Reference).ToList();
            return faces.Where(f => Math.Abs(f.ComputeNormal(new UV()).Z) < 0.5).Select(f => f.Reference).ToList();
        }

        public static IList<Reference> GetTopFaces(HostObject hostObject) =>
            hostObject.ModelFaces().Where(f => f.ComputeNormal(new UV()).Z > 0.5).Select(f => f.Reference).ToList();

        public static IList<Reference> GetBottomFaces(HostObject hostObject) =>
            hostObject.ModelFaces().Where(f => f.ComputeNormal(new UV()).Z < -0.5).Select(f => f.Reference).ToList();
    }

    public static class ElementTransformUtils
    {
        public static void MoveElement(Document document, ElementId elementToMove, XYZ translation) =>
            document.GetElement(elementToMove).MoveBy(translation);

        /// <summary>Copies the element (with its parameter values) and moves the copy.</summary>
        public static ICollection<ElementId> CopyElement(Document document, ElementId elementToCopy, XYZ translation)
        {
            Element copy = document.GetElement(elementToCopy).CopyInPlace();
            copy.MoveBy(translation);
            return new List<ElementId> { copy.Id };
        }
    }
}

namespace Autodesk.Revit.DB.Structure
{
    /// <summary>
    /// Holds NonStructural alone, unlike Revit's StructuralType, which also names beam, brace,
    /// column, footing and other framing kinds.
    /// </summary>
    public enum StructuralType { NonStructural }

    public static class StructuralFramingUtils
    {
        public static void AllowJoinAtEnd(FamilyInstance familyInstance, int end) => familyInstance.SetFramingJoinAllowed(end, true);
        public static void DisallowJoinAtEnd(FamilyInstance familyInstance, int end) => familyInstance.SetFramingJoinAllowed(end, false);
    }
}
