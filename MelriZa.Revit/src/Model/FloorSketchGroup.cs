/*
 * Turns a floor's list of curves and two reference points into a new chain of curves in NewCurves.
 * The chain runs in list order from one point to the other and leaves out the stretch between them
 * that an endpoint test selects. Each point is projected onto every curve, and the nearest curve
 * is cut at the projected point. The curves lying between the two cut curves fill the middle,
 * wrapping past the list end when needed. The constructor computes NewCurves once, so later edits
 * to OriginalCurves are not reflected, and ReverseCurves flips that chain end to end.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using MelriZa.Model.Data;

namespace MelriZa.Model
{
    internal class FloorSketchGroup
    {

        internal readonly Floor Floor;
        internal List<Curve> OriginalCurves { get; set; }
        internal List<Curve> NewCurves { get; set; }
        /// <summary>
        /// These two are stored as passed and play no part in building NewCurves.
        /// </summary>
        internal IEnumerable<EdgeArray> InternalEdgeArrays { get; set; }
        internal ICollection<ElementId> JoinedElements { get; set; }

        internal FloorSketchGroup(Floor floor, List<Curve> originalCurves, XYZ initialCurvePoint,
            XYZ finalCurvePoint, IEnumerable<EdgeArray> internalEdgeArrays, ICollection<ElementId> joinedElements)
        {
            Floor = floor;
            OriginalCurves = originalCurves;
            InternalEdgeArrays = internalEdgeArrays;
            JoinedElements = joinedElements;
            SetNewCurves(initialCurvePoint, finalCurvePoint);
        }

        /// <summary>
        /// Each curve is reversed and then the list order is flipped, so the pieces still meet end
        /// to start. A null or empty NewCurves becomes an empty list.
        /// </summary>
        public void ReverseCurves() { P_ReverseCurves(); }
        private void P_ReverseCurves()
        {
            List<Curve> reversedCurves = new List<Curve>();

            if (NewCurves?.Count > 0)
            {
                foreach (Curve curve in NewCurves)
                {
                    Curve reversedCurve = curve.CreateReversed();
                    reversedCurves.Add(reversedCurve);
                }

                reversedCurves.Reverse();
            }

            NewCurves = reversedCurves;
        }
        private void SetNewCurves(XYZ refPoint1, XYZ refPoint2)
        {
            NewCurves = new List<Curve>();

            List<CurveSplitData> curvesData1 = new List<CurveSplitData>();
            List<CurveSplitData> curvesData2 = new List<CurveSplitData>();

            // A curve whose projection returns null gets distance 10000000 and a null point, so it
            // ranks behind every curve with a real projection.
            for (int i = 0; i < OriginalCurves.Count; i++)
            {
                IntersectionResult result = OriginalCurves[i].Project(refPoint1);
                double totalDistance = result?.Distance ?? 10000000;
                XYZ curvePoint = result?.XYZPoint;
                double curveParameter = result?.Parameter ?? 0;

                curvesData1.Add(new CurveSplitData
                    (i, OriginalCurves[i], totalDistance, curvePoint, curveParameter));
            }

            for (int i = 0; i < OriginalCurves.Count; i++)
            {
                IntersectionResult result = OriginalCurves[i].Project(refPoint2);
                double totalDistance = result?.Distance ?? 10000000;
                XYZ curvePoint = result?.XYZPoint;
                double curveParameter = result?.Parameter ?? 1;

                curvesData2.Add(new CurveSplitData
                    (i, OriginalCurves[i], totalDistance, curvePoint, curveParameter));
            }

            // OrderBy is stable, so among equally near curves the lowest index wins. An empty
            // OriginalCurves makes both results null, and the method returns with NewCurves empty.
            CurveSplitData data1 = curvesData1.OrderBy(g => g.DistanceFromWallCurve)?.FirstOrDefault();
            CurveSplitData data2 = curvesData2.OrderBy(g => g.DistanceFromWallCurve)?.FirstOrDefault();

            if (data1?.OriginalCurve == null || data2?.OriginalCurve == null)
            {
                return;
            }

            bool haveSameCurves = data1.OriginalCurveIndex == data2.OriginalCurveIndex;

            XYZ originalCurve1Point0 = data1.OriginalCurve.GetEndPoint(0);
            XYZ originalCurve1Point1 = data1.OriginalCurve.GetEndPoint(1);
            XYZ originalCurve2Point0 = data2.OriginalCurve.GetEndPoint(0);
            XYZ originalCurve2Point1 = data2.OriginalCurve.GetEndPoint(1);

            // On a single curve this is true when the curve's start is no farther from split point
            // 1 than from split point 2. On two curves it is true when curve 1's end 1 is no
            // farther from split point 2 than its end 0 is.
            bool closestToTheTargetIsData1;

            if ((haveSameCurves && originalCurve1Point0.DistanceTo(data1.SplitPoint) <=
                originalCurve1Point0.DistanceTo(data2.SplitPoint)) ||
                (!haveSameCurves && originalCurve1Point1.DistanceTo(data2.SplitPoint) <=
                originalCurve1Point0.DistanceTo(data2.SplitPoint)))
            {
                closestToTheTargetIsData1 = true;
            }
            else
            {
                closestToTheTargetIsData1 = false;
            }

            int greaterIndex;
            int lesserIndex;
            double curve1StartParameter;
            XYZ curve1StartPoint;
            double curve2EndParameter;
            XYZ curve2EndPoint;

            // When true, the chain runs from split point 2 to split point 1, keeping curve 2 from
            // its split to its end and curve 1 from its start to its split. When false, the roles
            // swap and the chain runs from split point 1 to split point 2.
            if (closestToTheTargetIsData1)
            {
                greaterIndex = data2.OriginalCurveIndex;
                lesserIndex = data1.OriginalCurveIndex;
                curve1StartParameter = data1.OriginalCurve.GetEndParameter(0);
                curve1StartPoint = originalCurve1Point0;
                curve2EndParameter = data2.OriginalCurve.GetEndParameter(1);
                curve2EndPoint = originalCurve2Point1;
            }
            else
            {
                greaterIndex = data1.OriginalCurveIndex;
                lesserIndex = data2.OriginalCurveIndex;
                curve1StartParameter = data1.OriginalCurve.GetEndParameter(1);
                curve1StartPoint = originalCurve1Point1;
                curve2EndParameter = data2.OriginalCurve.GetEndParameter(0);
                curve2EndPoint = originalCurve2Point0;
            }

            // A kept piece whose end already coincides with the split point would have no length,
            // so it is not bounded and is left out of the chain.
            bool shouldSplitCurve1 = !curve1StartPoint.IsAlmostEqualTo(data1.SplitPoint);
            bool shouldSplitCurve2 = !curve2EndPoint.IsAlmostEqualTo(data2.SplitPoint);
            Curve lastCurve;
            Curve firstCurve;

            if (closestToTheTargetIsData1)
            {
                // Cloning leaves OriginalCurves intact; MakeBound trims only the copy.
                data1.ResultCurve = data1.OriginalCurve.Clone();
                if (shouldSplitCurve1)
                {
                    data1.ResultCurve.MakeBound(curve1StartParameter, data1.SplitParameter);
                }
                data2.ResultCurve = data2.OriginalCurve.Clone();
                if (shouldSplitCurve2)
                {
                    data2.ResultCurve.MakeBound(data2.SplitParameter, curve2EndParameter);
                }
                lastCurve = shouldSplitCurve2 ? data2.ResultCurve : null;
                firstCurve = shouldSplitCurve1 ? data1.ResultCurve : null;
            }
            else
            {
                data2.ResultCurve = data2.OriginalCurve.Clone();
                if (shouldSplitCurve2)
                {
                    data2.ResultCurve.MakeBound(curve2EndParameter, data2.SplitParameter);
                }
                data1.ResultCurve = data1.OriginalCurve.Clone();
                if (shouldSplitCurve1)
                {
                    data1.ResultCurve.MakeBound(data1.SplitParameter, curve1StartParameter);
                }
                lastCurve = shouldSplitCurve1 ? data1.ResultCurve : null;
                firstCurve = shouldSplitCurve2 ? data2.ResultCurve : null;
            }

            // Curves after greaterIndex are added before curves before lesserIndex, so the chain
            // wraps past the list end unless lesserIndex exceeds greaterIndex. For 6 curves with
            // lesserIndex 1 and greaterIndex 3 the order is split piece, 4, 5, 0, split piece.
            List<Curve> middleCurves = lesserIndex > greaterIndex
                ? OriginalCurves.GetRange(greaterIndex + 1, lesserIndex - (greaterIndex + 1))
                : OriginalCurves.GetRange(greaterIndex + 1, OriginalCurves.Count - (greaterIndex + 1));
            // When lesserIndex exceeds greaterIndex no wrap is needed and startCurves is empty. In
            // a false-branch example, data1 on curve 1 and data2 on curve 3 give greaterIndex 1
            // and lesserIndex 3. Then middleCurves is curve 2 alone, and the chain is curve 1 from
            // split to end, curve 2, then curve 3 from start to split.
            List<Curve> startCurves = OriginalCurves.GetRange(0, lesserIndex > greaterIndex ? 0 : lesserIndex);

            // The two cut curves fall outside both ranges, so they appear only as their trimmed
            // pieces.
            if (lastCurve != null)
            {
                NewCurves.Add(lastCurve);
            }
            if (middleCurves?.Count > 0)
            {
                NewCurves.AddRange(middleCurves);
            }
            if (startCurves?.Count > 0)
            {
                NewCurves.AddRange(startCurves);
            }
            if (firstCurve != null)
            {
                NewCurves.Add(firstCurve);
            }
        }
    }
}
