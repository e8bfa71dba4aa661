// Stand-in for the Revit API, written for this project: element geometry, instances and the solid utilities.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum ViewDetailLevel { Fine }

    public class Options
    {
        public Options() { }
        public ViewDetailLevel DetailLevel { get; set; } = ViewDetailLevel.Fine;
        public bool ComputeReferences { get; set; }
        public bool IncludeNonVisibleObjects { get; set; }
        public View View { get; set; }
    }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> objects;
        internal GeometryElement(IEnumerable<GeometryObject> objects) { this.objects = objects.ToList(); }

        public IEnumerator<GeometryObject> GetEnumerator() => objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public GeometryElement GetTransformed(Transform transform) => new GeometryElement(objects.Select(o => GeometryTransforms.Of(o, transform)));
    }

    /// <summary>A family's geometry placed by a transform.</summary>
    public class GeometryInstance : GeometryObject
    {
        internal GeometryInstance(GeometryElement symbolGeometry, Transform transform) { SymbolGeometry = symbolGeometry; Transform = transform; }

        public GeometryElement SymbolGeometry { get; }
        public Transform Transform { get; }

        /// <summary>The solids of the symbol (nested instances' ones placed in the symbol), in the order of GetInstanceSolids.</summary>
        internal IEnumerable<Solid> GetSymbolSolids()
        {
            foreach (GeometryObject o in SymbolGeometry)
            {
                if (o is Solid s) yield return s;
                else if (o is GeometryInstance inner)
                    foreach (Solid si in inner.GetInstanceSolids()) yield return si;
            }
        }

        internal IEnumerable<Solid> GetInstanceSolids()
        {
            foreach (GeometryObject o in SymbolGeometry)
            {
                if (o is Solid s) yield return s.Transformed(Transform);
                else if (o is GeometryInstance inner)
                    foreach (Solid si in inner.GetInstanceSolids()) yield return si.Transformed(Transform);
            }
        }
    }

    internal static class GeometryTransforms
    {
        /// <summary>The object moved by the transform, keeping its graphics style.</summary>
        internal static GeometryObject Of(GeometryObject o, Transform t)
        {
            GeometryObject moved = Move(o, t);
            moved.GraphicsStyleId = o.GraphicsStyleId;
            return moved;
        }

        private static GeometryObject Move(GeometryObject o, Transform t) => o switch
        {
            Solid s => s.Transformed(t),
            Curve c => c.CreateTransformed(t),
            Point p => new Point(t.OfPoint(p.Coord)),
            PolyLine pl => new PolyLine(pl.GetCoordinates().Select(t.OfPoint)),
            GeometryInstance gi => new GeometryInstance(gi.SymbolGeometry, t.Multiply(gi.Transform)),
            GeometryElement ge => ge.GetTransformed(t),
            _ => o,
        };
    }

    public static class SolidUtils
    {
        public static Solid CreateTransformed(Solid solid, Transform transform) => solid.Transformed(transform);
    }

    public enum BooleanOperationsType { Union }

    public static class BooleanOperationsUtils
    {
        /// <summary>Keeps the part of the solid on the side the plane's normal points to; null when nothing is left.</summary>
        public static Solid CutWithHalfSpace(Solid solid, Plane plane) => solid.Clip(plane);

        /// <summary>Plain union: the faces of both solids together (exact when they do not overlap; the host would merge them).</summary>
        public static Solid ExecuteBooleanOperation(Solid solid0, Solid solid1, BooleanOperationsType booleanType) =>
            new Solid(solid0.FaceList.Concat(solid1.FaceList));
    }

    public static class GeometryCreationUtilities
    {
        public static Solid CreateExtrusionGeometry(IList<CurveLoop> profileLoops, XYZ extrusionDir, double extrusionDist)
        {
            if (profileLoops.Count == 0 || profileLoops.Any(l => !l.IsClosed))
                throw new ArgumentException("The profile loops must be closed.");
            return Solid.Extrude(profileLoops.Select(CurveLoopPoints).ToList(), extrusionDir, extrusionDist);
        }

        /// <summary>The loop's vertices, with arcs tessellated.</summary>
        internal static List<XYZ> CurveLoopPoints(CurveLoop loop) =>
            loop.SelectMany(c => c.Tessellate().Take(c.Tessellate().Count - 1)).ToList();
    }
}
