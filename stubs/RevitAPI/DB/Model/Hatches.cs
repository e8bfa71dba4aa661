// Stand-in for the Revit API, written for this project: the hatch lines of model patterns on faces. A face's pattern
// starts at the face's first corner, its first axis level (along X on flat faces); moving a reference plane aligned to
// one of its lines moves the whole pattern of that face.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Autodesk.Revit.DB
{
    internal static class Hatches
    {
        private static readonly ConditionalWeakTable<Element, Dictionary<int, XYZ>> shifts = new ConditionalWeakTable<Element, Dictionary<int, XYZ>>();

        /// <summary>Hatch line n of a face: grid (n - 1) mod 2G, its line (n - 1) div 2G counted from the face's first corner.</summary>
        internal static Reference LineReference(Element element, int faceIndex, int n)
        {
            var face = element.GetGeometryObjectFromReference(new Reference(element, faceIndex)) as PlanarFace;
            var material = element.Document.GetElement(face?.MaterialElementId ?? ElementId.InvalidElementId) as Material;
            FillPattern pattern = (element.Document.GetElement(material?.SurfaceForegroundPatternId ?? ElementId.InvalidElementId) as FillPatternElement)?.GetFillPattern();
            int g = pattern is null ? -1 : (n - 1) % (2 * pattern.GridCount), k = pattern is null ? 0 : (n - 1) / (2 * pattern.GridCount);
            if (n < 1 || pattern is null || pattern.IsSolidFill || pattern.Target != FillPatternTarget.Model || g >= pattern.Grids.Count)
                throw new ArgumentException("The face has no such hatch line.");
            FillGrid grid = pattern.Grids[g];
            XYZ normal = face.FaceNormal;
            XYZ u = Math.Abs(normal.Z) > 0.9 ? XYZ.BasisX : XYZ.BasisZ.CrossProduct(normal).Normalize(), v = normal.CrossProduct(u);
            XYZ direction = u.Multiply(Math.Cos(grid.Angle)).Add(v.Multiply(Math.Sin(grid.Angle))), across = normal.CrossProduct(direction);
            XYZ origin = face.Origin.Add(u.Multiply(grid.Origin.U)).Add(v.Multiply(grid.Origin.V)).Add(Shift(element, faceIndex));
            double at = face.Origin.Subtract(origin).DotProduct(across);
            double line = (Math.Floor(at / grid.Offset + 1e-9) + k) * grid.Offset;
            return new Reference(element.Document, element.Id, ElementId.InvalidElementId, faceIndex, face.Origin.Add(across.Multiply(line - at)))
            {
                HatchGrid = g,
                LineDirection = direction,
            };
        }

        internal static XYZ Shift(Element element, int faceIndex) =>
            shifts.TryGetValue(element, out var s) && s.TryGetValue(faceIndex, out XYZ v) ? v : XYZ.Zero;

        internal static void Shift(Element element, int faceIndex, XYZ by)
        {
            Dictionary<int, XYZ> s = shifts.GetOrCreateValue(element);
            XYZ old = Shift(element, faceIndex);
            element.Track(old, o => s[faceIndex] = o);
            s[faceIndex] = old.Add(by);
        }
    }
}
