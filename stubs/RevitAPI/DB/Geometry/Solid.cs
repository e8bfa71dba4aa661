// Stand-in for the Revit API, written for this project: solids made of planar faces (curved boundaries are
// tessellated), with their measures, curve intersections and ray hits.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Models a solid as a list of flat faces whose loops are vertex lists, so curved outlines
    /// exist only as their tessellated points. Volume and centroid sum signed tetrahedra from the
    /// origin over fans of each face loop, and a point counts as inside when a ray from it crosses
    /// the faces an odd number of times. Curve intersection cuts the curve where it crosses faces
    /// and keeps the stretches whose midpoints test inside. Extrude and Clip build new face lists,
    /// with Clip capping the cut using loops chained from the edges left on the plane. Transformed
    /// maps every face and reverses the loops under a reflection.
    /// </summary>
    public class Solid : GeometryObject
    {
        internal readonly List<PlanarFace> FaceList;
        internal Solid(IEnumerable<PlanarFace> faces) { FaceList = faces.ToList(); }

        public FaceArray Faces => new FaceArray(FaceList);
        public double SurfaceArea => FaceList.Sum(f => f.Area);

        public double Volume => Tetrahedra().Sum(t => t.volume);

        public XYZ ComputeCentroid()
        {
            double v = 0; XYZ m = XYZ.Zero;
            foreach (var (volume, centroid) in Tetrahedra()) { v += volume; m = m.Add(centroid.Multiply(volume)); }
            return Math.Abs(v) < 1e-15 ? XYZ.Zero : m.Multiply(1 / v);
        }

        /// <summary>Signed tetrahedra from the world origin over a fan of each face loop.</summary>
        private IEnumerable<(double volume, XYZ centroid)> Tetrahedra()
        {
            foreach (PlanarFace f in FaceList)
                foreach (List<XYZ> loop in f.Loops)
                    for (int i = 1; i + 1 < loop.Count; i++)
                    {
                        XYZ a = loop[0], b = loop[i], c = loop[i + 1];
                        yield return (a.DotProduct(b.CrossProduct(c)) / 6, a.Add(b).Add(c).Multiply(0.25));
                    }
        }

        public BoundingBoxXYZ GetBoundingBox() => BoundingBoxXYZ.Of(Vertices());

        internal IEnumerable<XYZ> Vertices() => FaceList.SelectMany(f => f.Loops.SelectMany(l => l));

        internal Solid Transformed(Transform t) => new Solid(FaceList.Select(f => f.Transformed(t))) { GraphicsStyleId = GraphicsStyleId };

        /// <summary>Parameters along p + t·d (t ≥ 0) where the ray enters or leaves a face.</summary>
        internal IEnumerable<(double t, PlanarFace face)> RayHits(XYZ p, XYZ d)
        {
            foreach (PlanarFace f in FaceList)
            {
                double dn = d.DotProduct(f.FaceNormal);
                if (Math.Abs(dn) < 1e-12) continue;
                double t = f.Origin.Subtract(p).DotProduct(f.FaceNormal) / dn;
                if (t >= 0 && f.Contains(p.Add(d.Multiply(t)))) yield return (t, f);
            }
        }

        internal bool ContainsPoint(XYZ p) => RayHits(p, new XYZ(0.5773, 0.5779, 0.5769).Normalize()).Count() % 2 == 1;

        /// <summary>The pieces of the curve inside the solid.</summary>
        public SolidCurveIntersection IntersectWithCurve(Curve curve, SolidCurveIntersectionOptions options)
        {
            // The options argument is never read, so only the pieces inside the solid come back,
            // whereas Revit's options can ask for the outside pieces through their result type.
            Curve c = curve.Clone();
            if (!c.IsBound)
            {
                // An unbound line is cut down to the stretch that passes the solid's box.
                var ts = Vertices().Select(v => c.ClampedParameter(v)).ToList();
                c.MakeBound(ts.Min() - 1, ts.Max() + 1);
            }
            var cuts = new List<double> { c.T0, c.T1 };
            int n = c is Arc ? Math.Max(1, (int)Math.Ceiling((c.T1 - c.T0) / (Math.PI / 180))) : 1;
            for (int i = 0; i < n; i++)
            {
                double ta = c.T0 + (c.T1 - c.T0) * i / n, tb = c.T0 + (c.T1 - c.T0) * (i + 1) / n;
                XYZ a = c.PointAt(ta), b = c.PointAt(tb);
                foreach (PlanarFace f in FaceList)
                {
                    double da = a.Subtract(f.Origin).DotProduct(f.FaceNormal), db = b.Subtract(f.Origin).DotProduct(f.FaceNormal);
                    if (da * db >= 0 && !(Math.Abs(da) < 1e-12 ^ Math.Abs(db) < 1e-12)) continue;
                    double s = Math.Abs(da - db) < 1e-15 ? 0 : da / (da - db);
                    if (f.Contains(a.Add(b.Subtract(a).Multiply(s)))) cuts.Add(ta + (tb - ta) * s);
                }
            }
            cuts.Sort();
            var segments = new List<Curve>();
            double tol = Curve.VertexTolerance / c.Scale, start = double.NaN;
            for (int i = 0; i + 1 < cuts.Count; i++)
            {
                double t0 = cuts[i], t1 = cuts[i + 1];
                if (t1 - t0 <= tol) continue;
                bool inside = ContainsPoint(c.PointAt((t0 + t1) / 2));
                if (inside && double.IsNaN(start)) start = t0;
                if (!inside && !double.IsNaN(start)) { segments.Add(Piece(c, start, t0)); start = double.NaN; }
            }
            if (!double.IsNaN(start)) segments.Add(Piece(c, start, cuts[^1]));
            return new SolidCurveIntersection(segments);
        }

        private static Curve Piece(Curve c, double t0, double t1)
        {
            Curve p = c.Clone();
            p.MakeBound(t0, t1);
            return p;
        }

        // ---- building ----

        /// <summary>A prism over closed loops (holes inside the outer one) along a direction.</summary>
        internal static Solid Extrude(IList<List<XYZ>> loops, XYZ direction, double distance)
        {
            if (distance < 0) { direction = direction.Negate(); distance = -distance; }
            XYZ d = direction.Normalize();
            // The largest loop is the outer one: it runs counter-clockwise about d, the others clockwise.
            var areas = loops.Select(l => PlanarFace.AreaVector(l).DotProduct(d)).ToList();
            int outer = areas.Select((a, i) => (Math.Abs(a), i)).Max().Item2;
            var oriented = loops.Select((l, i) => (i == outer) == (areas[i] > 0) ? l.ToList() : Enumerable.Reverse(l).ToList()).ToList();
            oriented = oriented.OrderBy(l => l == oriented[outer] ? 0 : 1).ToList();
            XYZ h = d.Multiply(distance);
            var faces = new List<PlanarFace>
            {
                new PlanarFace(oriented.Select(l => Enumerable.Reverse(l).ToList()).ToList(), d.Negate()),
                new PlanarFace(oriented.Select(l => l.Select(p => p.Add(h)).ToList()).ToList(), d),
            };
            foreach (List<XYZ> l in oriented)
                for (int i = 0; i < l.Count; i++)
                {
                    XYZ a = l[i], b = l[(i + 1) % l.Count];
                    faces.Add(new PlanarFace(new List<List<XYZ>> { new List<XYZ> { a, b, b.Add(h), a.Add(h) } }, b.Subtract(a).CrossProduct(d).Normalize()));
                }
            return new Solid(faces);
        }

        /// <summary>The part on the side the plane's normal points to; null when nothing is left.</summary>
        internal Solid Clip(Plane plane)
        {
            var faces = new List<PlanarFace>();
            var cutEdges = new List<(XYZ from, XYZ to)>();
            foreach (PlanarFace f in FaceList)
            {
                var loops = new List<List<XYZ>>();
                foreach (List<XYZ> loop in f.Loops)
                {
                    var kept = ClipLoop(loop, plane, cutEdges);
                    if (kept.Count >= 3) loops.Add(kept);
                }
                if (loops.Count > 0 && Math.Abs(loops.Sum(l => PlanarFace.AreaVector(l).DotProduct(f.FaceNormal))) > 1e-12)
                    faces.Add(new PlanarFace(loops, f.FaceNormal) { MaterialElementId = f.MaterialElementId });
            }
            // The cut edges, turned around, bound the new face on the plane.
            var capLoops = Chain(cutEdges.Select(e => (e.to, e.from)).ToList());
            if (capLoops.Count > 0) faces.Add(new PlanarFace(capLoops, plane.Normal.Negate()));
            var result = new Solid(faces) { GraphicsStyleId = GraphicsStyleId };
            return faces.Count == 0 || result.Volume < 1e-12 ? null : result;
        }

        /// <summary>The loop's part on the kept side; each stretch that runs along the plane is added to the cut edges.</summary>
        private static List<XYZ> ClipLoop(List<XYZ> loop, Plane plane, List<(XYZ, XYZ)> cutEdges)
        {
            var output = new List<XYZ>();
            int n = loop.Count;
            // Start at a kept vertex so that each exit comes before its entry.
            int first = Enumerable.Range(0, n).FirstOrDefault(i => Side(loop[i], plane) >= 0);
            if (Side(loop[first], plane) < 0) return output;
            XYZ exit = null;
            for (int k = 0; k < n; k++)
            {
                XYZ a = loop[(first + k) % n], b = loop[(first + k + 1) % n];
                double da = Side(a, plane), db = Side(b, plane);
                if (da >= 0) output.Add(a);
                if (da >= 0 && db < 0)
                {
                    exit = da == 0 ? a : a.Add(b.Subtract(a).Multiply(da / (da - db)));
                    if (da != 0) output.Add(exit);
                }
                else if (da < 0 && db >= 0)
                {
                    XYZ entry = db == 0 ? b : a.Add(b.Subtract(a).Multiply(da / (da - db)));
                    if (db != 0) output.Add(entry);
                    if (exit is not null && !exit.IsAlmostEqualTo(entry)) cutEdges.Add((exit, entry));
                    exit = null;
                }
            }
            return output;
        }

        private static double Side(XYZ p, Plane plane)
        {
            double d = plane.SignedDistanceTo(p);
            return Math.Abs(d) < 1e-9 ? 0 : d;
        }

        /// <summary>Joins edges end to start into closed loops.</summary>
        private static List<List<XYZ>> Chain(List<(XYZ from, XYZ to)> edges)
        {
            var loops = new List<List<XYZ>>();
            var left = edges.ToList();
            while (left.Count > 0)
            {
                var loop = new List<XYZ> { left[0].from };
                XYZ end = left[0].to;
                left.RemoveAt(0);
                while (!end.IsAlmostEqualTo(loop[0], Curve.VertexTolerance))
                {
                    int next = left.FindIndex(e => e.from.IsAlmostEqualTo(end, Curve.VertexTolerance));
                    if (next < 0) break;
                    loop.Add(end);
                    end = left[next].to;
                    left.RemoveAt(next);
                }
                if (loop.Count >= 3) loops.Add(loop);
            }
            return loops;
        }
    }

    /// <summary>
    /// Empty in this stub, unlike Revit's class, whose result type chooses between the curve pieces
    /// inside and outside the solid.
    /// </summary>
    public class SolidCurveIntersectionOptions { }

    public class SolidCurveIntersection : IEnumerable<Curve>
    {
        private readonly List<Curve> segments;
        internal SolidCurveIntersection(List<Curve> segments) { this.segments = segments; }
        public int SegmentCount => segments.Count;
        public IEnumerator<Curve> GetEnumerator() => segments.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class Face : GeometryObject
    {
        public Reference Reference { get; internal set; }
        public ElementId MaterialElementId { get; internal set; } = ElementId.InvalidElementId;
        /// <summary>
        /// Fixed at true in this stub; in Revit it is false for faces whose normal runs against
        /// their surface's.
        /// </summary>
        public bool OrientationMatchesSurfaceOrientation => true;
        public abstract double Area { get; }
        public abstract EdgeArrayArray EdgeLoops { get; }
        public abstract XYZ ComputeNormal(UV point);
        public abstract XYZ Evaluate(UV point);
        public abstract IntersectionResult Project(XYZ point);
        public abstract Mesh Triangulate();
    }

    /// <summary>A flat face: loops of vertices (the outer one counter-clockwise about the normal, holes clockwise).
    /// Its (u, v) are lengths along XVector and YVector from Origin.</summary>
    public class PlanarFace : Face
    {
        internal readonly List<List<XYZ>> Loops;

        internal PlanarFace(List<List<XYZ>> loops, XYZ normal)
        {
            Loops = loops;
            FaceNormal = normal.Normalize();
            Origin = loops[0][0];
            XYZ edge = loops[0][1].Subtract(loops[0][0]);
            XVector = edge.Subtract(FaceNormal.Multiply(edge.DotProduct(FaceNormal))).Normalize();
            YVector = FaceNormal.CrossProduct(XVector);
        }

        public XYZ FaceNormal { get; }
        public XYZ Origin { get; }
        public XYZ XVector { get; }
        public XYZ YVector { get; }

        internal static XYZ AreaVector(IList<XYZ> loop)
        {
            XYZ sum = XYZ.Zero;
            for (int i = 0; i < loop.Count; i++) sum = sum.Add(loop[i].CrossProduct(loop[(i + 1) % loop.Count]));
            return sum.Multiply(0.5);
        }

        public override double Area => Math.Abs(Loops.Sum(l => AreaVector(l).DotProduct(FaceNormal)));
        public override XYZ ComputeNormal(UV point) => FaceNormal;
        public override XYZ Evaluate(UV point) => Origin.Add(XVector.Multiply(point.U)).Add(YVector.Multiply(point.V));
        internal UV ToUV(XYZ p) { XYZ d = p.Subtract(Origin); return new UV(d.DotProduct(XVector), d.DotProduct(YVector)); }

        /// <summary>The foot of the point on the face; null when it falls outside the face.</summary>
        public override IntersectionResult Project(XYZ point)
        {
            if (point is null) return null;
            XYZ q = point.Subtract(FaceNormal.Multiply(point.Subtract(Origin).DotProduct(FaceNormal)));
            if (!Contains(q)) return null;
            return new IntersectionResult { XYZPoint = q, UVPoint = ToUV(q), Distance = q.DistanceTo(point) };
        }

        /// <summary>True for a point of the plane inside the face or on its edges (even-odd over all loops).</summary>
        internal bool Contains(XYZ q)
        {
            UV p = ToUV(q);
            bool inside = false;
            foreach (List<XYZ> loop in Loops)
            {
                for (int i = 0; i < loop.Count; i++)
                {
                    UV a = ToUV(loop[i]), b = ToUV(loop[(i + 1) % loop.Count]);
                    if (SegmentDistance(p, a, b) < Curve.VertexTolerance) return true;
                    if ((a.V > p.V) != (b.V > p.V) && p.U < a.U + (p.V - a.V) * (b.U - a.U) / (b.V - a.V)) inside = !inside;
                }
            }
            return inside;
        }

        private static double SegmentDistance(UV p, UV a, UV b)
        {
            double du = b.U - a.U, dv = b.V - a.V, len2 = du * du + dv * dv;
            double t = len2 < 1e-30 ? 0 : Math.Clamp(((p.U - a.U) * du + (p.V - a.V) * dv) / len2, 0, 1);
            double x = a.U + t * du - p.U, y = a.V + t * dv - p.V;
            return Math.Sqrt(x * x + y * y);
        }

        public override EdgeArrayArray EdgeLoops =>
            new EdgeArrayArray(Loops.Select(l => new EdgeArray(l.Select((p, i) => new Edge(p, l[(i + 1) % l.Count])))));

        /// <summary>Triangles of the outer loop, by ear clipping (holes are not cut out).</summary>
        public override Mesh Triangulate()
        {
            // Revit's own triangulation keeps a face's holes out of the mesh, which this stub does
            // not do.
            List<XYZ> loop = Loops[0];
            var index = Enumerable.Range(0, loop.Count).ToList();
            var triangles = new List<int[]>();
            UV P(int i) => ToUV(loop[i]);
            double Cross(UV a, UV b, UV c) => (b.U - a.U) * (c.V - a.V) - (b.V - a.V) * (c.U - a.U);
            int guard = 0;
            while (index.Count > 3 && guard++ < 10000)
            {
                bool clipped = false;
                for (int k = 0; k < index.Count; k++)
                {
                    int i0 = index[(k + index.Count - 1) % index.Count], i1 = index[k], i2 = index[(k + 1) % index.Count];
                    if (Cross(P(i0), P(i1), P(i2)) <= 1e-12) continue;
                    bool empty = index.All(j => j == i0 || j == i1 || j == i2 ||
                        !(Cross(P(i0), P(i1), P(j)) > 0 && Cross(P(i1), P(i2), P(j)) > 0 && Cross(P(i2), P(i0), P(j)) > 0));
                    if (!empty) continue;
                    triangles.Add(new[] { i0, i1, i2 });
                    index.RemoveAt(k);
                    clipped = true;
                    break;
                }
                if (!clipped) break;
            }
            if (index.Count == 3) triangles.Add(index.ToArray());
            return new Mesh(loop, triangles);
        }

        internal PlanarFace Transformed(Transform t)
        {
            var loops = Loops.Select(l => l.Select(t.OfPoint).ToList()).ToList();
            XYZ normal = t.OfVector(FaceNormal);
            if (t.HasReflection) loops = loops.Select(l => Enumerable.Reverse(l).ToList()).ToList();
            return new PlanarFace(loops, normal) { MaterialElementId = MaterialElementId };
        }
    }

    public class Edge : GeometryObject
    {
        private readonly XYZ start, end;
        internal Edge(XYZ start, XYZ end) { this.start = start; this.end = end; }

        /// <summary>
        /// Each edge here is a straight segment between two loop vertices, so this always gives a
        /// line, whereas Revit gives the edge's own curve, such as an arc.
        /// </summary>
        public Curve AsCurve() => Line.CreateBound(start, end);
        public double ApproximateLength => start.DistanceTo(end);
        /// <summary>
        /// Gives only the two end points, and nothing at all for a face that is not planar, whereas
        /// Revit gives points along the edge on any face.
        /// </summary>
        public IList<UV> TessellateOnFace(Face face) => face is PlanarFace pf ? new[] { pf.ToUV(start), pf.ToUV(end) } : new UV[0];
    }

    public class FaceArray : IEnumerable
    {
        private readonly List<PlanarFace> items;
        internal FaceArray(List<PlanarFace> items) { this.items = items; }
        public int Size => items.Count;
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class EdgeArray : IEnumerable
    {
        private readonly List<Edge> items;
        internal EdgeArray(IEnumerable<Edge> items) { this.items = items.ToList(); }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class EdgeArrayArray : IEnumerable
    {
        private readonly List<EdgeArray> items;
        internal EdgeArrayArray(IEnumerable<EdgeArray> items) { this.items = items.ToList(); }
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class Mesh : GeometryObject
    {
        private readonly List<XYZ> vertices;
        private readonly List<int[]> triangles;
        internal Mesh(List<XYZ> vertices, List<int[]> triangles) { this.vertices = vertices; this.triangles = triangles; }

        public IList<XYZ> Vertices => vertices.ToList();
        public int NumTriangles => triangles.Count;
        public MeshTriangle get_Triangle(int index) => new MeshTriangle(triangles[index].Select(i => vertices[i]).ToArray());
    }

    public class MeshTriangle
    {
        private readonly XYZ[] corners;
        internal MeshTriangle(XYZ[] corners) { this.corners = corners; }
        public XYZ get_Vertex(int index) => corners[index];
    }
}
