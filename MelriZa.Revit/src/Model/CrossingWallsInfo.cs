/*
 * Pairs each wall end with the nearest end of another wall, then rebuilds both location lines so
 * they meet where their extensions intersect. Each instance wraps one wall. SetMinorDistances is
 * called with other instances to record, for each end, the closest partner within the tolerance.
 * JoinCrossingWalls then runs one transaction per recorded end: it trims both curves by their
 * Reduction, intersects the extended curves and re-bounds both at that point. Reduction and the
 * cached length are recomputed after each join because the curves change length, while the end
 * points read at construction stay fixed.
 */
using MelriZa.Enums.Host;
using MelriZa.Extensions;
using MelriZa.Model.Data;
using MelriZa.Resources.Constants;
using MelriZa.Services;
using View = Autodesk.Revit.DB.View;
using ViewSheet = Autodesk.Revit.DB.ViewSheet;

namespace MelriZa.Model;

/// <summary>
/// Other instances read this instance's matching state: SetMinorDistances inspects the partner's
/// CrossingWall values and its SmallerDistance for the touching end, so the result depends on the
/// order in which pairs are offered.
/// </summary>
public class CrossingWallsInfo
{
    /// <summary>
    /// The wall this instance describes; its Document hosts the transactions and supplies the short
    /// curve tolerance.
    /// </summary>
    public readonly Wall Wall;
    /// <summary>
    /// Null when the wall's Location is not a LocationCurve; the end and reference points then stay
    /// null and the curve edits are skipped.
    /// </summary>
    public readonly LocationCurve? WallLocationCurve;
    /// <summary>
    /// Read once at construction and not refreshed when the curve is trimmed, so later matching and
    /// the choice among several intersections still use the original ends.
    /// </summary>
    public readonly XYZ? EndPoint0;
    public readonly XYZ? EndPoint1;
    /// <summary>
    /// Points lying Reduction along the curve from end 0 and from end 1, evaluated with the
    /// normalized parameter Reduction / wallLength as it stood at construction.
    /// </summary>
    public readonly XYZ? ReferencePoint0;
    public readonly XYZ? ReferencePoint1;
    /// <summary>
    /// Length trimmed from an end before re-intersecting; SetReduction caps it at 49% of the wall
    /// length, so the trims at the two ends cannot overlap.
    /// </summary>
    public double Reduction;
    /// <summary>
    /// Smallest end gap accepted so far at that end; null until a partner closer than tolerance is
    /// found, after which only a strictly smaller gap replaces it.
    /// </summary>
    public double? SmallerDistanceAt0;
    public double? SmallerDistanceAt1;
    /// <summary>
    /// Partner chosen for end 0 or end 1; only SetMinorDistances assigns them.
    /// </summary>
    public CrossingWallsInfo? CrossingWallAt0 { get; private set; }
    public CrossingWallsInfo? CrossingWallAt1 { get; private set; }

    /// <summary>
    /// Which end of the partner (0 or 1) touches this wall's end, used to trim the right end of the
    /// partner and to set its join type.
    /// </summary>
    private int? crossingWallEndAt0;
    private int? crossingWallEndAt1;
    /// <summary>
    /// Curve length cached by SetReduction; the constructor divides by it to place the reference
    /// points.
    /// </summary>
    private double wallLength;
    /// <summary>
    /// Largest end gap accepted for a first match; a gap equal to it is rejected because the test
    /// is strict.
    /// </summary>
    private readonly double tolerance;
    /// <summary>
    /// A trim is skipped when the remaining length would fall below this application tolerance.
    /// </summary>
    private readonly double shortCurveTolerance;

    /// <summary>
    /// SetReduction must run before the reference points are evaluated because it fills wallLength.
    /// For a wall 10 long, Reduction keeps its constant and ReferencePoint0 sits at normalized
    /// parameter 0.6561679790026247 / 10 ≈ 0.066.
    /// </summary>
    public CrossingWallsInfo(Wall wall, double tolerance = 1.1482939632545932)
    {
        this.tolerance = tolerance;
        Wall = wall;
        WallLocationCurve = wall.Location as LocationCurve;
        SetReduction();
        EndPoint0 = WallLocationCurve?.Curve?.GetEndPoint(0);
        EndPoint1 = WallLocationCurve?.Curve?.GetEndPoint(1);
        ReferencePoint0 = WallLocationCurve?.Curve?.Evaluate(Reduction / wallLength, true);
        ReferencePoint1 = WallLocationCurve?.Curve?.Evaluate(1 - Reduction / wallLength, true);
        shortCurveTolerance = wall.Document.Application.ShortCurveTolerance;
    }

    /// <summary>
    /// Offers another wall as a partner for one of this wall's ends; every candidate must be
    /// offered before JoinCrossingWalls, which acts only on recorded partners.
    /// </summary>
    public void SetMinorDistances(CrossingWallsInfo crossInfo)
    {
        P_SetMinorDistances(crossInfo);
    }

    /// <summary>
    /// Opens its own transactions, so it cannot run while another transaction is open on the
    /// document.
    /// </summary>
    public void JoinCrossingWalls(out bool success, out List<FailureHandler> failureHandlers, out HashSet<Wall> failedWalls)
    {
        P_JoinCrossingWalls(out success, out failureHandlers, out failedWalls);
    }

    /// <summary>
    /// Edits the document without opening a transaction, so the caller must have one started;
    /// TLJoinType.None does nothing.
    /// </summary>
    public void ChangeJoinTypes(TLJoinType joinType = TLJoinType.None)
    {
        P_ChangeJoinTypes(joinType);
    }

    /// <summary>
    /// Recomputes Reduction and the cached length from the current curve; ReferencePoint0 and
    /// ReferencePoint1 are not moved.
    /// </summary>
    public void SetReduction()
    {
        P_SetReduction();
    }

    /// <summary>
    /// Updates at most one end per call: the end with the smaller new gap wins, and an exact tie
    /// between two new gaps records nothing. Example with tolerance 1.148: end 0 lies 0.2 from the
    /// partner's end 1 and end 1 lies 5.0 away, so only end 0 qualifies. If the partner has no
    /// SmallerDistanceAt1 yet, it becomes CrossingWallAt0 with crossingWallEndAt0 = 1.
    /// </summary>
    private void P_SetMinorDistances(CrossingWallsInfo crossInfo)
    {
        if (EndPoint0 is null || EndPoint1 is null || crossInfo.EndPoint0 is null || crossInfo.EndPoint1 is null)
        {
            return;
        }
        // If the partner already chose this wall at either of its ends, the pair is left alone, so
        // the same two walls are not matched from both sides.
        if (Wall?.Id.GetValue() == crossInfo.CrossingWallAt0?.Wall?.Id.GetValue() || Wall?.Id.GetValue() == crossInfo.CrossingWallAt1?.Wall?.Id.GetValue())
        {
            return;
        }

        double? newDistanceAt0 = null;
        double? newDistanceAt1 = null;
        var d00 = EndPoint0.DistanceTo(crossInfo.EndPoint0);
        var d01 = EndPoint0.DistanceTo(crossInfo.EndPoint1);
        var smallD0 = Math.Min(d00, d01);
        // && binds tighter than ||. A first gap must be under tolerance, while a later one only
        // has to beat the stored value; comparing with a null stored value is false.
        if (!SmallerDistanceAt0.HasValue && smallD0 < tolerance || smallD0 < SmallerDistanceAt0)
        {
            newDistanceAt0 = smallD0;
        }

        var d10 = EndPoint1.DistanceTo(crossInfo.EndPoint0);
        var d11 = EndPoint1.DistanceTo(crossInfo.EndPoint1);
        var smallD1 = Math.Min(d10, d11);
        if (!SmallerDistanceAt1.HasValue && smallD1 < tolerance || smallD1 < SmallerDistanceAt1)
        {
            newDistanceAt1 = smallD1;
        }

        if (newDistanceAt0 is not null && (newDistanceAt1 is null || newDistanceAt0 < newDistanceAt1))
        {
            // Maps the gap back to the partner's end (equal to d00 means its end 0, otherwise its
            // end 1) and gives up if that partner end already holds an equal or closer match.
            if (newDistanceAt0 == d00 && crossInfo.SmallerDistanceAt0 is not null && crossInfo.SmallerDistanceAt0 <= newDistanceAt0 || newDistanceAt0 != d00 && crossInfo.SmallerDistanceAt1 is not null && crossInfo.SmallerDistanceAt1 <= newDistanceAt0)
            {
                return;
            }

            SmallerDistanceAt0 = newDistanceAt0;
            CrossingWallAt0 = crossInfo;
            // Records which partner end was used by repeating the same equality test against d00.
            crossingWallEndAt0 = newDistanceAt0 == d00 ? 0 : 1;
        }
        else if (newDistanceAt1 is not null && (newDistanceAt0 is null || newDistanceAt1 < newDistanceAt0))
        {
            // Same check for end 1, where equality with d10 identifies the partner's end 0.
            if (newDistanceAt1 == d10 && crossInfo.SmallerDistanceAt0 is not null && crossInfo.SmallerDistanceAt0 <= newDistanceAt1 || newDistanceAt1 != d10 && crossInfo.SmallerDistanceAt1 is not null && crossInfo.SmallerDistanceAt1 <= newDistanceAt1)
            {
                return;
            }

            SmallerDistanceAt1 = newDistanceAt1;
            CrossingWallAt1 = crossInfo;
            crossingWallEndAt1 = newDistanceAt1 == d10 ? 0 : 1;
        }
    }

    /// <summary>
    /// Outputs start empty and false, so with no partners the call reports no success and no failed
    /// walls. success carries over from end 0 into end 1 and ends true if either end was rebuilt.
    /// The exception is an early return at end 1 on a missing curve, which resets it to false.
    /// </summary>
    private void P_JoinCrossingWalls(out bool success, out List<FailureHandler> failureHandlers, out HashSet<Wall> failedWalls)
    {
        success = false;
        failureHandlers = [];
        failedWalls = [];
        if (CrossingWallAt0?.Wall is not null)
        {
            using Transaction t1 = new(Wall?.Document, "Joining At 0");
            t1.Start();
            FailureHandlingOptions failureHandlingOptions1 = t1.GetFailureHandlingOptions();
            // The handler is built with JoiningDisjointWarn and told to report
            // CantKeepElementsJoined; it is kept in failureHandlers so the caller can inspect it
            // after the call.
            FailureHandler localFailurePreproccessor1 = new(null, [FailureIds.JoiningDisjointWarn])
            {
                ReturnFailingsIdsDescriptionIds =
                [
                    FailureIds.CantKeepElementsJoined
                ]
            };
            failureHandlers.Add(localFailurePreproccessor1);
            failureHandlingOptions1.SetFailuresPreprocessor(localFailurePreproccessor1);
            t1.SetFailureHandlingOptions(failureHandlingOptions1);
            success = AdjustWallLinesAt0(success);
            // Failures are processed when the transaction commits, so the handler's ConflictingIds
            // are read only after Commit.
            t1.Commit();
            List<ElementId>? ids1 = localFailurePreproccessor1.ConflictingIds?.SelectMany(static c => c.Ids).ToList();
            // Any conflicting id marks both walls of the pair as failed; the HashSet keeps a wall
            // listed once even if it fails at both ends.
            if (Wall is not null && ids1?.Count > 0)
            {
                failedWalls.Add(Wall);
                failedWalls.Add(CrossingWallAt0.Wall);
            }
            // The trimmed and re-extended curves have new lengths, so both Reductions are
            // recomputed before the next end is processed.
            SetReduction();
            CrossingWallAt0.SetReduction();
        }

        // Same sequence for end 1 in a separate transaction; it runs after end 0 has been
        // committed, so it works on the curve already changed there.
        if (CrossingWallAt1?.Wall is not null)
        {
            using Transaction t2 = new(Wall?.Document, "Joining At 1");
            t2.Start();
            FailureHandlingOptions failureHandlingOptions2 = t2.GetFailureHandlingOptions();
            FailureHandler localFailurePreproccessor2 = new(null, [FailureIds.JoiningDisjointWarn])
            {
                ReturnFailingsIdsDescriptionIds =
                [
                    FailureIds.CantKeepElementsJoined
                ]
            };
            failureHandlers.Add(localFailurePreproccessor2);
            failureHandlingOptions2.SetFailuresPreprocessor(localFailurePreproccessor2);
            t2.SetFailureHandlingOptions(failureHandlingOptions2);
            success = AdjustWallLinesAt1(success);
            t2.Commit();
            List<ElementId>? ids2 = localFailurePreproccessor2.ConflictingIds?.SelectMany(static c => c.Ids).ToList();
            if (Wall is not null && ids2?.Count > 0)
            {
                failedWalls.Add(Wall);
                failedWalls.Add(CrossingWallAt1.Wall);
            }
            SetReduction();
            CrossingWallAt1.SetReduction();
        }
    }

    private void P_ChangeJoinTypes(TLJoinType joinType = TLJoinType.None)
    {
        if (joinType == TLJoinType.None)
        {
            return;
        }
        // With a recorded partner, both touching ends get the type; otherwise this end is set only
        // when get_ElementsAtJoin returns exactly two walls. The cast relies on TLJoinType values
        // matching Revit's JoinType.
        if (CrossingWallAt0 is not null && crossingWallEndAt0 is not null)
        {
            WallLocationCurve?.set_JoinType(0, (JoinType)joinType);
            CrossingWallAt0.WallLocationCurve?.set_JoinType(crossingWallEndAt0.Value, (JoinType)joinType);
        }
        else if (WallLocationCurve?.get_ElementsAtJoin(0).OfType<Wall>().Count() is 2)
        {
            WallLocationCurve?.set_JoinType(0, (JoinType)joinType);
        }
        if (CrossingWallAt1 is not null && crossingWallEndAt1 is not null)
        {
            WallLocationCurve?.set_JoinType(1, (JoinType)joinType);
            CrossingWallAt1.WallLocationCurve?.set_JoinType(crossingWallEndAt1.Value, (JoinType)joinType);
        }
        else if (WallLocationCurve?.get_ElementsAtJoin(1).OfType<Wall>().Count() is 2)
        {
            WallLocationCurve?.set_JoinType(1, (JoinType)joinType);
        }
    }

    private void P_SetReduction()
    {
        // Example: a wall 1.0 long gets Reduction capped at 0.49, a wall 10 long keeps the
        // constant, and a zero or missing curve gives 0.
        Reduction = 0.6561679790026247;
        wallLength = WallLocationCurve?.Curve?.Length ?? 0;
        if (Reduction > wallLength * 0.49)
        {
            Reduction = wallLength * 0.49;
        }
    }

    /// <summary>
    /// Works in three stages: pull both curves back from the shared corner by their Reduction,
    /// intersect the extended curves, then re-bound each curve at the intersection. success is
    /// returned unchanged when the curves do not overlap or an exception forces a restore. It
    /// becomes true only when both walls were re-bounded.
    /// </summary>
    private bool AdjustWallLinesAt0(bool success)
    {
        if (WallLocationCurve?.Curve is null || CrossingWallAt0?.WallLocationCurve?.Curve is null)
        {
            return false;
        }
        // Untouched copies used to restore both walls when no intersection is found or any step
        // throws.
        Curve curveBefore0 = WallLocationCurve.Curve.Clone();
        Curve curveBefore1 = CrossingWallAt0.WallLocationCurve.Curve.Clone();
        Curve curveToSet00 = WallLocationCurve.Curve.Clone();
        var initial00 = WallLocationCurve.Curve.GetEndParameter(0);
        var end00 = WallLocationCurve.Curve.GetEndParameter(1);
        // Reduction is a length, so it is scaled into the curve's parameter range. Example: a line
        // with parameters 0 to 10, length 10 and Reduction 0.656 is bounded to 0.656..10. The trim
        // is skipped when the remainder would be shorter than shortCurveTolerance.
        if (Reduction < WallLocationCurve.Curve.Length && WallLocationCurve.Curve.Length - Reduction >= shortCurveTolerance)
        {
            curveToSet00.MakeBound(initial00 + Reduction * (end00 - initial00) / WallLocationCurve.Curve.Length, end00);
        }
        WallLocationCurve.Curve = curveToSet00;
        Curve curveToSet10 = CrossingWallAt0.WallLocationCurve.Curve.Clone();
        var initial10 = CrossingWallAt0.WallLocationCurve.Curve.GetEndParameter(0);
        var end10 = CrossingWallAt0.WallLocationCurve.Curve.GetEndParameter(1);
        double crossLength0 = CrossingWallAt0.WallLocationCurve.Curve.Length;
        double crossReduction0 = CrossingWallAt0.Reduction * (end10 - initial10) / crossLength0;
        // The partner is trimmed at the end that touches this wall, using its own Reduction: at
        // its start when crossingWallEndAt0 is 0, otherwise at its end.
        if (crossingWallEndAt0 is 0 && CrossingWallAt0.Reduction < crossLength0 && crossLength0 - CrossingWallAt0.Reduction >= shortCurveTolerance)
        {
            curveToSet10.MakeBound(initial10 + crossReduction0, end10);
        }
        else if (CrossingWallAt0.Reduction < crossLength0 && crossLength0 - CrossingWallAt0.Reduction >= shortCurveTolerance)
        {
            curveToSet10.MakeBound(initial10, end10 - crossReduction0);
        }
        CrossingWallAt0.WallLocationCurve.Curve = curveToSet10;

        Curve curve0 = WallLocationCurve.Curve;
        Curve curve1 = CrossingWallAt0.WallLocationCurve.Curve;
        Curve curve0Unbound = curve0.Clone();
        // Non-arc curves are made unbound so lines that meet beyond their trimmed ends still
        // intersect; arcs stay bounded and only intersect within their span.
        if (curve0Unbound is not Arc)
        {
            curve0Unbound.MakeUnbound();
        }
        Curve curve1Unbound = curve1.Clone();
        if (curve1Unbound is not Arc)
        {
            curve1Unbound.MakeUnbound();
        }
        var result = curve0Unbound.Intersect(curve1Unbound, out IntersectionResultArray? intersectionResults);
        // Overlap is the result Revit gives when the curves cross at points; any other outcome
        // restores both curves below.
        if (result is SetComparisonResult.Overlap)
        {
            IntersectionResult? midResult = null;
            // An arc can cross the other curve twice; the point nearest this wall's original end 0
            // is taken.
            if (intersectionResults is not null && intersectionResults.Size > 1)
            {
                midResult = intersectionResults.OfType<IntersectionResult>().OrderBy(r => r.XYZPoint.DistanceTo(EndPoint0))
                    .FirstOrDefault();
            }
            else if (intersectionResults is not null && intersectionResults.Size == 1)
            {
                midResult = intersectionResults.OfType<IntersectionResult>().FirstOrDefault();
            }
            if (midResult is not null)
            {
                try
                {
                    XYZ xyz = midResult.XYZPoint;
                    // The point is projected onto each extended curve to obtain its parameter on
                    // that curve for MakeBound.
                    midResult = curve0Unbound.Project(xyz);
                    // Disallowing then allowing the join at this end drops the existing join
                    // before the curve moves and lets Revit join it again afterwards.
                    WallUtils.DisallowWallJoinAtEnd(Wall, 0);
                    WallUtils.AllowWallJoinAtEnd(Wall, 0);
                    var curveToSet01 = curve0Unbound.Clone();
                    // This wall's end 0 moves to the intersection, while its end 1 stays where the
                    // trim left it.
                    curveToSet01.MakeBound(midResult.Parameter, curve0.GetEndParameter(1));
                    WallLocationCurve.Curve = curveToSet01;
                    midResult = curve1Unbound.Project(xyz);
                    if (crossingWallEndAt0 is 0)
                    {
                        WallUtils.DisallowWallJoinAtEnd(CrossingWallAt0.Wall, 0);
                        WallUtils.AllowWallJoinAtEnd(CrossingWallAt0.Wall, 0);
                        var curveToSet11 = curve1Unbound.Clone();
                        // The partner is bounded from the intersection to its other end only when
                        // the intersection lies before that end, keeping the parameter order
                        // valid; the mirrored test below applies when the partner touches with its
                        // end 1.
                        if (midResult.Parameter < curve1.GetEndParameter(1))
                        {
                            curveToSet11.MakeBound(midResult.Parameter, curve1.GetEndParameter(1));
                        }
                        CrossingWallAt0.WallLocationCurve.Curve = curveToSet11;
                        curve1 = CrossingWallAt0.WallLocationCurve.Curve;
                        success = true;
                    }
                    else
                    {
                        WallUtils.DisallowWallJoinAtEnd(CrossingWallAt0.Wall, 1);
                        WallUtils.AllowWallJoinAtEnd(CrossingWallAt0.Wall, 1);
                        var curveToSet12 = curve1Unbound.Clone();
                        if (midResult.Parameter > curve1.GetEndParameter(0))
                        {
                            curveToSet12.MakeBound(curve1.GetEndParameter(0), midResult.Parameter);
                        }
                        CrossingWallAt0.WallLocationCurve.Curve = curveToSet12;
                        curve1 = CrossingWallAt0.WallLocationCurve.Curve;
                        success = true;
                    }
                }
                catch
                {
                    // Any exception restores both saved curves and resets the join at this wall's
                    // end 0; the partner's join is not reset here.
                    WallLocationCurve.Curve = curveBefore0;
                    CrossingWallAt0.WallLocationCurve.Curve = curveBefore1;
                    WallUtils.DisallowWallJoinAtEnd(Wall, 0);
                    WallUtils.AllowWallJoinAtEnd(Wall, 0);
                }
            }
        }
        else
        {
            // Without a point intersection, both curves go back to their saved state, so the
            // first-stage trim does not remain.
            WallLocationCurve.Curve = curveBefore0;
            CrossingWallAt0.WallLocationCurve.Curve = curveBefore1;
            WallUtils.DisallowWallJoinAtEnd(Wall, 0);
            WallUtils.AllowWallJoinAtEnd(Wall, 0);
        }
        return success;
    }
    /// <summary>
    /// Mirror of AdjustWallLinesAt0 for end 1: this wall is trimmed and re-bounded at its end
    /// parameter, and among several intersections the one nearest the original EndPoint1 is used.
    /// </summary>
    private bool AdjustWallLinesAt1(bool success)
    {
        if (WallLocationCurve?.Curve is null || CrossingWallAt1?.WallLocationCurve?.Curve is null)
        {
            return false;
        }
        Curve curveBefore0 = WallLocationCurve.Curve.Clone();
        Curve curveBefore1 = CrossingWallAt1.WallLocationCurve.Curve.Clone();
        Curve curveToSet01 = WallLocationCurve.Curve.Clone();
        var initial01 = WallLocationCurve.Curve.GetEndParameter(0);
        var end01 = WallLocationCurve.Curve.GetEndParameter(1);
        if (Reduction < WallLocationCurve.Curve.Length && WallLocationCurve.Curve.Length - Reduction >= shortCurveTolerance)
        {
            // Trims end 1 by subtracting the scaled Reduction from the end parameter, keeping the
            // start.
            curveToSet01.MakeBound(initial01, end01 - Reduction * (end01 - initial01) / WallLocationCurve.Curve.Length);
        }
        WallLocationCurve.Curve = curveToSet01;
        Curve curveToSet11 = CrossingWallAt1.WallLocationCurve.Curve.Clone();
        var initial11 = CrossingWallAt1.WallLocationCurve.Curve.GetEndParameter(0);
        var end11 = CrossingWallAt1.WallLocationCurve.Curve.GetEndParameter(1);
        double crossLength1 = CrossingWallAt1.WallLocationCurve.Curve.Length;
        double crossReduction1 = CrossingWallAt1.Reduction * (end11 - initial11) / crossLength1;
        // The partner is trimmed at the end given by crossingWallEndAt1, exactly as at end 0.
        if (crossingWallEndAt1 is 0 && CrossingWallAt1.Reduction < crossLength1 && crossLength1 - CrossingWallAt1.Reduction >= shortCurveTolerance)
        {
            curveToSet11.MakeBound(initial11 + crossReduction1, end11);
        }
        else if (CrossingWallAt1.Reduction < crossLength1 && crossLength1 - CrossingWallAt1.Reduction >= shortCurveTolerance)
        {
            curveToSet11.MakeBound(initial11, end11 - crossReduction1);
        }
        CrossingWallAt1.WallLocationCurve.Curve = curveToSet11;

        Curve curve0 = WallLocationCurve.Curve;
        Curve curve1 = CrossingWallAt1.WallLocationCurve.Curve;
        Curve curve0Unbound = curve0.Clone();
        if (curve0Unbound is not Arc)
        {
            curve0Unbound.MakeUnbound();
        }
        Curve curve1Unbound = curve1.Clone();
        if (curve1Unbound is not Arc)
        {
            curve1Unbound.MakeUnbound();
        }
        var result = curve0Unbound.Intersect(curve1Unbound, out IntersectionResultArray? intersectionResults);
        if (result is SetComparisonResult.Overlap)
        {
            IntersectionResult? midResult = null;
            if (intersectionResults is not null && intersectionResults.Size > 1)
            {
                midResult = intersectionResults.OfType<IntersectionResult>().OrderBy(r => r.XYZPoint.DistanceTo(EndPoint1))
                    .FirstOrDefault();
            }
            else if (intersectionResults is not null && intersectionResults.Size == 1)
            {
                midResult = intersectionResults.OfType<IntersectionResult>().FirstOrDefault();
            }
            if (midResult is not null)
            {
                try
                {
                    XYZ xyz = midResult.XYZPoint;
                    midResult = curve0Unbound.Project(xyz);
                    WallUtils.DisallowWallJoinAtEnd(Wall, 1);
                    WallUtils.AllowWallJoinAtEnd(Wall, 1);
                    var curveToSet02 = curve0Unbound.Clone();
                    // This wall keeps its start and now ends at the intersection.
                    curveToSet02.MakeBound(curve0.GetEndParameter(0), midResult.Parameter);
                    WallLocationCurve.Curve = curveToSet02;
                    midResult = curve1Unbound.Project(xyz);
                    if (crossingWallEndAt1 is 0)
                    {
                        WallUtils.DisallowWallJoinAtEnd(CrossingWallAt1.Wall, 0);
                        WallUtils.AllowWallJoinAtEnd(CrossingWallAt1.Wall, 0);
                        var curveToSet12 = curve1Unbound.Clone();
                        if (midResult.Parameter < curve1.GetEndParameter(1))
                        {
                            curveToSet12.MakeBound(midResult.Parameter, curve1.GetEndParameter(1));
                        }
                        CrossingWallAt1.WallLocationCurve.Curve = curveToSet12;
                        curve1 = CrossingWallAt1.WallLocationCurve.Curve;
                        success = true;
                    }
                    else
                    {
                        WallUtils.DisallowWallJoinAtEnd(CrossingWallAt1.Wall, 1);
                        WallUtils.AllowWallJoinAtEnd(CrossingWallAt1.Wall, 1);
                        var curveToSet13 = curve1Unbound.Clone();
                        if (midResult.Parameter > curve1.GetEndParameter(0))
                        {
                            curveToSet13.MakeBound(curve1.GetEndParameter(0), midResult.Parameter);
                        }
                        CrossingWallAt1.WallLocationCurve.Curve = curveToSet13;
                        curve1 = CrossingWallAt1.WallLocationCurve.Curve;
                        success = true;
                    }
                }
                catch
                {
                    // Restores both curves and resets only this wall's end 1 join.
                    WallLocationCurve.Curve = curveBefore0;
                    CrossingWallAt1.WallLocationCurve.Curve = curveBefore1;
                    WallUtils.DisallowWallJoinAtEnd(Wall, 1);
                    WallUtils.AllowWallJoinAtEnd(Wall, 1);
                }
            }
        }
        else
        {
            WallLocationCurve.Curve = curveBefore0;
            CrossingWallAt1.WallLocationCurve.Curve = curveBefore1;
            WallUtils.DisallowWallJoinAtEnd(Wall, 1);
            WallUtils.AllowWallJoinAtEnd(Wall, 1);
        }
        return success;
    }
}
