// Stand-in for the Revit API, written for this project: curves (lines and circular arcs) with their math.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public abstract class GeometryObject
    {
        public ElementId GraphicsStyleId { get; internal set; } = ElementId.InvalidElementId;
    }

    public enum SetComparisonResult { Disjoint, Overlap, Subset, Superset, Equal }

    public class IntersectionResult
    {
        public XYZ XYZPoint { get; internal set; }
        public double Parameter { get; internal set; }
        public double Distance { get; internal set; }
        public UV UVPoint { get; internal set; }
    }

    public class IntersectionResultArray : IEnumerable
    {
        internal readonly List<IntersectionResult> Items = new List<IntersectionResult>();
        public int Size => Items.Count;
        public IEnumerator GetEnumerator() => Items.GetEnumerator();
    }

    /// <summary>A curve over a raw parameter interval [t0, t1] (lines: length along the direction; arcs: angle).
    /// An unbound curve is the whole line or the whole circle.</summary>
    public abstract class Curve : GeometryObject
    {
        /// <summary>Distance under which points of two curves count as one (feet).</summary>
        internal const double VertexTolerance = 1e-6;

        internal double T0, T1;
        private bool bound = true;

        public bool IsBound => bound;

        internal abstract XYZ PointAt(double t);
        /// <summary>Unit tangent at t, in the direction of increasing parameter.</summary>
        internal abstract XYZ TangentAt(double t);
        /// <summary>Parameter of the point of the unbound curve nearest p.</summary>
        internal abstract double ClosestParameter(XYZ p);
        /// <summary>Length per unit of raw parameter.</summary>
        internal abstract double Scale { get; }
        protected abstract Curve Copy();

        public XYZ GetEndPoint(int index)
        {
            if (!bound) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The curve is unbound.");
            return PointAt(index == 0 ? T0 : T1);
        }

        /// <summary>An unbound line has infinite ends; an unbound arc runs over 0..2π.</summary>
        public double GetEndParameter(int index) => bound || this is Arc ? (index == 0 ? T0 : T1) : (index == 0 ? double.NegativeInfinity : double.PositiveInfinity);

        public double Length => bound || this is Arc ? (T1 - T0) * Scale : double.PositiveInfinity;
        public double ApproximateLength => Length;

        public XYZ Evaluate(double parameter, bool normalized)
        {
            if (normalized && !bound && this is not Arc) throw new Autodesk.Revit.Exceptions.InvalidOperationException("An unbound curve has no normalized parameter.");
            return PointAt(normalized ? T0 + parameter * (T1 - T0) : parameter);
        }

        public double ComputeNormalizedParameter(double rawParameter) => (rawParameter - T0) / (T1 - T0);

        public Curve Clone() => Copy();

        public void MakeBound(double startParameter, double endParameter)
        {
            if (!(endParameter > startParameter)) throw new ArgumentException("The end parameter must be greater than the start parameter.");
            T0 = startParameter; T1 = endParameter; bound = true;
        }

        public void MakeUnbound()
        {
            bound = false;
            if (this is Arc) { T0 = 0; T1 = 2 * Math.PI; }
        }

        internal Curve SetBound(bool value) { bound = value; return this; }

        /// <summary>The nearest point of the curve (of its bounded part when bound).</summary>
        public IntersectionResult Project(XYZ point)
        {
            // A null point gives null in this stub, unlike Revit, which throws an
            // ArgumentNullException for a null argument.
            if (point is null) return null;
            double t = ClampedParameter(point);
            XYZ q = PointAt(t);
            return new IntersectionResult { XYZPoint = q, Parameter = t, Distance = q.DistanceTo(point) };
        }

        /// <summary>Parameter of the nearest point of the unbound carrier; for arcs the angle nearest <paramref name="near"/>.</summary>
        internal double ParameterNear(XYZ point, double near)
        {
            double t = ClosestParameter(point);
            if (this is Arc) t += 2 * Math.PI * Math.Round((near - t) / (2 * Math.PI));
            return t;
        }

        internal double ClampedParameter(XYZ point)
        {
            double t = ClosestParameter(point);
            if (!bound || (t >= T0 && t <= T1)) return t;
            return point.DistanceTo(PointAt(T0)) <= point.DistanceTo(PointAt(T1)) ? T0 : T1;
        }

        public IList<XYZ> Tessellate()
        {
            // This stub always splits an arc into equal steps of at most π/36 radians, so a
            // quarter circle gives 18 steps and 19 points, whereas Revit chooses the points by its
            // own tolerance.
            int n = this is Arc ? Math.Max(1, (int)Math.Ceiling((T1 - T0) / (Math.PI / 36))) : 1;
            var points = new List<XYZ>();
            for (int i = 0; i <= n; i++) points.Add(PointAt(T0 + (T1 - T0) * i / n));
            return points;
        }

        public abstract Curve CreateTransformed(Transform transform);
        /// <summary>Offsets the curve by <paramref name="offsetDist"/> along tangent × <paramref name="referenceVector"/>:
        /// with the Z axis, a positive distance moves the curve to its right.</summary>
        public abstract Curve CreateOffset(double offsetDist, XYZ referenceVector);
        public abstract Curve CreateReversed();

        public SetComparisonResult Intersect(Curve curve) => Intersect(curve, out _);

        /// <summary>Overlap: the curves meet at the points given (or share a piece that neither holds whole);
        /// Subset/Superset: this curve lies on the other / holds the other; Equal: the same curve; else Disjoint.</summary>
        public SetComparisonResult Intersect(Curve curve, out IntersectionResultArray resultArray)
        {
            resultArray = null;
            if (SameCarrier(curve)) return CompareOnCarrier(curve, out resultArray);
            var results = new IntersectionResultArray();
            foreach (XYZ p in CurveMath.CarrierIntersections(this, curve))
            {
                if (!Holds(p) || !curve.Holds(p)) continue;
                if (results.Items.Exists(r => r.XYZPoint.DistanceTo(p) < VertexTolerance)) continue;
                results.Items.Add(Result(p, curve));
            }
            if (results.Size == 0) return SetComparisonResult.Disjoint;
            resultArray = results;
            return SetComparisonResult.Overlap;
        }

        private IntersectionResult Result(XYZ p, Curve other)
        {
            double t = ClampedParameter(p), u = other.ClampedParameter(p);
            return new IntersectionResult { XYZPoint = p, Parameter = t, UVPoint = new UV(t, u), Distance = 0 };
        }

        /// <summary>True when p lies on the curve (on its bounded part when bound).</summary>
        internal bool Holds(XYZ p) => Project(p).Distance < VertexTolerance;

        private bool SameCarrier(Curve other)
        {
            if (this is Line a && other is Line b)
                return Math.Abs(Math.Abs(a.Dir.DotProduct(b.Dir)) - 1) < 1e-12 && a.ClosestPointDistance(b.Base) < VertexTolerance;
            if (this is Arc c && other is Arc d)
                return c.Center.DistanceTo(d.Center) < VertexTolerance && Math.Abs(c.Radius - d.Radius) < VertexTolerance
                    && Math.Abs(Math.Abs(c.Normal.DotProduct(d.Normal)) - 1) < 1e-12;
            return false;
        }

        private SetComparisonResult CompareOnCarrier(Curve other, out IntersectionResultArray resultArray)
        {
            resultArray = null;
            if (!bound || !other.bound)
            {
                if (!bound && !other.bound) return SetComparisonResult.Equal;
                return bound ? SetComparisonResult.Subset : SetComparisonResult.Superset;
            }
            // The other curve's span in this curve's parameter.
            double b0 = ClosestParameter(other.GetEndPoint(0)), b1 = ClosestParameter(other.GetEndPoint(1));
            if (this is Arc)
            {
                double span = other.T1 - other.T0;
                b0 = other.TangentAt(other.T0).DotProduct(TangentAt(b0)) > 0 ? b0 : b0 - span;
                while (b0 < T0 - 1e-12) b0 += 2 * Math.PI;
                b1 = b0 + span;
            }
            if (b0 > b1) (b0, b1) = (b1, b0);
            double tol = VertexTolerance / Scale;
            if (Math.Abs(b0 - T0) < tol && Math.Abs(b1 - T1) < tol) return SetComparisonResult.Equal;
            if (b0 >= T0 - tol && b1 <= T1 + tol) return SetComparisonResult.Superset;
            if (T0 >= b0 - tol && T1 <= b1 + tol) return SetComparisonResult.Subset;
            double lo = Math.Max(T0, b0), hi = Math.Min(T1, b1);
            if (hi < lo - tol) return SetComparisonResult.Disjoint;
            resultArray = new IntersectionResultArray();
            resultArray.Items.Add(Result(PointAt(lo), other));
            if (hi - lo > tol) resultArray.Items.Add(Result(PointAt(hi), other));
            return SetComparisonResult.Overlap;
        }
    }

    public class Line : Curve
    {
        internal XYZ Base, Dir;

        private Line(XYZ basePoint, XYZ unitDirection, double t0, double t1) { Base = basePoint; Dir = unitDirection; T0 = t0; T1 = t1; }

        /// <summary>Throws when the points lie closer than the short curve tolerance.</summary>
        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            double length = endpoint1.DistanceTo(endpoint2);
            if (length < ApplicationServices.Application.ShortCurveToleranceValue)
                throw new ArgumentException("Curve length is too small for Revit's tolerance.");
            return new Line(endpoint1, endpoint2.Subtract(endpoint1).Normalize(), 0, length);
        }

        public XYZ Direction => Dir;
        public XYZ Origin => IsBound ? PointAt(T0) : Base;

        internal override XYZ PointAt(double t) => Base.Add(Dir.Multiply(t));
        internal override XYZ TangentAt(double t) => Dir;
        internal override double ClosestParameter(XYZ p) => p.Subtract(Base).DotProduct(Dir);
        internal override double Scale => 1;
        internal double ClosestPointDistance(XYZ p) => PointAt(ClosestParameter(p)).DistanceTo(p);
        protected override Curve Copy() => new Line(Base, Dir, T0, T1).SetBound(IsBound);

        public override Curve CreateTransformed(Transform transform) =>
            new Line(transform.OfPoint(Base), transform.OfVector(Dir).Normalize(), T0, T1).SetBound(IsBound);

        public override Curve CreateOffset(double offsetDist, XYZ referenceVector) =>
            new Line(Base.Add(Dir.CrossProduct(referenceVector).Normalize().Multiply(offsetDist)), Dir, T0, T1).SetBound(IsBound);

        public override Curve CreateReversed() =>
            IsBound ? new Line(GetEndPoint(1), Dir.Negate(), 0, T1 - T0) : new Line(Base, Dir.Negate(), 0, 0).SetBound(false);
    }

    /// <summary>A circular arc: Center + Radius·(cos t·XDirection + sin t·YDirection), t in [t0, t1].</summary>
    public class Arc : Curve
    {
        internal XYZ Center, XAxis, YAxis;
        internal double Radius;

        private Arc(XYZ center, double radius, double t0, double t1, XYZ xAxis, XYZ yAxis)
        {
            // The axes are normalized here and are never checked for being orthogonal, whereas
            // Revit's Arc.Create rejects axes that are not unit length or not orthogonal.
            Center = center; Radius = radius; T0 = t0; T1 = t1; XAxis = xAxis.Normalize(); YAxis = yAxis.Normalize();
        }

        /// <summary>Host side (examples and tests): an arc from its centre, radius, angles and axes.</summary>
        public static Arc Create(XYZ center, double radius, double startAngle, double endAngle, XYZ xAxis, XYZ yAxis) =>
            new Arc(center, radius, startAngle, endAngle, xAxis, yAxis);

        internal XYZ Normal => XAxis.CrossProduct(YAxis);

        internal override XYZ PointAt(double t) => Center.Add(XAxis.Multiply(Radius * Math.Cos(t))).Add(YAxis.Multiply(Radius * Math.Sin(t)));
        internal override XYZ TangentAt(double t) => XAxis.Multiply(-Math.Sin(t)).Add(YAxis.Multiply(Math.Cos(t)));
        internal override double Scale => Radius;

        internal override double ClosestParameter(XYZ p)
        {
            XYZ d = p.Subtract(Center);
            double t = Math.Atan2(d.DotProduct(YAxis), d.DotProduct(XAxis));
            while (t < T0 - 1e-12) t += 2 * Math.PI;
            while (t >= T0 + 2 * Math.PI) t -= 2 * Math.PI;
            return t;
        }

        protected override Curve Copy() => new Arc(Center, Radius, T0, T1, XAxis, YAxis).SetBound(IsBound);

        public override Curve CreateTransformed(Transform transform) =>
            new Arc(transform.OfPoint(Center), Radius, T0, T1, transform.OfVector(XAxis), transform.OfVector(YAxis)).SetBound(IsBound);

        public override Curve CreateOffset(double offsetDist, XYZ referenceVector)
        {
            // tangent × normal points away from the centre, so a reference along the normal grows the radius.
            double side = Math.Sign(referenceVector.DotProduct(Normal));
            double radius = Radius + (side == 0 ? 1 : side) * offsetDist;
            if (radius <= VertexTolerance) throw new ArgumentException("The offset leaves no arc.");
            return new Arc(Center, radius, T0, T1, XAxis, YAxis).SetBound(IsBound);
        }

        public override Curve CreateReversed() => new Arc(Center, Radius, -T1, -T0, XAxis, YAxis.Negate()).SetBound(IsBound);
    }

    internal static class CurveMath
    {
        /// <summary>Points where the unbound carriers of two curves meet (lines and circles, coplanar or not).</summary>
        internal static IEnumerable<XYZ> CarrierIntersections(Curve a, Curve b)
        {
            if (a is Line la && b is Line lb) return LineLine(la.Base, la.Dir, lb.Base, lb.Dir);
            if (a is Line l1 && b is Arc c1) return LineCircle(l1.Base, l1.Dir, c1);
            if (a is Arc c2 && b is Line l2) return LineCircle(l2.Base, l2.Dir, c2);
            return CircleCircle((Arc)a, (Arc)b);
        }

        private static IEnumerable<XYZ> LineLine(XYZ p, XYZ u, XYZ q, XYZ v)
        {
            XYZ w = p.Subtract(q);
            double b = u.DotProduct(v), d = u.DotProduct(w), e = v.DotProduct(w), den = 1 - b * b;
            if (den < 1e-12) yield break;
            double s = (b * e - d) / den, t = (e - b * d) / den;
            XYZ pa = p.Add(u.Multiply(s)), pb = q.Add(v.Multiply(t));
            if (pa.DistanceTo(pb) < Curve.VertexTolerance) yield return pa;
        }

        private static IEnumerable<XYZ> LineCircle(XYZ p, XYZ u, Arc c)
        {
            XYZ n = c.Normal;
            double un = u.DotProduct(n), pn = p.Subtract(c.Center).DotProduct(n);
            if (Math.Abs(un) > 1e-12)
            {
                // The line crosses the circle's plane once.
                XYZ x = p.Add(u.Multiply(-pn / un));
                if (Math.Abs(x.DistanceTo(c.Center) - c.Radius) < Curve.VertexTolerance) yield return x;
                yield break;
            }
            if (Math.Abs(pn) > Curve.VertexTolerance) yield break;
            XYZ w = p.Subtract(c.Center);
            double b = u.DotProduct(w), cc = w.DotProduct(w) - c.Radius * c.Radius, disc = b * b - cc;
            if (disc < -Curve.VertexTolerance * c.Radius) yield break;
            double root = Math.Sqrt(Math.Max(0, disc));
            yield return p.Add(u.Multiply(-b - root));
            if (root > 1e-12) yield return p.Add(u.Multiply(-b + root));
        }

        private static IEnumerable<XYZ> CircleCircle(Arc a, Arc b)
        {
            XYZ n1 = a.Normal, n2 = b.Normal;
            XYZ dir = n1.CrossProduct(n2);
            if (dir.Length < 1e-12)
            {
                // Parallel planes: the circles meet only in a shared plane.
                if (Math.Abs(b.Center.Subtract(a.Center).DotProduct(n1)) > Curve.VertexTolerance) yield break;
                XYZ d = b.Center.Subtract(a.Center);
                double dist = d.Length;
                if (dist < 1e-12 || dist > a.Radius + b.Radius + Curve.VertexTolerance || dist < Math.Abs(a.Radius - b.Radius) - Curve.VertexTolerance) yield break;
                double x = (dist * dist + a.Radius * a.Radius - b.Radius * b.Radius) / (2 * dist);
                double h = Math.Sqrt(Math.Max(0, a.Radius * a.Radius - x * x));
                XYZ e = d.Multiply(1 / dist), f = n1.CrossProduct(e);
                XYZ m = a.Center.Add(e.Multiply(x));
                yield return m.Add(f.Multiply(h));
                if (h > 1e-12) yield return m.Subtract(f.Multiply(h));
                yield break;
            }
            // Crossing planes: the circles can meet only on the planes' common line.
            dir = dir.Normalize();
            double d1 = n1.DotProduct(a.Center), d2 = n2.DotProduct(b.Center), k = n1.DotProduct(n2), den = 1 - k * k;
            XYZ point = n1.Multiply((d1 - k * d2) / den).Add(n2.Multiply((d2 - k * d1) / den));
            foreach (XYZ x in LineCircle(point, dir, a))
                if (Math.Abs(x.DistanceTo(b.Center) - b.Radius) < Curve.VertexTolerance) yield return x;
        }
    }
}
