/*
 * Records, for one curve of a list, its index, the curve, a distance to a reference point, and the
 * projected point with its parameter.
 */
using Autodesk.Revit.DB;

namespace MelriZa.Model.Data
{
    internal class CurveSplitData
    {
        internal int OriginalCurveIndex;
        internal Curve OriginalCurve;
        internal double DistanceFromWallCurve;
        internal XYZ SplitPoint;
        internal double SplitParameter;
        /// <summary>
        /// The constructor does not set ResultCurve, so it stays null until a caller assigns it.
        /// </summary>
        internal Curve ResultCurve;        

        internal CurveSplitData(int originalCurveIndex, Curve originalCurve, double totalDistanceFromWallCurve, XYZ initialSplitPoint, double initialSplitParameter)
        {
            OriginalCurveIndex = originalCurveIndex;
            OriginalCurve = originalCurve;
            DistanceFromWallCurve = totalDistanceFromWallCurve;
            SplitPoint = initialSplitPoint;
            SplitParameter = initialSplitParameter;
        }
    }
}
