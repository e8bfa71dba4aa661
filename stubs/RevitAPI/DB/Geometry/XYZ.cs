// Stand-in for the Revit API, written for this project: points and vectors in feet (Revit's internal unit).
using System;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        /// <summary>Tolerance of IsAlmostEqualTo when none is given.</summary>
        internal const double Tolerance = 1e-9;

        public XYZ() { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public static XYZ Zero => new XYZ(0, 0, 0);
        public static XYZ BasisX => new XYZ(1, 0, 0);
        public static XYZ BasisY => new XYZ(0, 1, 0);
        public static XYZ BasisZ => new XYZ(0, 0, 1);

        public XYZ Add(XYZ p) => new XYZ(X + p.X, Y + p.Y, Z + p.Z);
        public XYZ Subtract(XYZ p) => new XYZ(X - p.X, Y - p.Y, Z - p.Z);
        public XYZ Multiply(double f) => new XYZ(X * f, Y * f, Z * f);
        public XYZ Negate() => new XYZ(-X, -Y, -Z);
        public double DotProduct(XYZ p) => X * p.X + Y * p.Y + Z * p.Z;
        public XYZ CrossProduct(XYZ p) => new XYZ(Y * p.Z - Z * p.Y, Z * p.X - X * p.Z, X * p.Y - Y * p.X);
        public double DistanceTo(XYZ p) => Subtract(p).Length;
        /// <summary>
        /// Length is internal here, while Revit's XYZ gives the length through the public method
        /// GetLength, which this stub does not have.
        /// </summary>
        internal double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        /// <summary>The unit vector; a zero vector stays zero.</summary>
        public XYZ Normalize()
        {
            double l = Length;
            return l < 1e-300 ? new XYZ(0, 0, 0) : new XYZ(X / l, Y / l, Z / l);
        }

        public bool IsAlmostEqualTo(XYZ p) => IsAlmostEqualTo(p, Tolerance);
        public bool IsAlmostEqualTo(XYZ p, double tolerance) =>
            p is not null && Math.Abs(X - p.X) <= tolerance && Math.Abs(Y - p.Y) <= tolerance && Math.Abs(Z - p.Z) <= tolerance;

        /// <summary>Angle (0..2π) from this vector to <paramref name="right"/>, both projected on the plane of
        /// <paramref name="normal"/>, counter-clockwise about the normal.</summary>
        public double AngleOnPlaneTo(XYZ right, XYZ normal)
        {
            XYZ n = normal.Normalize();
            XYZ a = Subtract(n.Multiply(DotProduct(n))), b = right.Subtract(n.Multiply(right.DotProduct(n)));
            double angle = Math.Atan2(n.DotProduct(a.CrossProduct(b)), a.DotProduct(b));
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }

        public static XYZ operator +(XYZ a, XYZ b) => a.Add(b);
        public static XYZ operator -(XYZ a, XYZ b) => a.Subtract(b);
        public static XYZ operator -(XYZ a) => a.Negate();
        public static XYZ operator *(double f, XYZ a) => a.Multiply(f);
        public static XYZ operator *(XYZ a, double f) => a.Multiply(f);
        public static XYZ operator /(XYZ a, double f) => a.Multiply(1 / f);

        public override string ToString() => FormattableString.Invariant($"({X:0.000000000}, {Y:0.000000000}, {Z:0.000000000})");
    }

    public class UV
    {
        public UV() { }
        public UV(double u, double v) { U = u; V = v; }

        public double U { get; }
        public double V { get; }

        public override string ToString() => FormattableString.Invariant($"({U:0.000000000}, {V:0.000000000})");
    }
}
