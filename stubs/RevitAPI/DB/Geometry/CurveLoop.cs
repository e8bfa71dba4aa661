// Stand-in for the Revit API, written for this project: curve collections, loops and loop offsets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class CurveArray : IEnumerable
    {
        internal readonly List<Curve> Items = new List<Curve>();
        public CurveArray() { }
        public void Append(Curve curve) => Items.Add(curve);
        public IEnumerator GetEnumerator() => Items.GetEnumerator();
    }

    /// <summary>A chain of curves, each starting where the one before ends.</summary>
    public class CurveLoop : IEnumerable<Curve>
    {
        private readonly List<Curve> curves = new List<Curve>();

        public CurveLoop() { }

        public static CurveLoop Create(IList<Curve> curves)
        {
            var loop = new CurveLoop();
            foreach (Curve c in curves) loop.Append(c);
            return loop;
        }

        /// <summary>Throws when the curve does not start where the last one ends.</summary>
        public void Append(Curve curve)
        {
            if (curves.Count > 0 && curves[^1].GetEndPoint(1).DistanceTo(curve.GetEndPoint(0)) > Curve.VertexTolerance)
                throw new ArgumentException("The curve is not contiguous with the loop.");
            curves.Add(curve.Clone());
        }

        internal bool IsClosed => curves.Count > 0 && curves[^1].GetEndPoint(1).DistanceTo(curves[0].GetEndPoint(0)) <= Curve.VertexTolerance;

        public IEnumerator<Curve> GetEnumerator() => curves.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>Offsets each curve by its own distance along tangent × <paramref name="normal"/> and joins
        /// neighbours at the crossing of their offset carriers (a straight bridge where they do not cross).</summary>
        public static CurveLoop CreateViaOffset(CurveLoop original, IList<double> offsetDists, XYZ normal)
        {
            List<Curve> source = original.curves;
            if (source.Count == 0 || offsetDists.Count != source.Count)
                throw new ArgumentException("One offset per curve is needed.");
            bool closed = original.IsClosed;
            var offset = source.Select((c, i) => c.CreateOffset(offsetDists[i], normal)).ToList();
            int n = offset.Count;
            // New start parameter and start point of each curve, fixed by its join with the previous one.
            var starts = new XYZ[n];
            var ends = new XYZ[n];
            for (int i = 0; i < n; i++) { starts[i] = offset[i].GetEndPoint(0); ends[i] = offset[i].GetEndPoint(1); }
            var bridges = new Curve[n];
            for (int i = 0; i < n; i++)
            {
                int prev = i - 1;
                if (prev < 0) { if (!closed) continue; prev = n - 1; }
                if (ends[prev].DistanceTo(starts[i]) <= Curve.VertexTolerance) { starts[i] = ends[prev]; continue; }
                Curve a = offset[prev].Clone(), b = offset[i].Clone();
                a.MakeUnbound(); b.MakeUnbound();
                XYZ corner = source[i].GetEndPoint(0);
                XYZ join = null;
                if (a.Intersect(b, out IntersectionResultArray hits) == SetComparisonResult.Overlap)
                    join = hits.Cast<IntersectionResult>().OrderBy(r => r.XYZPoint.DistanceTo(corner)).First().XYZPoint;
                if (join is null) bridges[i] = Line.CreateBound(ends[prev], starts[i]);
                else { ends[prev] = join; starts[i] = join; }
            }
            var loop = new CurveLoop();
            for (int i = 0; i < n; i++)
            {
                if (bridges[i] is not null) loop.curves.Add(bridges[i]);
                Curve c = offset[i].Clone();
                double t0 = c.ParameterNear(starts[i], c.T0), t1 = c.ParameterNear(ends[i], c.T1);
                if (t1 - t0 <= Curve.VertexTolerance / c.Scale)
                    throw new ArgumentException("An offset curve vanishes.");
                c.MakeBound(t0, t1);
                loop.curves.Add(c);
            }
            return loop;
        }
    }

    public class Point : GeometryObject
    {
        internal Point(XYZ coord) { Coord = coord; }
        public XYZ Coord { get; }
    }

    public class PolyLine : GeometryObject
    {
        private readonly List<XYZ> coordinates;
        internal PolyLine(IEnumerable<XYZ> coordinates) { this.coordinates = coordinates.ToList(); }
        public IList<XYZ> GetCoordinates() => coordinates.ToList();
    }
}
