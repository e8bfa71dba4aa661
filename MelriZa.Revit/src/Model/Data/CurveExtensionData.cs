/*
 * Bundles a reference CurveData, a point, a CurveData named as the one to extend, and an end
 * index. ProjectedPoint and EndToExtend are fixed at construction, while the other properties stay
 * settable.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace MelriZa.Model.Data
{
    public class CurveExtensionData
    {
        public CurveData ReferenceCurveData { get; set; }
        public List<CurveData> ComposingReferenceCurvesData { get; set; }
        public XYZ ProjectedPoint { get; private set; }
        public CurveData CurveDataToExtend { get; set; }
        public int EndToExtend { get; private set; }

        public CurveExtensionData(CurveData referenceCurveData, XYZ projectedPoint,
            CurveData curveDataToExtend, int endToExtend)
        {
            ReferenceCurveData = referenceCurveData;
            ProjectedPoint = projectedPoint;
            CurveDataToExtend = curveDataToExtend;
            EndToExtend = endToExtend;

            // The composing list starts with the reference itself, so it holds one item until a
            // caller changes it.
            ComposingReferenceCurvesData = [ReferenceCurveData];
        }
    }
}
