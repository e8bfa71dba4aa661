// Stand-in for the Revit API, written for this project: the element collector and element filters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>The document's elements that pass every filter applied, in id order.</summary>
    public class FilteredElementCollector : IEnumerable<Element>
    {
        private readonly Document document;
        private readonly List<Func<Element, bool>> filters = new List<Func<Element, bool>>();

        public FilteredElementCollector(Document document) { this.document = document; }

        /// <summary>Only elements shown in the view: not hidden there, and not types, views or other views' detail lines.</summary>
        public FilteredElementCollector(Document document, ElementId viewId) : this(document)
        {
            View view = document.GetElement(viewId) as View ?? throw new ArgumentException("The id is not a view.");
            filters.Add(e => e is not ElementType && e is not View && !e.IsHidden(view) && (e is not DetailCurve d || d.OwnerView == view));
        }

        private FilteredElementCollector Where(Func<Element, bool> filter) { filters.Add(filter); return this; }

        public FilteredElementCollector OfClass(Type type) => Where(type.IsInstanceOfType);
        public FilteredElementCollector OfCategory(BuiltInCategory category) => Where(e => e.IsOfCategory(category));
        public FilteredElementCollector WhereElementIsElementType() => Where(e => e is ElementType);
        public FilteredElementCollector WhereElementIsNotElementType() => Where(e => e is not ElementType);
        public FilteredElementCollector WherePasses(ElementFilter filter) => Where(filter.PassesFilter);

        public Element FirstElement() => this.FirstOrDefault();

        public IEnumerator<Element> GetEnumerator() => document.Elements.Where(e => filters.All(f => f(e))).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class ElementFilter
    {
        public abstract bool PassesFilter(Element element);
        /// <summary>The form the callers use: the element, as it is in that document.</summary>
        public bool PassesFilter(Document document, Element element) => document.Contains(element) && PassesFilter(element);
    }

    public class ElementClassFilter : ElementFilter
    {
        private readonly Type type;
        public ElementClassFilter(Type type) { this.type = type; }
        public override bool PassesFilter(Element element) => type.IsInstanceOfType(element);
    }

    public class ElementCategoryFilter : ElementFilter
    {
        private readonly BuiltInCategory category;
        public ElementCategoryFilter(BuiltInCategory category) { this.category = category; }
        public override bool PassesFilter(Element element) => element.IsOfCategory(category);
    }

    public class ElementMulticategoryFilter : ElementFilter
    {
        private readonly HashSet<BuiltInCategory> categories;
        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories) { this.categories = new HashSet<BuiltInCategory>(categories); }
        public override bool PassesFilter(Element element) => categories.Any(element.IsOfCategory);
    }

    /// <summary>Elements whose box meets the outline (widened by the tolerance).</summary>
    public class BoundingBoxIntersectsFilter : ElementFilter
    {
        private readonly Outline outline;
        private readonly double tolerance;
        public BoundingBoxIntersectsFilter(Outline outline) : this(outline, 0) { }
        public BoundingBoxIntersectsFilter(Outline outline, double tolerance) { this.outline = outline; this.tolerance = tolerance; }
        public override bool PassesFilter(Element element) => outline.Intersects(element.get_BoundingBox(null), tolerance);
    }

    /// <summary>Elements whose solids share volume with the given element's solids.</summary>
    public class ElementIntersectsElementFilter : ElementFilter
    {
        private readonly Element element;
        public ElementIntersectsElementFilter(Element element) { this.element = element; }
        public override bool PassesFilter(Element other) =>
            other != element && element.ModelSolids().Any(a => other.ModelSolids().Any(b => SolidOverlap.Share(a, b)));
    }

    public class ElementIntersectsSolidFilter : ElementFilter
    {
        private readonly Solid solid;
        public ElementIntersectsSolidFilter(Solid solid) { this.solid = solid; }
        public override bool PassesFilter(Element element) => element.ModelSolids().Any(b => SolidOverlap.Share(solid, b));
    }

    internal static class SolidOverlap
    {
        /// <summary>Plain test: the boxes overlap with volume and a vertex or edge of one lies inside the other, or
        /// the centroid of one lies inside the other (the host would intersect the solids exactly).</summary>
        internal static bool Share(Solid a, Solid b)
        {
            BoundingBoxXYZ x = a.GetBoundingBox(), y = b.GetBoundingBox();
            if (x is null || y is null) return false;
            double eps = 1e-6;
            if (x.Min.X >= y.Max.X - eps || y.Min.X >= x.Max.X - eps || x.Min.Y >= y.Max.Y - eps || y.Min.Y >= x.Max.Y - eps || x.Min.Z >= y.Max.Z - eps || y.Min.Z >= x.Max.Z - eps)
                return false;
            if (b.ContainsPoint(a.ComputeCentroid()) || a.ContainsPoint(b.ComputeCentroid())) return true;
            return Edges(a).Any(e => b.IntersectWithCurve(e, null).Any(s => s.Length > eps)) || Edges(b).Any(e => a.IntersectWithCurve(e, null).Any(s => s.Length > eps));
        }

        private static IEnumerable<Curve> Edges(Solid s) =>
            s.FaceList.SelectMany(f => f.EdgeLoops.Cast<EdgeArray>().SelectMany(l => l.Cast<Edge>()))
                .Where(e => e.ApproximateLength > ApplicationServices.Application.ShortCurveToleranceValue).Select(e => e.AsCurve());
    }
}
