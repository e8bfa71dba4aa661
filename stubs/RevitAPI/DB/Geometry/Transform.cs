// Stand-in for the Revit API, written for this project: transforms, planes, boxes and outlines.
using System;

namespace Autodesk.Revit.DB
{
    /// <summary>A point is mapped as Origin + x·BasisX + y·BasisY + z·BasisZ.</summary>
    public class Transform
    {
        /// <summary>
        /// Revit's Transform offers a public copy constructor; this stub has only this internal
        /// one, which takes the origin and the three bases.
        /// </summary>
        internal Transform(XYZ origin, XYZ basisX, XYZ basisY, XYZ basisZ)
        {
            Origin = origin; BasisX = basisX; BasisY = basisY; BasisZ = basisZ;
        }

        public XYZ Origin { get; set; }
        public XYZ BasisX { get; set; }
        public XYZ BasisY { get; set; }
        public XYZ BasisZ { get; set; }

        public static Transform Identity => new Transform(XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);
        public static Transform CreateTranslation(XYZ vector) => new Transform(vector, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ);

        public bool IsIdentity =>
            Origin.IsAlmostEqualTo(XYZ.Zero) && BasisX.IsAlmostEqualTo(XYZ.BasisX) && BasisY.IsAlmostEqualTo(XYZ.BasisY) && BasisZ.IsAlmostEqualTo(XYZ.BasisZ);

        public XYZ OfPoint(XYZ p) => Origin.Add(OfVector(p));
        /// <summary>
        /// OfVector here, like HasReflection and Multiply below, is internal, while Revit's
        /// Transform makes all three public.
        /// </summary>
        internal XYZ OfVector(XYZ v) => BasisX.Multiply(v.X).Add(BasisY.Multiply(v.Y)).Add(BasisZ.Multiply(v.Z));
        internal bool HasReflection => BasisX.CrossProduct(BasisY).DotProduct(BasisZ) < 0;

        /// <summary>Composition: the result maps p to this.OfPoint(right.OfPoint(p)).</summary>
        internal Transform Multiply(Transform right) =>
            new Transform(OfPoint(right.Origin), OfVector(right.BasisX), OfVector(right.BasisY), OfVector(right.BasisZ));

        public Transform Inverse
        {
            get
            {
                // Inverse of the 3x3 matrix with the bases as columns, by cofactors.
                XYZ a = BasisX, b = BasisY, c = BasisZ;
                double det = a.DotProduct(b.CrossProduct(c));
                XYZ r0 = b.CrossProduct(c).Multiply(1 / det), r1 = c.CrossProduct(a).Multiply(1 / det), r2 = a.CrossProduct(b).Multiply(1 / det);
                // r0, r1, r2 are the rows of the inverse; its columns are the new bases.
                var inv = new Transform(XYZ.Zero, new XYZ(r0.X, r1.X, r2.X), new XYZ(r0.Y, r1.Y, r2.Y), new XYZ(r0.Z, r1.Z, r2.Z));
                inv.Origin = inv.OfVector(Origin).Negate();
                return inv;
            }
        }
    }

    public class Plane
    {
        private Plane(XYZ normal, XYZ origin)
        {
            Normal = normal.Normalize();
            Origin = origin;
            // Any right-handed frame will do; a horizontal plane gets the world X and Y.
            XYZ seed = Math.Abs(Normal.Z) > 0.9999999 ? XYZ.BasisX : XYZ.BasisZ.CrossProduct(Normal);
            XVec = seed.Subtract(Normal.Multiply(seed.DotProduct(Normal))).Normalize();
            YVec = Normal.CrossProduct(XVec).Normalize();
        }

        public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin) => new Plane(normal, origin);

        public XYZ Normal { get; }
        public XYZ Origin { get; }
        public XYZ XVec { get; }
        public XYZ YVec { get; }

        internal double SignedDistanceTo(XYZ p) => p.Subtract(Origin).DotProduct(Normal);
    }

    public class BoundingBoxXYZ
    {
        public BoundingBoxXYZ() { }
        internal BoundingBoxXYZ(XYZ min, XYZ max) { Min = min; Max = max; }

        public XYZ Min { get; set; }
        public XYZ Max { get; set; }
        public Transform Transform { get; set; } = Transform.Identity;
        public bool Enabled { get; set; } = true;

        /// <summary>The box spanned by points (none: null).</summary>
        internal static BoundingBoxXYZ Of(System.Collections.Generic.IEnumerable<XYZ> points)
        {
            double[] lo = { double.MaxValue, double.MaxValue, double.MaxValue }, hi = { double.MinValue, double.MinValue, double.MinValue };
            bool any = false;
            foreach (XYZ p in points)
            {
                any = true;
                lo[0] = Math.Min(lo[0], p.X); lo[1] = Math.Min(lo[1], p.Y); lo[2] = Math.Min(lo[2], p.Z);
                hi[0] = Math.Max(hi[0], p.X); hi[1] = Math.Max(hi[1], p.Y); hi[2] = Math.Max(hi[2], p.Z);
            }
            return any ? new BoundingBoxXYZ(new XYZ(lo[0], lo[1], lo[2]), new XYZ(hi[0], hi[1], hi[2])) : null;
        }
    }

    public class Outline
    {
        public Outline(XYZ minimumPoint, XYZ maximumPoint)
        {
            Min = new XYZ(Math.Min(minimumPoint.X, maximumPoint.X), Math.Min(minimumPoint.Y, maximumPoint.Y), Math.Min(minimumPoint.Z, maximumPoint.Z));
            Max = new XYZ(Math.Max(minimumPoint.X, maximumPoint.X), Math.Max(minimumPoint.Y, maximumPoint.Y), Math.Max(minimumPoint.Z, maximumPoint.Z));
        }

        /// <summary>
        /// The corners are internal here as Min and Max, while Revit's Outline exposes them
        /// publicly as MinimumPoint and MaximumPoint.
        /// </summary>
        internal XYZ Min { get; }
        internal XYZ Max { get; }

        internal bool Intersects(BoundingBoxXYZ box, double tolerance) =>
            box is not null &&
            box.Min.X <= Max.X + tolerance && box.Max.X >= Min.X - tolerance &&
            box.Min.Y <= Max.Y + tolerance && box.Max.Y >= Min.Y - tolerance &&
            box.Min.Z <= Max.Z + tolerance && box.Max.Z >= Min.Z - tolerance;
    }
}
