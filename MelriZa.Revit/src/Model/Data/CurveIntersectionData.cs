/*
 * Extends CurveData with a list of associated model curves, an optional distance, two points, a
 * flag and a link to another instance named Parallel. Through that link, instances can refer to
 * each other.
 */
using Autodesk.Revit.DB;

namespace MelriZa.Model.Data
{
    public class CurveIntersectionData : CurveData
    {
        public List<ModelCurve> AssociatedModelCurves { get; set; }
        public double? DistanceToParallel { get; set; }
        public XYZ IntersectedPoint { get; set; }
        public CurveIntersectionData Parallel { get; set; }
        public XYZ ParallelPoint { get; set; }
        public bool IsShortestAlone { get; set; }

        public CurveIntersectionData(Curve curve) : base(curve) 
        { 
            Id = Guid.NewGuid().ToString();
            Curve = curve;
            AssociatedModelCurves = [];
        }
        /// <summary>
        /// The passed list is stored as is, so caller and instance share one list. The other
        /// constructor starts with its own empty list.
        /// </summary>
        public CurveIntersectionData(Curve curve, List<ModelCurve> associatedModelCurves) : base(curve)
        {
            Id = Guid.NewGuid().ToString();
            Curve = curve;
            AssociatedModelCurves = associatedModelCurves;
        }
    }
}
