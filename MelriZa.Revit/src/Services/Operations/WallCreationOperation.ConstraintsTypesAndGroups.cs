/*
 * Prepares room boundaries and wall data around automatic wall creation for room finishes, and
 * merges wall-creation segments into continuous walls.
 * AdjustWallsConstraintsAfterChangedComputationHeight runs inside an open transaction. It removes
 * helper elements that no longer bound the room, moves boundary walls down to their level, resets
 * the level's computation height and returns the ids of the boundary elements.
 * GetWallsSegmentData, ChangeWallTypeByFunction and JoinWallsCreatedFromLines each open their own
 * transactions, so they need no transaction to be open. GetAllFinalGroups and GetFinalGroups only
 * rework in-memory SingleWallCreationData lists and change no model elements.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Enums.Host;
using MelriZa.Extensions;
using MelriZa.Model.Data;
using MelriZa.Model.Data.Operation;
using MelriZa.Resources.Constants;
using MelriZa.Utils;
using MelriZa.Model.Tree.Items.Generic;
#endregion
namespace MelriZa.Services.Operations
{
    internal partial class WallCreationOperation<T> where T : BimListItem<T>, IListItem<T>, new()
    {
        /// <summary>
        /// Only works after the caller has raised the level's room computation height and created
        /// firstObjects; it ends by setting that height back to 0. Removing helpers and changing
        /// walls changes the boundaries, so the boundary segments are read after the deletions and
        /// before the wall edits.
        /// </summary>
        HashSet<long> AdjustWallsConstraintsAfterChangedComputationHeight(Room room, SpatialElementBoundaryOptions spatialElementBoundaryOptions, BoundingBoxXYZ originalHeightBoundingBox, double newComputationHeight, List<Element> firstObjects, double levelElevation)
        {
            Document doc = app.GetDocument();
            // Filled from the room boundary segments read later, so it holds every non-link
            // element that still bounds the room after the cleanup.
            HashSet<long> groupWallToBeErasedIds = [];

            try
            {
                // Only model curves among the first objects are candidates for removal in this
                // first step; all other first objects are handled after the boundaries are reread.
                List<ModelCurve> newLinesInRoom = [.. firstObjects.Where(e => e != null && e is ModelCurve).Select(e => e as ModelCurve)];

                if (newLinesInRoom?.Count > 0)
                {
                    // Without the original bounding box there is no region to search for new
                    // walls, so the curves are left in place.
                    if (originalHeightBoundingBox?.Min != null)
                    {
                        bool canCutOff = true;
                        // The search box keeps the original footprint and minimum but lifts its
                        // top to the new computation height. For example, a level at elevation 10
                        // with a new computation height of 4 gives a top Z of 14.
                        XYZ topPoint = originalHeightBoundingBox.Max.WithNewZValue(room.Level.Elevation + newComputationHeight);
                        Outline bBoxOutline = new(originalHeightBoundingBox.Min, topPoint);
                        BoundingBoxIntersectsFilter bBoxFilter = new(bBoxOutline, 0.1);
                        List<Wall> allNewBoundaries = [.. doc.GetElementsOfClass<Wall>().Where(e => bBoxFilter.PassesFilter(e))];

                        foreach (ModelCurve newLineInRoom in newLinesInRoom)
                        {
                            // One curve without a wall above it is enough to keep every curve. The
                            // curves are deleted together or not at all.
                            if (!IsThereNewBoundaryAboveCurve(newLineInRoom?.GeometryCurve, allNewBoundaries, newComputationHeight))
                                canCutOff = false;
                        }

                        if (canCutOff)
                        {
                            List<ElementId> lineIds = [.. newLinesInRoom.Select(c => c.Id)];
                            doc.DeleteElementsById(lineIds);
                            // Regeneration failures are ignored so the boundary cleanup below
                            // still runs.
                            try { doc.Regenerate(); }
                            catch { }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Trying to delete Separation Lines at the base", ex.Message, ex.StackTrace));
            }

            // The boundaries are read here, after the possible curve deletion, so they reflect the
            // current state of the room.
            List<BoundarySegment> segments = [.. room.GetBoundarySegments(spatialElementBoundaryOptions).SelectMany<IList<BoundarySegment>, BoundarySegment>(s => s)];
            IEnumerable<long> newElementIds = segments.Select(s => s.ElementId.GetValue());
            // Keeps first objects that are still valid, are not link instances, and are not
            // referenced by any current boundary segment. For example, if objects 7 and 9 exist
            // and only 9 bounds the room, only 7 is deleted.
            List<ElementId> firstObjectsIds = [.. firstObjects.Where(o => o?.IsValidObject == true && o is not RevitLinkInstance && !newElementIds.Contains(o.Id.GetValue())).Select(e => e.Id)];

            if (firstObjectsIds?.Count > 0)
            {
                doc.DeleteElementsById(firstObjectsIds);
                try { doc.Regenerate(); }
                catch { }
            }


            foreach (BoundarySegment segment in segments)
            {
                Element boundary = doc.GetElement(segment.ElementId);
                if (boundary is not null)
                {
                    if (boundary is not RevitLinkInstance)
                        _ = groupWallToBeErasedIds.Add(segment.ElementId.GetValue());
                }

                // Face walls pass this test but are then skipped by the inner Wall check, so only
                // non-curtain Wall instances are adjusted.
                if (boundary is Wall || boundary is FaceWall)
                {
                    if (boundary is not Wall wall || wall.WallType.Kind != WallKind.Curtain)
                    {
                        if (boundary is Wall boundaryWall)
                        {
                            Parameter baseOffset = boundaryWall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET);
                            // WALL_BASE_OFFSET is used without a null check here, unlike the top
                            // offset.
                            double baseOffsetValue = baseOffset.AsDouble();

                            Parameter topOffset = boundaryWall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET);
                            double topOffsetValue = (topOffset != null ? topOffset.AsDouble() : 0);

                            // A parameter driven by a global parameter cannot be set directly, so
                            // it is released before any offset change below.
                            ElementId baseAssociation = baseOffset.GetAssociatedGlobalParameter();
                            if (baseAssociation != null && baseAssociation != ElementId.InvalidElementId)
                            {
                                baseOffset.DissociateFromGlobalParameter();
                            }

                            // A wall raised above its level is brought down to it, and nothing
                            // more is done to that wall in this pass.
                            if (baseOffsetValue > 0)
                            {
                                try
                                {
                                    boundaryWall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET)?.Set(0.0);
                                    continue;
                                }
                                catch (Exception ex)
                                {
                                    app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Set Base Wall Offset", ex.Message, ex.StackTrace));
                                    continue;
                                }
                            }

                            // The level elevation cancels out, so this tests baseOffset +
                            // topOffset < 0. For example, a base of -0.5 and a top of 0.2 give
                            // -0.3 and enter the branch; the base here is never positive.
                            if (levelElevation + baseOffsetValue + topOffsetValue < levelElevation)
                            {
                                try
                                {
                                    // Setting the height type to an invalid id leaves the wall top
                                    // unconnected. The top offset is then written again with its
                                    // saved value and the base is zeroed.
                                    boundaryWall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE)?.Set(ElementId.InvalidElementId);
                                    if (topOffset != null && !topOffset.IsReadOnly)
                                    {
                                        topOffset.Set(topOffsetValue);
                                        boundaryWall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET)?.Set(0.0);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Set Base Wall Offset", ex.Message, ex.StackTrace));
                                }
                            }
                        }
                    }
                }
            }

            // Wrapped in a sub-transaction, so the caller must already have a transaction open.
            using (SubTransaction st = new(doc))
            {
                st.Start();
                try { room.Level.get_Parameter(BuiltInParameter.LEVEL_ROOM_COMPUTATION_HEIGHT)?.Set(0.0); }
                catch (Exception ex)
                {
                    app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Return Computation Height", ex.Message, ex.StackTrace));
                }
                st.Commit();
            }

            try { doc.Regenerate(); }
            catch { }

            return groupWallToBeErasedIds;
        }

        /// <summary>
        /// Tests whether any of the given walls occupies the point at the computation height above
        /// the curve's midpoint. It casts a short horizontal segment in +X from that point against
        /// each wall's largest solid and returns true on the first wall the segment crosses. It
        /// returns false for a null or empty wall collection.
        /// </summary>
        bool IsThereNewBoundaryAboveCurve(Curve curve, ICollection<Wall> newBoundaries, double computationHeight)
        {

            // The offset is added to the midpoint's own Z, so the test height is relative to the
            // curve, not to the level.
            XYZ testPoint = curve?.GetMidPoint()?.Add(XYZ.BasisZ.Multiply(computationHeight));
            Line lineToRayTrace = Line.CreateBound(testPoint, testPoint + XYZ.BasisX.Multiply(0.16404199475065617));

            if (newBoundaries != null && newBoundaries.Count > 0)
            {
                foreach (Wall wall in newBoundaries)
                {
                    SolidCurveIntersection solidIntersection = wall.GetBiggestSolid(false, false)
                        ?.IntersectWithCurve(lineToRayTrace, null);

                    if (solidIntersection?.SegmentCount > 0)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds one BoundarySegmentData for each basic-wall boundary segment of each room. A wall
        /// met more than once, whether in different rooms or twice in one room, is flagged as
        /// dividing in all of its entries.
        /// </summary>
        List<BoundarySegmentData> GetWallsSegmentData(Dictionary<T, List<BoundarySegment>> roomItemsAndSegments)
        {
            Document doc = app.GetDocument();
            List<BoundarySegmentData> segmentsData = [];

            // Prepare for Wall Join (Show Original Elements)
            using (Transaction t = new(doc, "Set Walls Visibility"))
            {
                _ = t.Start();
                // Runs in its own transaction, so it must be called with no transaction open.
                // Parts are hidden in favour of their original elements.
                doc.ActiveView.PartsVisibility = Autodesk.Revit.DB.PartsVisibility.ShowOriginalOnly;
                _ = t.Commit();
            }

            // Tracks every wall already recorded, across all rooms, so a repeat can be recognised
            // as shared.
            HashSet<long> wallIdsDone = [];

            foreach (T roomItem in roomItemsAndSegments.Keys)
            {
                try
                {
                    List<BoundarySegment> segments = roomItemsAndSegments[roomItem]?.ToList();

                    // Rooms with a null or empty segment list contribute nothing.
                    if (!(segments?.Count > 0))
                        continue;

                    foreach (BoundarySegment segment in segments)
                    {
                        // Segments with id -1 have no host element and are skipped.
                        if (segment.ElementId.GetValue() != -1)
                        {
                            Wall wall = doc.GetElement(segment.ElementId.GetValue().NewElementId()) as Wall;

                            if (wall is null || wall.WallType?.Kind != WallKind.Basic)
                                continue;

                            bool isDividing = false;
                            bool isBoundaryReversed = false;

                            // On a repeat, both the new entry and all earlier entries for this
                            // wall become dividing and unreversed. For example, wall 5 bounding
                            // rooms A and B yields two entries, both dividing.
                            if (wallIdsDone.Contains(wall.Id.GetValue()))
                            {
                                isDividing = true;
                                isBoundaryReversed = false;

                                foreach (BoundarySegmentData bs in segmentsData.Where(bs => bs.BoundaryId == wall.Id.GetValue()).ToList())
                                {
                                    bs.IsDividing = true;
                                    bs.IsBoundaryReversed = false;
                                }
                            }
                            else
                            {
                                isBoundaryReversed = wall.IsReversed(segment.GetCurve());
                            }

                            BoundarySegmentData singleBoundaryData = new()
                            {
                                RoomId = roomItem.IdValue,
                                Boundary = wall,
                                BoundaryId = wall.Id.GetValue(),
                                IsDividing = isDividing,
                                IsBoundaryReversed = isBoundaryReversed
                            };
                            _ = wallIdsDone.Add(wall.Id.GetValue());
                            segmentsData.Add(singleBoundaryData);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An error stops only the current room; entries already added for it stay in
                    // the result and later rooms are still processed.
                    app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "General Room Finishing Data Building", ex.Message, ex.StackTrace));
                }
            }

            return segmentsData;
        }

        /// <summary>
        /// In one transaction, gives each wall a type whose function matches its role. Walls listed
        /// as dividing by the finishings manager get an interior type and all others an exterior
        /// one. A type named by GetNewWallTypeNameForCreation is reused if it exists, or else
        /// duplicated from the current type and registered.
        /// </summary>
        void ChangeWallTypeByFunction(ICollection<Wall> walls, bool preventChangeIfFunctionIsAccurate = false)
        {
            Document doc = app.GetDocument();

            // Holds the ids of the types assigned so far. A wall whose current type is already one
            // of them is skipped, which keeps already converted walls from being converted again.
            HashSet<long> wallTypeIdValuesCreated = [];

            using (Transaction t = new(doc, "Set Walls Function"))
            {
                _ = t.Start();

                foreach (Wall wall in walls)
                {
                    try
                    {
                        WallType type = wall.WallType;
                        long typeId = type.Id.GetValue();

                        if (wallTypeIdValuesCreated.Contains(typeId))
                            continue;

                        string newTypeName = null;
                        // If the manager or its list is null, the result is null and the wall is
                        // treated as non-dividing, so it gets an exterior type.
                        bool? isWallADividingLine = finishingsManager?.DividingWallIds?.Contains(wall.Id.GetValue());

                        if (isWallADividingLine == true)
                        {
                            // With the prevent flag, a dividing wall whose type is already
                            // Interior keeps it. Without the flag, a new name is always requested.
                            if (!preventChangeIfFunctionIsAccurate || (preventChangeIfFunctionIsAccurate && type.Function != WallFunction.Interior))
                                newTypeName = GetNewWallTypeNameForCreation(type, false);
                        }
                        else
                        {
                            if (!preventChangeIfFunctionIsAccurate || (preventChangeIfFunctionIsAccurate && type.Function != WallFunction.Exterior))
                                newTypeName = GetNewWallTypeNameForCreation(type, true);
                        }

                        // A null name means the current type already fits and the wall is left
                        // alone.
                        if (newTypeName is null)
                            continue;

                        // Looks the type up by name first, so repeated runs reuse the same
                        // converted type instead of duplicating it again.
                        WallType newType = doc.GetFirstElementOfType<WallType>(newTypeName);

                        if (newType is null)
                        {
                            using (SubTransaction st = new(doc))
                            {
                                _ = st.Start();
                                newType = type.Duplicate(newTypeName) as WallType;

                                if (isWallADividingLine == true)
                                {
                                    newType.Function = WallFunction.Interior;
                                }
                                else
                                {
                                    newType.Function = WallFunction.Exterior;
                                }
                                _ = st.Commit();
                            }

                            if (newType is null)
                                continue;
                            // Registered so the finish steps that follow find the new type and reuse their finished copies of it.
                            (app.Retriever as RevitDataRetriever)?.AddWallTypeData(new MelriZa.Model.WallTypeData(newType, newType.GetCompoundStructure()));
                        }

                        // Each wall type change gets its own sub-transaction, so a failure here is
                        // logged by the catch and the loop continues with the next wall.
                        using (SubTransaction st = new(doc))
                        {
                            _ = st.Start();
                            _ = wall.ChangeTypeId(newType.Id);
                            _ = st.Commit();
                        }
                        _ = wallTypeIdValuesCreated.Add(newType.Id.GetValue());
                    }
                    catch (Exception ex)
                    {
                        app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Duplicate and Change Wall Type", ex.Message, ex.StackTrace));
                    }
                }

                _ = t.Commit();
            }
        }

        /// <summary>
        /// Allows or disallows joins at both ends (0 and 1) of every wall in a single transaction.
        /// A failure preprocessor accepts the disjoint-join warning so the commit is not blocked by
        /// it. When joins are allowed and mitering is requested, miter joins are applied afterwards
        /// through ApplyJoinType, which alone uses changeOrder.
        /// </summary>
        void JoinWallsCreatedFromLines(ICollection<Wall> walls, bool changeOrder, bool isJoinEndAllowed, bool isMiterJoinAllowed)
        {
            List<FailureHandler> warnings = [];

            Document doc = app.GetDocument();

            if (isJoinEndAllowed)
            {
                using (Transaction t = new(doc, "Allow Join Transaction"))
                {
                    _ = t.Start();
                    FailureHandlingOptions failureOptions = t.GetFailureHandlingOptions();
                    List<string> acceptableWarnings = [FailureIds.JoiningDisjointWarn];
                    FailureHandler warning = new(null, acceptableWarnings, null);
                    warnings.Add(warning);
                    failureOptions.SetFailuresPreprocessor(warning);
                    t.SetFailureHandlingOptions(failureOptions);

                    foreach (Wall wall in walls)
                    {
                        WallUtils.AllowWallJoinAtEnd(wall, 0);
                        WallUtils.AllowWallJoinAtEnd(wall, 1);
                    }
                    _ = t.Commit();
                }

                // Runs after the commit, so the ends are already joinable when the join type is
                // set.
                if (isMiterJoinAllowed)
                    ApplyJoinType(walls, TLJoinType.Miter, changeOrder);

            }
            else
            {
                using (Transaction t = new(doc, "Disallow Join Transaction"))
                {
                    _ = t.Start();
                    FailureHandlingOptions failureOptions = t.GetFailureHandlingOptions();
                    List<string> acceptableWarnings = [FailureIds.JoiningDisjointWarn];
                    FailureHandler warning = new(null, acceptableWarnings, null);
                    warnings.Add(warning);
                    failureOptions.SetFailuresPreprocessor(warning);
                    t.SetFailureHandlingOptions(failureOptions);

                    foreach (Wall wall in walls)
                    {
                        WallUtils.DisallowWallJoinAtEnd(wall, 0);
                        WallUtils.DisallowWallJoinAtEnd(wall, 1);
                    }
                    _ = t.Commit();
                }
            }
        }

        /// <summary>
        /// Inner-wall creation keeps one output list for each input group and merges only within
        /// it. Otherwise all groups are flattened and ordered as a single chain, and the result
        /// holds one list. Without continuous walls the items pass through unmerged.
        /// </summary>
        List<List<SingleWallCreationData>> GetAllFinalGroups(List<List<SingleWallCreationData>> wallsCreationGroups, bool isInnerWallsCreation, bool isCreateContinuousWalls)
        {
            List<List<SingleWallCreationData>> all = [];

            try
            {
                if (isInnerWallsCreation)
                {
                    foreach (List<SingleWallCreationData> group in wallsCreationGroups)
                    {
                        List<SingleWallCreationData> groupWallsFinalGroups = [];

                        if (isCreateContinuousWalls)
                        {
                            List<SingleWallCreationData> wallsConextualized = AdjustStartOfContinuousWallsCollection(group);
                            groupWallsFinalGroups = GetFinalGroups(wallsConextualized, true);
                        }
                        else
                        {
                            groupWallsFinalGroups = group;
                        }
                        all.Add(groupWallsFinalGroups);
                    }
                }
                else
                {
                    List<SingleWallCreationData> wallsFinalGroups = [];
                    List<SingleWallCreationData> wallsCombined = [.. wallsCreationGroups.SelectMany(g => g)];

                    if (isCreateContinuousWalls)
                    {
                        List<SingleWallCreationData> wallsCollectionOrdered = OrderWallGroupsByContinuousWalls(wallsCombined);
                        wallsFinalGroups = GetFinalGroups(wallsCollectionOrdered, false);
                    }
                    else
                    {
                        wallsFinalGroups = wallsCombined;
                    }
                    all.Add(wallsFinalGroups);
                }
            }
            catch (Exception ex)
            {
                app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Adjusting Continuous Walls", ex.Message, ex.StackTrace));
                // On any error the original grouping is returned and any partly built result is
                // discarded.
                return wallsCreationGroups;
            }

            return all;
        }

        /// <summary>
        /// Walks the items in order and folds each one into the previous item when both are lines
        /// with the same slant angle and wall type, lie on the same plan axis, and have near ends
        /// closer than wallTolerance. The merged item is the current one, with a combined curve and
        /// with the boundary ids of the item it absorbed.
        /// </summary>
        List<SingleWallCreationData> GetFinalGroups(List<SingleWallCreationData> wallsCreationGroup, bool areRoomCurves)
        {
            List<SingleWallCreationData> wallsCreationGroupFinal = [];

            for (int i = 0; i < wallsCreationGroup.Count; i++)
            {
                // Compares with the previous input item, whose curve may already be a merged line
                // because merging changes the item in place. This lets chains such as A, B, C
                // become one wall.
                if (i - 1 >= 0 && wallsCreationGroup[i].Curve != null && wallsCreationGroup[i - 1].Curve != null
                && (wallsCreationGroup[i].SlantAngle == wallsCreationGroup[i - 1].SlantAngle)
                && wallsCreationGroup[i].WallType?.Id?.GetValue() == wallsCreationGroup[i - 1].WallType?.Id?.GetValue()
                && wallsCreationGroup[i].Curve is Line && wallsCreationGroup[i - 1].Curve is Line
                && wallsCreationGroup[i].Curve.HasSameAxisInPlanView(wallsCreationGroup[i - 1].Curve, 0.1)
                && wallsCreationGroup[i].Curve.GetMinDistanceBetweenCurvesEnds(wallsCreationGroup[i - 1].Curve) < wallTolerance)
                {
                    Curve combined = null;
                    // Each iteration ends by appending exactly one item, the current one, so the
                    // last output entry is always input item i-1.
                    List<long> wallsJoinedIds = wallsCreationGroupFinal[wallsCreationGroupFinal.Count - 1].OriginalBoundaryIdValues;

                    if (areRoomCurves == false)
                    {
                        // For non-room curves, maxDist measures how far the pair strays from the
                        // combined line. Rounding to nine decimals keeps tiny floating-point noise
                        // from blocking a merge.
                        combined = wallsCreationGroup[i - 1].Curve.GetLineOutOfCurves(wallsCreationGroup[i].Curve, out double maxDist);

                        // Skip combine
                        if (Math.Round(maxDist, 9) > wallTolerance)
                        {
                            wallsCreationGroupFinal.Add(wallsCreationGroup[i]); // Just Add (wall to be created)
                            continue;
                        }
                        else
                        {
                            wallsCreationGroupFinal.RemoveAt(wallsCreationGroupFinal.Count - 1); // Remove Last to be Added (wall to be created)
                        }
                    }
                    else
                    {
                        // For room curves, the combined line runs from the previous item's start
                        // to the current item's end. Pairs whose start and end already coincide
                        // are not merged.
                        if (!(wallsCreationGroup[i - 1].Curve.GetEndPoint(0).IsAlmostEqualTo(wallsCreationGroup[i].Curve.GetEndPoint(1))))
                        {
                            wallsCreationGroupFinal.RemoveAt(wallsCreationGroupFinal.Count - 1); // Remove Last to be Added (wall to be created)
                            combined = Line.CreateBound(wallsCreationGroup[i - 1].Curve.GetEndPoint(0), wallsCreationGroup[i].Curve.GetEndPoint(1));
                        }
                    }

                    if (combined is not null)
                    {
                        if (wallsJoinedIds != null)
                            wallsCreationGroup[i].OriginalBoundaryIdValues?.AddRange(wallsJoinedIds);

                        wallsCreationGroup[i].Curve = combined;
                    }

                }
                wallsCreationGroupFinal.Add(wallsCreationGroup[i]);
            }
            return wallsCreationGroupFinal;
        }
    }
}
