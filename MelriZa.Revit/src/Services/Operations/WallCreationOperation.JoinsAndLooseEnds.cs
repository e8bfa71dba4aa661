/*
 * Connects newly created walls to the walls around them, and finds created wall ends that stop
 * short of a neighbouring wall so they can be trimmed, split into and extended.
 * P_JoinWallsCreatedFromInput collects nearby basic walls and hands them to the join step, which
 * pairs every wall with every other, joins crossing walls and then re-allows joins at free ends.
 * P_GetLooseWalls shortens T-connected ends and records where each loose end projects onto a
 * reference wall, asking the user before keeping those changes. P_PerformTConnWallsSplit then
 * splits the reference walls at the recorded points, and P_PerformWallsExtensions stretches the
 * created walls to them. The WallExtensionData list is shared by these last three steps and
 * changed in place between them.
 */
using Autodesk.Revit.DB;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Enums;
using MelriZa.Enums.Host;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Model;
using MelriZa.Model.Data;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Constants;
using MelriZa.Resources.Strings;
using MelriZa.Services.Lists;
using MelriZa.Utils;

namespace MelriZa.Services.Operations;
internal partial class WallCreationOperation<T> where T : BimListItem<T>, IListItem<T>, new()
{
    /// <summary>
    /// Gathers every basic wall whose box meets the joined boxes of the selected walls, resets
    /// their joins, and applies the chosen join type, all merged into one transaction group. The
    /// out list is null if no selected wall gives a box, and empty if nothing intersects.
    /// </summary>
    private void P_JoinWallsCreatedFromInput(
        List<Wall> selectedWalls,
        IWallsByLinesCreationData operationData,
        TLJoinType selectedJoinType,
        double wallWidth,
        out List<Wall> intersectingWalls,
        ListControlCoreService<T> listService)
    {
        Document doc = app.GetDocument();
        intersectingWalls = null;
        // Only basic walls are kept, so curtain and stacked walls never take part in the rejoin.
        List<Wall> potentialIntersectingWalls = [.. doc.GetElementsOfClass<Wall>()
            .Where(w => w.WallType.Kind == WallKind.Basic)];

        BoundingBoxXYZ bounds = null!;
        // Null entries are skipped; the first non-null wall seeds the box and each later wall
        // grows it.
        for (int i = 0; i < selectedWalls.Count; i++)
        {
            if (selectedWalls[i] is not null && bounds is null)
                bounds = selectedWalls[i].get_BoundingBox(doc.ActiveView);
            else if (selectedWalls[i] is not null && bounds is not null)
                bounds.ExpandToContain(selectedWalls[i].get_BoundingBox(doc.ActiveView));
        }
        if (bounds is null) return;

        // The union box is grown by the same fixed margin on all three axes so walls just outside
        // the created ones are still caught.
        bounds.Expand(1.9685039370078738, 1.9685039370078738, 1.9685039370078738);
        Outline outline = new(bounds.Min, bounds.Max);

        BoundingBoxIntersectsFilter bBoxFilter = new(outline);
        // The selected walls are basic walls in the document, so they normally pass this filter
        // themselves and are rejoined along with their neighbours.
        intersectingWalls = [.. potentialIntersectingWalls.Where(e => bBoxFilter.PassesFilter(e))];

        if (intersectingWalls?.Count <= 0) return;

        using TransactionGroup transG = new(doc, TransactionStrings.ChangeWallsJoinType);
        transG.Start();

        // Example: a wall width of 0.5 gives a tolerance of 0.625 when the longest line is the
        // reference or in Single mode, and 1.0 otherwise.
        double tolerance = operationData.IsLongestLineReference ||
            operationData.CreationByRetrievalMode == CreationByRetrievalMode.Single ?
            wallWidth * 1.25 :
            wallWidth * 2;

        List<WallAssociation> newWallAssociations = [.. intersectingWalls.Select(w => new WallAssociation(w, null, tolerance))];
        // Unset is passed here so the join step only joins and re-allows ends and skips its
        // join-type transaction; the user's type is applied on the next lines.
        SetWallsJoin(newWallAssociations, TLJoinType.Unset, listService);

        // The chosen type is applied only to the selected walls, and only when a single wall was
        // created with a real type or when the choice is Unjoin.
        if ((operationData.CreationByRetrievalMode == CreationByRetrievalMode.Single &&
            selectedJoinType != TLJoinType.Unset) ||
            selectedJoinType == TLJoinType.Unjoin)
            ApplyJoinType(selectedWalls, selectedJoinType, true);

        // Assimilate merges the inner transactions into one undo entry under the group's name.
        transG.Assimilate();
    }

    /// <summary>
    /// Runs one join pass per association, then re-allows joins in a single transaction for walls
    /// that failed and for ends with no crossing wall. A second transaction sets the join type only
    /// when one other than Unset is given.
    /// </summary>
    private void P_SetWallsJoin(
        ICollection<WallAssociation> wallAssociations,
        TLJoinType selectedJoinType,
        ListControlCoreService<T> listService)
    {
        Document doc = app.GetDocument();

        List<FailureHandler> handlers = [];

        // Every association must know its nearest crossing walls before any joining starts, so
        // this pairing pass runs first.
        SetCrossingWalls(ref wallAssociations);
        HashSet<Wall> failedWalls = [];

        foreach (WallAssociation wA in wallAssociations)
        {
            wA.CrossingWallsInfo.JoinCrossingWalls(
                out bool success,
                out List<FailureHandler> localHandlers,
                out HashSet<Wall> localFailedWalls);

            // Failed walls from all associations are pooled so that both of their ends are
            // re-allowed later, whatever their crossing state.
            if (localFailedWalls?.Count > 0)
                failedWalls.AddRange(localFailedWalls);

            // The list service may be null, in which case successful joins are not counted.
            if (success)
                listService?.OperationsCountIncrement();
        }

        // A wall qualifies for end 0 only if no crossing wall was recorded at that end and it is
        // not already in the failed set, which covers both of its ends.
        List<Wall> wallsCanJoinAt0 = [.. wallAssociations
            .Where(a => a.CrossingWallsInfo.CrossingWallAt0 is null && !failedWalls.Contains(a.Wall))
            .Select(a => a.Wall)];

        List<Wall> wallsCanJoinAt1 = [.. wallAssociations
            .Where(a => a.CrossingWallsInfo.CrossingWallAt1 is null && !failedWalls.Contains(a.Wall))
            .Select(a => a.Wall)];

        if (failedWalls?.Count > 0 || wallsCanJoinAt0?.Count > 0 || wallsCanJoinAt1?.Count > 0)
        {
            using (Transaction transaction = new(doc, "Allow Join"))
            {
                transaction.Start();
                FailureHandlingOptions op = transaction.GetFailureHandlingOptions();
                // The handler is set as failure preprocessor for the JoiningDisjointWarn failure
                // so it can act on that warning while joins are re-allowed.
                FailureHandler handler = new(null, [FailureIds.JoiningDisjointWarn], null);
                handlers.Add(handler);
                op.SetFailuresPreprocessor(handler);
                transaction.SetFailureHandlingOptions(op);

                if (failedWalls?.Count > 0)
                {
                    foreach (Wall wall in failedWalls)
                    {
                        WallUtils.AllowWallJoinAtEnd(wall, 0);
                        WallUtils.AllowWallJoinAtEnd(wall, 1);
                    }
                }

                if (wallsCanJoinAt0?.Count > 0)
                {
                    foreach (Wall wall in wallsCanJoinAt0)
                        WallUtils.AllowWallJoinAtEnd(wall, 0);
                }

                if (wallsCanJoinAt1?.Count > 0)
                {
                    foreach (Wall wall in wallsCanJoinAt1)
                        WallUtils.AllowWallJoinAtEnd(wall, 1);
                }

                transaction.Commit();
            }
        }

        // With Unset nothing changes here, so join types set earlier are left as they are.
        if (selectedJoinType != TLJoinType.Unset)
        {
            using (Transaction transaction = new(doc, "Change Join Type"))
            {
                transaction.Start();
                FailureHandlingOptions op = transaction.GetFailureHandlingOptions();
                FailureHandler handler = new(null, [FailureIds.JoiningDisjointWarn], null);
                handlers.Add(handler);
                op.SetFailuresPreprocessor(handler);
                transaction.SetFailureHandlingOptions(op);

                // Each association changes the join types at its own crossings; this runs after
                // the allow-join commit so the joins already exist.
                foreach (WallAssociation association in wallAssociations)
                    association.CrossingWallsInfo.ChangeJoinTypes(selectedJoinType);

                transaction.Commit();
            }
        }
    }

    /// <summary>
    /// Compares each association with every other one, in both directions, so each pair (A, B) is
    /// seen as A→B and B→A. An association is never compared with itself, matched by wall equality.
    /// Null or empty input does nothing.
    /// </summary>
    private void P_SetCrossingWalls(ref ICollection<WallAssociation> wallAssociations)
    {
        if (wallAssociations?.Count > 0)
        {
            foreach (WallAssociation mainAssociations in wallAssociations)
            {
                foreach (WallAssociation otherAssociation in wallAssociations)
                {
                    if (!otherAssociation.Wall.Equals(mainAssociations.Wall))
                    {
                        mainAssociations.CrossingWallsInfo.SetMinorDistances(otherAssociation.CrossingWallsInfo);
                    }
                }
            }
        }
    }
#nullable disable
    /// <summary>
    /// Disallows joins at both ends of each non-null wall in one transaction; an empty or null list
    /// opens no transaction.
    /// </summary>
    void P_DisableJoinsAtEnds(List<Wall> walls)
    {
        Document doc = app.GetDocument();

        if (walls?.Count > 0)
        {
            using (Transaction transaction = new(doc, "Disable Joins"))
            {
                transaction.Start();

                foreach (Wall wall in walls)
                {
                    if (wall is not null)
                    {
                        WallUtils.DisallowWallJoinAtEnd(wall, 0);
                        WallUtils.DisallowWallJoinAtEnd(wall, 1);
                    }
                }

                transaction.Commit();
            }
        }
    }

    /// <summary>
    /// For each created wall, trims ends that meet a neighbour on one side only, and records where
    /// loose ends meet a reference wall. The changes are kept only if the user agrees to split. The
    /// input list is changed: walls embedded in other listed walls are taken out. The returned
    /// records are built even when the transaction is rolled back.
    /// </summary>
    private List<WallExtensionData> P_GetLooseWalls(List<Wall> walls, List<Wall> intersectingWalls, out bool shouldSplitTConnWalls)
    {
        Document doc = app.GetDocument();
        shouldSplitTConnWalls = false;
        List<WallExtensionData> looseCreatedWallsData = [];
        // Reference walls are looked up in the intersecting set when one exists; otherwise the
        // created walls are matched against each other.
        List<Wall> candidateWalls = intersectingWalls?.Count > 0 ? intersectingWalls : walls;
        double split1 = 0.25 / 2.54;

        // The matching threshold adds a further fixed margin to the trim amount, so a trimmed end
        // still falls inside it; together they come to about 0.1312 in model units.
        double split1WithOffSet = 0.25 / 2.54 + (1 / 30.48);
        IEnumerable<long> wallIds = walls.Select(w => w.Id.GetValue());
        List<Wall> tConnedWalls = [];

        // Walls embedded in another wall of the same list are found through FindInserts with
        // embedded walls enabled, and are left out of the trimming and matching below.
        foreach (Wall wall in walls)
        {
            IEnumerable<ElementId> wallInsertsIdsToRemove = wall.FindInserts(false, false, true, false)
                .Where(id => wallIds.Contains(id.GetValue()));

            tConnedWalls.AddRange(walls
                .Where(w => wallInsertsIdsToRemove.Any(id => id.GetValue() == w.Id.GetValue())));
        }

        if (tConnedWalls?.Count > 0)
            walls.RemoveRange(tConnedWalls);

        if (walls?.Count > 0)
        {
            using Transaction transaction = new(doc, "Disable Joins");
            // The transaction stays open through the dialog so the trimming can be kept or undone
            // depending on the user's answer.
            transaction.Start();

            foreach (Wall wall in walls)
            {
                if (wall is not null)
                {
                    long wallId = wall.Id.GetValue();
                    LocationCurve? wallLocationCurve = wall.Location as LocationCurve;
                    (List<Wall> j1Walls, List<Wall> j2Walls) = wall.GetConnectedWalls();
                    // An end with no connected walls counts as loose from the start and goes
                    // straight to the candidate search.
                    bool j1ConnIsLoose = j1Walls.Count <= 0;
                    bool j2ConnIsLoose = j2Walls.Count <= 0;

                    Wall intersectedJ1 = null;
                    Wall intersectedJ2 = null;

                    //J1 apaga apenas 1 end
                    if (!j1ConnIsLoose)
                    {
                        foreach (Wall j1Wall in j1Walls)
                        {
                            (List<Wall> j1s, List<Wall> j2s) = j1Wall.GetConnectedWalls(false);
                            // The neighbour is checked from its own side: if it does not list this
                            // wall at either of its ends, this wall meets the neighbour along its
                            // length, in a T, rather than end to end.
                            if (j1s.All(w => w.Id.GetValue() != wallId))
                            {
                                if (j2s.All(w => w.Id.GetValue() != wallId))
                                {
                                    wallLocationCurve?.set_JoinType(0, JoinType.Abut);
                                    // Example: a neighbour 0.5 wide trims this end by 0.25 plus
                                    // split1, about 0.3484, pulling it back clear of the
                                    // neighbour's face.
                                    double totalHalfWidthn = (j1Wall.WallType.Width / 2) + split1;
                                    GeometryUtils.ReduceAtEnd(wall, 0, totalHalfWidthn);
                                    intersectedJ1 = j1Wall;
                                    j1ConnIsLoose = true;
                                }
                            }
                        }
                    }


                    // J2 apaga apenas 1 end
                    if (!j2ConnIsLoose)
                    {
                        foreach (Wall j2Wall in j2Walls)
                        {
                            (List<Wall> j1s, List<Wall> j2s) = j2Wall.GetConnectedWalls(false);
                            if (j1s.All(w => w.Id.GetValue() != wallId))
                            {
                                if (j2s.All(w => w.Id.GetValue() != wallId))
                                {
                                    wallLocationCurve?.set_JoinType(1, JoinType.Abut);
                                    double totalHalfWidthn = j2Wall.WallType.Width / 2 + split1;
                                    GeometryUtils.ReduceAtEnd(wall, 1, totalHalfWidthn);
                                    intersectedJ2 = j2Wall;
                                    j2ConnIsLoose = true;
                                }
                            }
                        }
                    }

                    // Stops as soon as neither end is waiting for a match, which also covers walls
                    // whose ends were both joined end to end.
                    foreach (Wall cW in candidateWalls)
                    {
                        if (!j1ConnIsLoose && !j2ConnIsLoose)
                            break;

                        if (wallId != cW.Id.GetValue())
                        {
                            // Curtain walls are never used as reference walls.
                            if (cW.WallType is not WallType wT || wT?.Kind != WallKind.Curtain)
                            {
                                if (cW.Location is LocationCurve lC)
                                {
                                    double? checkWallWidth = cW.WallType?.Width;
                                    double checkWWidth = checkWallWidth ?? 0d;
                                    // Example: a candidate 0.5 wide gives a threshold of 0.25 +
                                    // 0.1312 = 0.3812, so an end 0.2 from its curve passes the
                                    // distance test.
                                    double reducedWidth = checkWWidth / 2 + split1WithOffSet;

                                    IntersectionResult projectForJ1 = lC.Curve.Project(wallLocationCurve?.Curve.GetEndPoint(0));
                                    IntersectionResult projectForJ2 = lC.Curve.Project(wallLocationCurve?.Curve.GetEndPoint(1));

                                    // End 0 matches the neighbour it was trimmed against.
                                    // Otherwise, while still loose, it must lie within the
                                    // threshold and nearer than end 1. Its projection must also
                                    // fall more than one candidate width from both candidate ends,
                                    // so it lands along the wall and not at a corner.
                                    if ((intersectedJ1 is not null && cW.Id.GetValue() == intersectedJ1.Id.GetValue()) ||
                                        (j1ConnIsLoose &&
                                        projectForJ1.Distance < reducedWidth &&
                                        projectForJ1.Distance < projectForJ2.Distance &&
                                        projectForJ1.XYZPoint.DistanceTo(lC.Curve.GetEndPoint(0)) > checkWWidth &&
                                        projectForJ1.XYZPoint.DistanceTo(lC.Curve.GetEndPoint(1)) > checkWWidth))
                                    {
                                        looseCreatedWallsData.Add(new WallExtensionData(cW, projectForJ1.XYZPoint, wall, 0));

                                        // Clearing the flag stops later candidates in candidateWalls from
                                        // matching this end again. Once both ends are matched the
                                        // loop exits early.
                                        j1ConnIsLoose = false;
                                    }

                                    // Same test for end 1; a wall can record one match per end.
                                    if ((intersectedJ2 is not null && cW.Id.GetValue() == intersectedJ2.Id.GetValue()) ||
                                        (j2ConnIsLoose &&
                                        projectForJ2 is not null &&
                                        projectForJ2.Distance < reducedWidth &&
                                        projectForJ2.Distance < projectForJ1.Distance &&
                                        projectForJ2.XYZPoint.DistanceTo(lC.Curve.GetEndPoint(0)) > checkWWidth &&
                                        projectForJ2.XYZPoint.DistanceTo(lC.Curve.GetEndPoint(1)) > checkWWidth))
                                    {
                                        looseCreatedWallsData.Add(new WallExtensionData(cW, projectForJ2.XYZPoint, wall, 1));

                                        j2ConnIsLoose = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (looseCreatedWallsData?.Count > 0)
            {
                string message = $"{MessageStrings.WallsToSplit}\n\n";
                // Each reference wall is listed once, by name and id; ids that no longer resolve
                // to an element are left out of the message.
                foreach (long i in looseCreatedWallsData.Select(l => l.ReferenceWallId).GroupBy(i => i).Select(g => g.FirstOrDefault()))
                {
                    Element element = doc.GetElement(i.NewElementId());
                    if (element is not null)
                        message += $"{element.Name} ({i});\n";
                }
                message += $"\n{MessageStrings.Question_WallsToSplit}";

                DialogResponse? wallsToSplitResponse = app.DialogLauncher?.ShowYesNoDialog(message, DialogType.YesNo);
                // A missing dialog launcher gives a null response, which counts as No.
                shouldSplitTConnWalls = wallsToSplitResponse == DialogResponse.Yes;
            }

            // With no records, no dialog is shown and the flag stays false, so the trimming above
            // is rolled back as well.
            if (shouldSplitTConnWalls)
            {
                transaction.Commit();
            }
            else
            {
                transaction.RollBack();
            }
        }

        return looseCreatedWallsData;
    }

    /// <summary>
    /// Splits each reference wall at the recorded points and returns each resulting piece mapped to
    /// the id of the reference wall it came from. Records that point to the same spot on the same
    /// reference wall are split only once.
    /// </summary>
    private Dictionary<Wall, long> P_PerformTConnWallsSplit(List<WallExtensionData> looseCreatedWalls)
    {
        Document document = app.GetDocument();

        Dictionary<Wall, long> newOpenedWallsIds = [];

        FailureHandler handler = new(null, [FailureIds.JoiningDisjointWarn,
            FailureIds.CantKeepElementsJoined], null);

        if (looseCreatedWalls?.Count > 0)
        {
            List<WallExtensionData> processed = [];
            foreach (WallExtensionData extensionData in looseCreatedWalls)
            {
                // processed holds at most one record per reference wall: the latest successful
                // split, whose composing ids list every piece made so far.
                WallExtensionData existingEntry = processed.FirstOrDefault(d => d.ReferenceWallId == extensionData.ReferenceWallId);
                if (existingEntry is not null)
                {
                    // A new point on an already split wall must search all its current pieces, so
                    // the earlier record's piece ids are copied into this one.
                    if (!existingEntry.ProjectedPoint.IsAlmostEqualTo(extensionData.ProjectedPoint))
                    {
                        extensionData.ComposingReferenceWallIds.Clear();
                        extensionData.ComposingReferenceWallIds.AddRange(existingEntry.ComposingReferenceWallIds);
                    }
                    else
                    {
                        // Same wall and same point means the split is already done, so the
                        // duplicate is skipped.
                        continue;
                    }
                }

                // The wall is split across the pieces currently known to make up the reference
                // wall. A failed split returns null and the entry is skipped
                // without being marked as processed.
                Wall splittedWall = GeometryUtils.SplitWallAtPoint([.. extensionData.ComposingReferenceWallIds
                            .Select(i => document.GetElement(i.NewElementId()) as Wall)],
                            extensionData.ProjectedPoint,
                            out Wall intersectedWall,
                            handler);

                if (splittedWall is not null)
                {
                    // The piece that was split already has an entry from an earlier split; it is
                    // removed first because Dictionary.Add throws on a duplicate key.
                    if (newOpenedWallsIds.Keys.Contains(intersectedWall))
                        newOpenedWallsIds.Remove(intersectedWall);

                    newOpenedWallsIds.Add(intersectedWall, extensionData.ReferenceWallId);
                    newOpenedWallsIds.Add(splittedWall, extensionData.ReferenceWallId);

                    // A record that extends end 0 of the wall just split is pointed at the new
                    // piece instead, so its extension acts on that piece.
                    WallExtensionData wallToReplace = looseCreatedWalls
                        .Where(d => d.WallToExtendId == intersectedWall.Id.GetValue() && d.EndToExtend == 0)
                        .FirstOrDefault();

                    if (wallToReplace is not null)
                    {
                        wallToReplace.WallToExtend = splittedWall;
                        wallToReplace.WallToExtendId = splittedWall.Id.GetValue();
                    }

                    // The new piece joins the list of pieces to search for later points on the
                    // same reference wall.
                    extensionData.ComposingReferenceWallIds.Add(splittedWall.Id.GetValue());

                    if (existingEntry is not null)
                        _ = processed.Remove(existingEntry);

                    processed.Add(extensionData);
                }
            }
        }

        return newOpenedWallsIds;
    }

    /// <summary>
    /// Moves each record's wall end to its projected point. It reads WallToExtend as it stands,
    /// including any record the split step redirected to a new piece. A null or empty list does
    /// nothing.
    /// </summary>
    private void P_PerformWallsExtensions(List<WallExtensionData> looseCreatedWalls)
    {
        if (looseCreatedWalls?.Count > 0)
        {
            foreach (WallExtensionData extendData in looseCreatedWalls)
            {
                extendData.WallToExtend.ExtendEndToPoint(extendData.ProjectedPoint, extendData.EndToExtend);
            }
        }
    }
}
