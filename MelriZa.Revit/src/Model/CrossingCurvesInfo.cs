/*
 * Pairs curves whose endpoints lie close together and trims or extends each pair so they meet at
 * their common intersection. Each instance wraps one CurveData. SetMinorDistances is called
 * against candidate partners and records, per end, the nearest partner that passes the distance
 * and direction tests. JoinCrossingCurves then rewrites both curves of each recorded pair, so it
 * must run after the matching pass, which also supplies shortCurveTolerance. After a join,
 * SetReduction recomputes the trim length on both curves because their lengths have changed.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using MelriZa.Model.Data;

namespace MelriZa.Model;

/// <summary>
/// Partner links are kept separately for each end, so one curve can be joined to a different
/// partner at end 0 and at end 1.
/// </summary>
public class CrossingCurvesInfo
{
    /// <summary>
    /// Endpoints are captured once in the constructor and are not refreshed when JoinCrossingCurves
    /// replaces the curve.
    /// </summary>
    public readonly XYZ EndPoint0;
    public readonly XYZ EndPoint1;
    /// <summary>
    /// Points inset from each end by Reduction along the curve, also fixed at construction.
    /// </summary>
    public readonly XYZ ReferencePoint0;
    public readonly XYZ ReferencePoint1;
    /// <summary>
    /// Length that is trimmed from the joining end before the intersection is searched; always at
    /// most 49% of the curve length.
    /// </summary>
    public double Reduction;
    /// <summary>
    /// Distance to the closest accepted partner endpoint at this end; null means no partner has
    /// been accepted yet.
    /// </summary>
    public double? SmallerDistanceAt0;
    public double? SmallerDistanceAt1;
    /// <summary>
    /// Which end (0 or 1) of the partner at end 0 meets this curve; it picks the end of the partner
    /// to trim and the side of the intersection to keep.
    /// </summary>
    private int? crossingCurveEndAt0;
    private int? crossingCurveEndAt1;
    /// <summary>
    /// Curve length cached by SetReduction and used to normalise Reduction into a curve parameter.
    /// </summary>
    private double wallLength;
    /// <summary>
    /// Largest endpoint gap allowed for the first match at an end; later matches only need to beat
    /// the stored distance.
    /// </summary>
    private readonly double tolerance;
    /// <summary>
    /// Holds 0 until SetMinorDistances stores a value; the join methods read it to decide whether a
    /// trim would leave too short a curve.
    /// </summary>
    private double shortCurveTolerance;

    /// <summary>
    /// SetReduction must run before the reference points are evaluated, because they divide
    /// Reduction by wallLength. For a curve 10 long, Reduction 0.656 gives normalised parameters
    /// 0.0656 and 0.9344.
    /// </summary>
    public CrossingCurvesInfo(CurveData curveData, double tolerance = 1.1482939632545932)
    {
        this.tolerance = tolerance;
        this.CurveData = curveData;
        SetReduction();
        EndPoint0 = this.CurveData.Curve.GetEndPoint(0);
        EndPoint1 = this.CurveData.Curve.GetEndPoint(1);
        ReferencePoint0 = this.CurveData.Curve.Evaluate(Reduction / wallLength, normalized: true);
        ReferencePoint1 = this.CurveData.Curve.Evaluate(1 - Reduction / wallLength, normalized: true);
    }

    public CurveData CurveData { get; private set; }
    public CrossingCurvesInfo CrossingCurveAt0 { get; private set; }
    public CrossingCurvesInfo CrossingCurveAt1 { get; private set; }

    /// <summary>
    /// Compares this curve's ends with one candidate; call it once per candidate, because each call
    /// can only improve the stored match.
    /// </summary>
    public void SetMinorDistances(CrossingCurvesInfo crossInfo, double shortCurveTolerance)
    {
        P_SetMinorDistances(crossInfo, shortCurveTolerance);
    }

    /// <summary>
    /// Joins at end 0 first and then at end 1; the second join works on the curve already changed
    /// by the first.
    /// </summary>
    public void JoinCrossingCurves(out bool success)
    {
        P_JoinCrossingCurves(out success);
    }

    public void SetReduction()
    {
        P_SetReduction();
    }

    #region METHODS

    /// <summary>
    /// At most one end is updated per call: the end with the strictly smaller accepted distance.
    /// When both ends have equal distances, nothing is recorded.
    /// </summary>
    private void P_SetMinorDistances(CrossingCurvesInfo crossInfo, double shortCurveTolerance)
    {
        this.shortCurveTolerance = shortCurveTolerance;

        if (EndPoint0 is null || EndPoint1 is null) return;
        // Skips a candidate that already links back to this curve at either end, so a pair is
        // never recorded from both sides.
        if (CurveData.Id == crossInfo.CrossingCurveAt0?.CurveData.Id ||
            CurveData.Id == crossInfo.CrossingCurveAt1?.CurveData.Id) return;

        double? auxSmallerDistanceAt0 = null;
        double? auxSmallerDistanceAt1 = null;
        var dist0_0 = EndPoint0.DistanceTo(crossInfo.EndPoint0);
        var dist0_1 = EndPoint0.DistanceTo(crossInfo.EndPoint1);
        // Only the nearer end of the candidate counts. For example, gaps of 0.3 and 5 give dist_0
        // = 0.3.
        var dist_0 = Math.Min(dist0_0, dist0_1);

        // An end is first accepted only below tolerance; after that, only a strictly smaller
        // distance replaces it.
        if ((SmallerDistanceAt0 == null && dist_0 < tolerance) || dist_0 < SmallerDistanceAt0)
        {
            var move0 = false;

            // The match is rejected when the candidate lies at least shortCurveTolerance beyond
            // end 0, measured opposite to this line's direction.
            if (CurveData?.Curve is Line lAx)
            {
                var point0 = crossInfo.CurveData?.Curve?.Project(EndPoint0)?.XYZPoint;

                if (EndPoint0.DistanceTo(point0) >= shortCurveTolerance &&
                    Line.CreateBound(EndPoint0, point0).Direction.Normalize()
                        .IsAlmostEqualTo(lAx.Direction.Normalize().Negate()))
                {
                    move0 = true;
                }
            }

            // The same test runs from the candidate's side, using whichever of its ends is nearer.
            // Beyond end 0 the gap direction is compared with the reversed line direction, and
            // beyond end 1 with the line direction itself.
            if (crossInfo.CurveData?.Curve is Line crossX && !move0)
            {
                if (dist_0 == dist0_0)
                {
                    var point0 = CurveData?.Curve?.Project(crossInfo.EndPoint0)?.XYZPoint;

                    if (crossInfo.EndPoint0?.DistanceTo(point0) >= shortCurveTolerance &&
                        Line.CreateBound(crossInfo.EndPoint0, point0).Direction.Normalize()
                            .IsAlmostEqualTo(crossX.Direction.Normalize().Negate()))
                    {
                        move0 = true;
                    }
                }
                else
                {
                    var point1 = CurveData?.Curve?.Project(crossInfo.EndPoint1)?.XYZPoint;

                    if (crossInfo.EndPoint1?.DistanceTo(point1) >= shortCurveTolerance &&
                        Line.CreateBound(crossInfo.EndPoint1, point1).Direction.Normalize()
                            .IsAlmostEqualTo(crossX.Direction.Normalize()))
                    {
                        move0 = true;
                    }
                }
            }

            // A rejected end leaves its aux value null, so it cannot win the comparison below.
            if (!move0) auxSmallerDistanceAt0 = dist_0;
        }

        var dist1_0 = EndPoint1.DistanceTo(crossInfo.EndPoint0);
        var dist1_1 = EndPoint1.DistanceTo(crossInfo.EndPoint1);
        var dist_1 = Math.Min(dist1_0, dist1_1);

        // Mirrors the end 0 test, except that the outward direction at end 1 is the line's own
        // direction.
        if ((SmallerDistanceAt1 == null && dist_1 < tolerance) || dist_1 < SmallerDistanceAt1)
        {
            var move1 = false;

            if (CurveData?.Curve is Line lAx)
            {
                var point1 = crossInfo.CurveData?.Curve?.Project(EndPoint1)?.XYZPoint;

                if (EndPoint1.DistanceTo(point1) >= shortCurveTolerance &&
                    Line.CreateBound(EndPoint1, point1).Direction.Normalize()
                        .IsAlmostEqualTo(lAx.Direction.Normalize()))
                {
                    move1 = true;
                }
            }

            if (crossInfo.CurveData?.Curve is Line crossX && !move1)
            {
                if (dist_1 == dist1_0)
                {
                    var point0 = CurveData?.Curve?.Project(crossInfo.EndPoint0)?.XYZPoint;

                    if (crossInfo.EndPoint0?.DistanceTo(point0) >= shortCurveTolerance &&
                        Line.CreateBound(crossInfo.EndPoint0, point0).Direction.Normalize()
                            .IsAlmostEqualTo(crossX.Direction.Normalize().Negate()))
                    {
                        move1 = true;
                    }
                }
                else
                {
                    var point1 = CurveData?.Curve?.Project(crossInfo.EndPoint1)?.XYZPoint;

                    if (crossInfo.EndPoint1?.DistanceTo(point1) >= shortCurveTolerance &&
                        Line.CreateBound(crossInfo.EndPoint1, point1).Direction.Normalize()
                            .IsAlmostEqualTo(crossX.Direction.Normalize()))
                    {
                        move1 = true;
                    }
                }
            }

            if (!move1) auxSmallerDistanceAt1 = dist_1;
        }

        // For example, aux0 = 0.3 and aux1 = null selects end 0. The candidate end is 0 when 0.3
        // equals dist0_0, and otherwise 1.
        if ((auxSmallerDistanceAt0 != null && auxSmallerDistanceAt1 == null) ||
            (auxSmallerDistanceAt0 != null && auxSmallerDistanceAt1 != null &&
             auxSmallerDistanceAt0 < auxSmallerDistanceAt1))
        {
            var end0 = auxSmallerDistanceAt0 == dist0_0 ? 0 : 1;
            var crossDistance0 = end0 == 0 ? crossInfo.SmallerDistanceAt0 : crossInfo.SmallerDistanceAt1;

            // The link is stored only if the candidate has no closer match recorded at that same
            // end, which keeps one nearer pairing from being displaced by a worse one.
            if (crossDistance0 == null || crossDistance0 > auxSmallerDistanceAt0)
            {
                SmallerDistanceAt0 = auxSmallerDistanceAt0;
                CrossingCurveAt0 = crossInfo;
                crossingCurveEndAt0 = end0;
            }
        }
        else if ((auxSmallerDistanceAt1 != null && auxSmallerDistanceAt0 == null) ||
                 (auxSmallerDistanceAt1 != null && auxSmallerDistanceAt0 != null &&
                  auxSmallerDistanceAt1 < auxSmallerDistanceAt0))
        {
            // Same choice as for end 0, except that the stored data goes into the end 1 fields.
            var end1 = auxSmallerDistanceAt1 == dist1_0 ? 0 : 1;
            var crossDistance1 = end1 == 0 ? crossInfo.SmallerDistanceAt0 : crossInfo.SmallerDistanceAt1;

            if (crossDistance1 == null || crossDistance1 > auxSmallerDistanceAt1)
            {
                SmallerDistanceAt1 = auxSmallerDistanceAt1;
                CrossingCurveAt1 = crossInfo;
                crossingCurveEndAt1 = end1;
            }
        }
    }

    /// <summary>
    /// The flag stays false when no partner is recorded or when no intersection is found.
    /// </summary>
    private void P_JoinCrossingCurves(out bool success)
    {
        success = false;

        if (CrossingCurveAt0 != null)
        {
            success = AdjustCurvesAt0(success);

            // The curves were replaced with new ones, so the trim lengths are recomputed from the
            // new lengths on both sides.
            SetReduction();
            CrossingCurveAt0.SetReduction();
        }

        if (CrossingCurveAt1 != null)
        {
            // The flag from end 0 is passed in and returned unchanged unless this join succeeds,
            // but the null guard in AdjustCurvessAt1 returns false regardless.
            success = AdjustCurvessAt1(success);

            SetReduction();
            CrossingCurveAt1.SetReduction();
        }
    }

    /// <summary>
    /// For a curve 1 long, the cap is 0.49, so 0.656 becomes 0.49. For a curve 10 long, the cap is
    /// 4.9, so the constant stays. A missing curve gives length 0 and Reduction 0.
    /// </summary>
    private void P_SetReduction()
    {
        Reduction = 0.6561679790026247;

        wallLength = CurveData?.Curve?.Length ?? 0;

        if (this.Reduction > this.wallLength * 0.49)
            this.Reduction = this.wallLength * 0.49;
    }

    /// <summary>
    /// Trims the joining ends of both curves, intersects the extended curves and rebuilds both so
    /// they end at the intersection. Any exception restores the clones taken at entry.
    /// </summary>
    private bool AdjustCurvesAt0(bool success)
    {
        if (CurveData?.Curve == null || CrossingCurveAt0?.CurveData?.Curve == null) return false;

        // Clones taken before any change, so both curves can be put back on failure or when no
        // intersection exists.
        var cu = CurveData.Curve.Clone();
        var crossCu = CrossingCurveAt0.CurveData.Curve.Clone();


        var adjCurve = CurveData.Curve.Clone();
        var startP = CurveData.Curve.GetEndParameter(0);
        var endP = CurveData.Curve.GetEndParameter(1);
        // Length is turned into a parameter by linear scaling. With parameters 0 to 10, length 10
        // and Reduction 0.656, the curve is bounded to 0.656..10. The trim is skipped if it would
        // leave less than shortCurveTolerance.
        if (Reduction < CurveData.Curve.Length && CurveData.Curve.Length - Reduction >= shortCurveTolerance)
            adjCurve.MakeBound(startP + Reduction * (endP - startP) / CurveData.Curve.Length, endP);

        var crossAdjCurve = CrossingCurveAt0.CurveData.Curve.Clone();
        var crossStartP = CrossingCurveAt0.CurveData.Curve.GetEndParameter(0);
        var crossEndP = CrossingCurveAt0.CurveData.Curve.GetEndParameter(1);

        var crossLength = CrossingCurveAt0.CurveData.Curve.Length;
        var crossReductionP = CrossingCurveAt0.Reduction * (crossEndP - crossStartP) / crossLength;
        // The partner is trimmed at whichever end meets this curve: at its start when
        // crossingCurveEndAt0 is 0, and at its end otherwise.
        if (crossingCurveEndAt0 == 0 &&
            CrossingCurveAt0.Reduction < crossLength &&
            crossLength - CrossingCurveAt0.Reduction >= shortCurveTolerance)
        {
            crossAdjCurve.MakeBound(crossStartP + crossReductionP, crossEndP);
        }
        else if (CrossingCurveAt0.Reduction < crossLength &&
                 crossLength - CrossingCurveAt0.Reduction >= shortCurveTolerance)
        {
            crossAdjCurve.MakeBound(crossStartP, crossEndP - crossReductionP);
        }

        var c = adjCurve;
        var cc = crossAdjCurve;

        // Non-arc curves are made unbound so the intersection can be found on their extensions.
        // Arcs stay bound, so for them only the trimmed arc is searched.
        var cAux = c.Clone();
        if (cAux is not Arc) cAux.MakeUnbound();

        var ccAux = cc.Clone();
        if (ccAux is not Arc) ccAux.MakeUnbound();

        // Overlap is the result that reports at least one intersection point.
        if (cAux.Intersect(ccAux, out IntersectionResultArray intersectionResults) == SetComparisonResult.Overlap)
        {
            IntersectionResult ir = null;

            // With several hits, the one closest to the original end 0 is used.
            if (intersectionResults != null && intersectionResults.Size > 1) ir = intersectionResults?.OfType<IntersectionResult>()
                .OrderBy(r => r.XYZPoint.DistanceTo(EndPoint0))?.FirstOrDefault();
            else if (intersectionResults != null && intersectionResults.Size == 1) ir = intersectionResults?.OfType<IntersectionResult>()?.FirstOrDefault();

            if (ir != null)
                try
                {
                    // The point is projected back onto each unbounded curve to get its parameter
                    // on that curve.
                    var intPt = ir.XYZPoint;
                    ir = cAux.Project(intPt);
                    var auxCurveB = cAux.Clone();
                    // This curve keeps its far end and gets a new start at the intersection.
                    auxCurveB.MakeBound(ir.Parameter, c.GetEndParameter(1));
                    ir = ccAux.Project(intPt);

                    // The partner keeps the side away from its joining end. The parameter check
                    // makes sure the new bounds are in order before either curve is replaced.
                    if (crossingCurveEndAt0 == 0)
                    {
                        var auxCurveA = ccAux.Clone();
                        if (ir.Parameter < cc.GetEndParameter(1))
                        {
                            auxCurveA.MakeBound(ir.Parameter, cc.GetEndParameter(1));
                            CurveData.Curve = auxCurveB;
                            CrossingCurveAt0.CurveData.Curve = auxCurveA;
                            cc = CrossingCurveAt0.CurveData.Curve;
                            success = true;
                        }
                    }
                    else
                    {
                        var auxCurveA = ccAux.Clone();

                        if (ir.Parameter > cc.GetEndParameter(0))
                        {
                            auxCurveA.MakeBound(cc.GetEndParameter(0), ir.Parameter);
                            CurveData.Curve = auxCurveB;
                            CrossingCurveAt0.CurveData.Curve = auxCurveA;
                            cc = CrossingCurveAt0.CurveData.Curve;
                            success = true;
                        }
                    }
                }
                catch
                {
                    // MakeBound can throw on invalid parameters; both curves are then set back to
                    // their entry clones.
                    CurveData.Curve = cu;
                    CrossingCurveAt0.CurveData.Curve = crossCu;
                }
        }
        else
        {
            // No intersection was found, so both curves are reset to their entry clones.
            CurveData.Curve = cu;
            CrossingCurveAt0.CurveData.Curve = crossCu;
        }

        return success;
    }

    /// <summary>
    /// Mirror of AdjustCurvesAt0 for end 1: the trim comes off the end of this curve, the closest
    /// hit is measured from EndPoint1, and the curve keeps its start.
    /// </summary>
    private bool AdjustCurvessAt1(bool success)
    {
        if (CurveData?.Curve == null || CrossingCurveAt1?.CurveData?.Curve == null) return false;

        var cu = CurveData.Curve.Clone();
        var crossCu = CrossingCurveAt1.CurveData.Curve.Clone();


        var adjCurve = CurveData.Curve.Clone();
        var startP = CurveData.Curve.GetEndParameter(0);
        var endP = CurveData.Curve.GetEndParameter(1);
        // For example, with parameters 0 to 10 and Reduction 0.656, the curve is bounded to
        // 0..9.344.
        if (Reduction < CurveData.Curve.Length && CurveData.Curve.Length - Reduction >= shortCurveTolerance)
            adjCurve.MakeBound(startP, endP - Reduction * (endP - startP) / CurveData.Curve.Length);

        var crossAdjCurve = CrossingCurveAt1.CurveData.Curve.Clone();
        var crossStartP = CrossingCurveAt1.CurveData.Curve.GetEndParameter(0);
        var crossEndP = CrossingCurveAt1.CurveData.Curve.GetEndParameter(1);

        var crossLength = CrossingCurveAt1.CurveData.Curve.Length;
        var crossReductionP = CrossingCurveAt1.Reduction * (crossEndP - crossStartP) / crossLength;
        if (crossingCurveEndAt1 == 0 &&
            CrossingCurveAt1.Reduction < crossLength &&
            crossLength - CrossingCurveAt1.Reduction >= shortCurveTolerance)
        {
            crossAdjCurve.MakeBound(crossStartP + crossReductionP, crossEndP);
        }
        else if (CrossingCurveAt1.Reduction < crossLength &&
                 crossLength - CrossingCurveAt1.Reduction >= shortCurveTolerance)
        {
            crossAdjCurve.MakeBound(crossStartP, crossEndP - crossReductionP);
        }

        var c = adjCurve;
        var cc = crossAdjCurve;

        var cAux = c.Clone();
        if (cAux is not Arc) cAux.MakeUnbound();

        var ccAux = cc.Clone();
        if (ccAux is not Arc) ccAux.MakeUnbound();

        if (cAux.Intersect(ccAux, out IntersectionResultArray intersectionResults) == SetComparisonResult.Overlap)
        {
            IntersectionResult ir = null;

            if (intersectionResults != null && intersectionResults.Size > 1) ir = intersectionResults?.OfType<IntersectionResult>()
                .OrderBy(r => r.XYZPoint.DistanceTo(EndPoint1))?.FirstOrDefault();
            else if (intersectionResults != null && intersectionResults.Size == 1) ir = intersectionResults?.OfType<IntersectionResult>()?.FirstOrDefault();

            if (ir != null)
                try
                {
                    var intPt = ir.XYZPoint;
                    ir = cAux.Project(intPt);
                    var auxCurveB = cAux.Clone();
                    // The new end lies at the intersection and the start parameter is kept.
                    auxCurveB.MakeBound(c.GetEndParameter(0), ir.Parameter);
                    ir = ccAux.Project(intPt);

                    // The partner's side is chosen exactly as at end 0, using crossingCurveEndAt1.
                    if (crossingCurveEndAt1 == 0)
                    {
                        var auxCurveA = ccAux.Clone();
                        if (ir.Parameter < cc.GetEndParameter(1))
                        {
                            auxCurveA.MakeBound(ir.Parameter, cc.GetEndParameter(1));
                            CurveData.Curve = auxCurveB;
                            CrossingCurveAt1.CurveData.Curve = auxCurveA;
                            cc = CrossingCurveAt1.CurveData.Curve;
                            success = true;
                        }
                    }
                    else
                    {
                        var auxCurveA = ccAux.Clone();

                        if (ir.Parameter > cc.GetEndParameter(0))
                        {
                            auxCurveA.MakeBound(cc.GetEndParameter(0), ir.Parameter);
                            CurveData.Curve = auxCurveB;
                            CrossingCurveAt1.CurveData.Curve = auxCurveA;
                            cc = CrossingCurveAt1.CurveData.Curve;
                            success = true;
                        }
                    }
                }
                catch
                {
                    CurveData.Curve = cu;
                    CrossingCurveAt1.CurveData.Curve = crossCu;
                }
        }
        else
        {
            CurveData.Curve = cu;
            CrossingCurveAt1.CurveData.Curve = crossCu;
        }

        return success;
    }

    #endregion
}
