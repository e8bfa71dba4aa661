/*
 * Wraps a curve with a width that defaults to zero and a fresh GUID string as Id. Two wrappers of
 * the same curve therefore get distinct ids.
 */
using Autodesk.Revit.DB;
using System;

namespace MelriZa.Model.Data
{
    public class CurveData
    {
        public string Id { get; set; }
        public Curve Curve { get; set; }
        public double Width { get; set; } = 0;

        public CurveData(Curve curve)
        {
            Id = Guid.NewGuid().ToString();
            Curve = curve;
        }
        public CurveData(Curve curve, double width)
        {
            Id = Guid.NewGuid().ToString();
            Curve = curve;
            Width = width;
        }
    }
}
