/*
 * Orders wall creation data along shared plan axes so that walls meeting end to end are kept
 * together as chains, and deletes inserts hosted in selected walls. Both ordering methods first
 * sort straight walls into groups that share an axis in plan view.
 * OrderWallGroupsByContinuousWalls then calls GetContinuousWalls repeatedly to pull chains out of
 * each group. AdjustStartOfContinuousWallsCollection only rotates the whole list so that a chain
 * end comes first. Walls count as touching when their ends are closer than the class's
 * wallTolerance. DeleItemsWallsNestedObjects uses a SubTransaction, so it needs a Revit
 * transaction that the caller has already opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Extensions;
using MelriZa.Model.Data.Operation;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Utils;

namespace MelriZa.Services.Operations;


internal partial class WallCreationOperation<T> where T : BimListItem<T>, IListItem<T>, new()
{
    //if are more than 1 and align each other, align the connection so they dont enter in each other
    private List<SingleWallCreationData> AdjustStartOfContinuousWallsCollection(List<SingleWallCreationData> wallCreationGroups)
        {
            var lineWalls = wallCreationGroups.Where(w => w.Curve is Line);
            var notLineWalls = wallCreationGroups.Where(w => !(w.Curve is Line))?.ToList();
            
            // Each wall not yet grouped gathers the ungrouped straight walls on its plan axis,
            // within 0.1, into a new group. Groups therefore follow the order in which their first
            // wall appears.
            var axisGroups = new List<List<SingleWallCreationData>>();
            var orderedByAxis = new List<SingleWallCreationData>();
            foreach (var wallGroup in lineWalls)
            {
                if (!orderedByAxis.Contains(wallGroup))
                {
                    var lineWallsInSameAxis = lineWalls.Where(l =>
                        !orderedByAxis.Contains(l) && GeometryUtils.HasSameAxisInPlanView(l.Curve, wallGroup.Curve, 0.1)).ToList();
                    if (lineWallsInSameAxis?.Count > 0)
                    {
                        orderedByAxis.AddRange(lineWallsInSameAxis);
                        axisGroups.Add(lineWallsInSameAxis);
                    }
                }
               
            }

            SingleWallCreationData startWallGroup = null;
            foreach (var listOfGroups in axisGroups)
            {
                var areContinuous = false;
                for (int i = 0; i < listOfGroups.Count; i++)
                {
                    // The wall itself is among the walls whose ends lie within wallTolerance of
                    // its own ends. A count of two therefore marks a wall that touches exactly one
                    // other wall, which is an end of a chain.
                    var wallsRefDistance = listOfGroups.Where(lG => GeometryUtils.GetMinDistanceBetweenCurvesEnds(lG.Curve, listOfGroups[i].Curve) < wallTolerance)?.ToList();
                    if (wallsRefDistance?.Count == 2)
                    {
                        // If the wall after it in the group also touches it, this end wall becomes
                        // the start, and the search stops for all groups.
                        if (i + 1 < listOfGroups.Count && GeometryUtils.GetMinDistanceBetweenCurvesEnds(listOfGroups[i].Curve, listOfGroups[i+1].Curve) < wallTolerance)
                        {
                            //connected properly
                            areContinuous = false;
                            startWallGroup = listOfGroups[i];
                            break;
                        }
                        else if (listOfGroups.Count > 2 && wallsRefDistance.FirstOrDefault().Id == listOfGroups.FirstOrDefault().Id && wallsRefDistance.LastOrDefault().Id == listOfGroups.LastOrDefault().Id)
                        {
                            // In groups of three or more, the group is flagged when the touching
                            // walls are the group's first and last entries by Id.
                            areContinuous = true;
                        }
                    }
                }
                if(areContinuous)
                {
                    // The group's last wall moves to the front and becomes the start. This
                    // reorders only the axis group list, not wallCreationGroups.
                    var lastGroup = listOfGroups.LastOrDefault();
                    listOfGroups.Remove(lastGroup);
                    listOfGroups.Insert(0,lastGroup);
                    startWallGroup = listOfGroups.FirstOrDefault();
                }
                // The first group that yields a start ends the search.
                if (startWallGroup != null) break;
            }


            var finalList =
                new List<SingleWallCreationData>();
            if (startWallGroup != null)
            {
                var startWallGropIndex = wallCreationGroups.IndexOf(startWallGroup);
                finalList = new List<SingleWallCreationData>();
                // Rotates the list so the start comes first and the relative order is kept. For
                // [A, B, C, D] with start C at index 2, restOfList is [D], preIndexList is [A, B]
                // and the result is [C, D, A, B].
                var restOfList = wallCreationGroups.GetRange(startWallGropIndex + 1 , wallCreationGroups.Count - (startWallGropIndex + 1));
                var preIndexList = wallCreationGroups.GetRange(0, startWallGropIndex);

                if(startWallGroup != null)
                    finalList.Add(startWallGroup);
                if (restOfList?.Count > 0)
                    finalList.AddRange(restOfList);
                if (preIndexList?.Count > 0)
                    finalList.AddRange(preIndexList);
            }
            else finalList = wallCreationGroups;

            // When no start was found, the input list itself is returned, not a copy.
            return finalList;
        }

        private List<SingleWallCreationData> OrderWallGroupsByContinuousWalls(List<SingleWallCreationData> wallsCreationGroup)
        {
            var lineWalls = wallsCreationGroup.Where(w => w.Curve is Line);
            var notLineWalls = wallsCreationGroup.Where(w => !(w.Curve is Line))?.ToList();
            
            var axisGroups = new List<List<SingleWallCreationData>>();
            var orderedByAxisFlatGroup = new List<SingleWallCreationData>();
            foreach (var lineWall in lineWalls)
            {
                if (!orderedByAxisFlatGroup.Contains(lineWall))
                {
                    var lineWallsInSameAxis = lineWalls.Where(l =>
                        !orderedByAxisFlatGroup.Contains(l) && GeometryUtils.HasSameAxisInPlanView(l.Curve, lineWall.Curve, 0.1)).ToList();
                    if (lineWallsInSameAxis?.Count > 0)
                    {
                        orderedByAxisFlatGroup.AddRange(lineWallsInSameAxis);
                        axisGroups.Add(lineWallsInSameAxis);
                    }
                }
            }


            var finalList = new List<SingleWallCreationData>();
            foreach (var axisGroup in axisGroups)
            {
                // Returns one chain that begins at an end wall, or an empty list when no wall in
                // the group touches exactly one other wall.
                var continuousWalls = GetContinuousWalls(axisGroup);
                var wallsInSameFamilySymbol = new List<SingleWallCreationData>();
                var unLinkedWalls = new List<SingleWallCreationData>();


                if (continuousWalls?.Count > 0)
                {
                    var continuousWallsIds = continuousWalls.Select(g => g.Id).ToList();
                    wallsInSameFamilySymbol = axisGroup.Where(g => !continuousWallsIds.Contains(g.Id)).ToList();
                    // Keeps pulling further chains out of the walls not yet chained. The list is
                    // cleared before each check, so the loop ends as soon as a call finds no
                    // chain, and the remaining walls stay unlinked.
                    while (wallsInSameFamilySymbol?.Count > 0)
                    {
                        var newlyLinkedWalls = GetContinuousWalls(wallsInSameFamilySymbol);
                        wallsInSameFamilySymbol.Clear();
                        if (newlyLinkedWalls?.Count > 0)
                        {
                            continuousWalls.AddRange(newlyLinkedWalls);
                            continuousWallsIds = continuousWalls.Select(g => g.Id).ToList();
                            wallsInSameFamilySymbol =  axisGroup.Where(g => !continuousWallsIds.Contains(g.Id)).ToList();
                        }
                    }
                }

                unLinkedWalls = null;
                if (continuousWalls?.Count > 0)
                {
                    var continuousWallsIds = continuousWalls.Select(g => g.Id).ToList();
                    // For each axis group, the output lists every chain in the order found, then
                    // the walls that joined no chain. A group with no chain at all is added in its
                    // original order.
                    unLinkedWalls = axisGroup.Where(g => !continuousWallsIds.Contains(g.Id)).ToList();
                    finalList.AddRange(continuousWalls);
                    if (unLinkedWalls?.Count > 0)
                    {
                        finalList.AddRange(unLinkedWalls);
                    }
                }
                else finalList.AddRange(axisGroup);
            }

            // Curved and other non-line walls are never grouped or chained. They go to the end in
            // their input order.
            if (notLineWalls?.Count > 0)
            {
                finalList.AddRange(notLineWalls);
            }

            return finalList;
        }

        private List<SingleWallCreationData> GetContinuousWalls(List<SingleWallCreationData> wallsInSameAxis)
    {
        var continuousWalls = new List<SingleWallCreationData>();
        SingleWallCreationData refWall = null;


        // The start is the first wall whose touching set, counting itself, has exactly two
        // members, so it sits at one end of a chain. A lone wall touches only itself and never
        // starts a chain, which gives an empty result.
        for (int i = 0; i < wallsInSameAxis.Count; i++)
        {
            var wallsRefDistance = wallsInSameAxis.Where(lG => GeometryUtils.GetMinDistanceBetweenCurvesEnds(lG.Curve, wallsInSameAxis[i].Curve) < wallTolerance)?.ToList();
            if (wallsRefDistance?.Count == 2)
            {
                refWall =  wallsInSameAxis[i];
                continuousWalls.Add(refWall);
                break;
            }
        }
        
        if (refWall != null)
        {
            SingleWallCreationData nextWall = null;
            var wallsConnectedToRef = wallsInSameAxis.Where(lG =>  GeometryUtils.GetMinDistanceBetweenCurvesEnds(lG.Curve, refWall.Curve) < wallTolerance)?.ToList();
            if (wallsConnectedToRef?.Count > 0)
            {
                // The ref wall touches exactly one other wall, so excluding its own Id leaves that
                // neighbour.
                nextWall = wallsConnectedToRef.FirstOrDefault(c => c.Id != refWall.Id);
                continuousWalls.Add(nextWall);
            }

            var previewsWall = refWall;

            
            // Walks along the chain. Each step looks for a wall that touches the current one and
            // whose Id differs from both the current and the previous wall, so the walk never
            // steps back. For touching walls A–B–C, the walk goes A, B, C and stops at C because
            // only B touches it.
            while (nextWall != null)
            {
                var currentWall = nextWall.Clone(true);
                nextWall = null;
                var wallsConnectedInSameAxis = wallsInSameAxis.Where(lG =>  GeometryUtils.GetMinDistanceBetweenCurvesEnds(lG.Curve, currentWall.Curve) < wallTolerance)?.ToList();
                if (wallsConnectedInSameAxis?.Count > 0)
                {
                    nextWall = wallsConnectedInSameAxis.Where(c => c.Id != currentWall.Id && c.Id != previewsWall.Id).FirstOrDefault();
                    if (nextWall != null)
                    {
                        continuousWalls.Add(nextWall);
                    }

                    previewsWall = currentWall.Clone(true);
                }
                
            }

        }

        return continuousWalls;
    }

    private void DeleItemsWallsNestedObjects(ICollection<T> selectedBoundaryItems)
    {
        Document doc = app.GetDocument();

        // All deletions are grouped in one SubTransaction inside the caller's open transaction and
        // committed together.
        using (var t = new SubTransaction(doc))
        {
            t.Start();

            foreach (var w in selectedBoundaryItems.Select(i => i.GetElement(doc)).Where(e => e is Wall).Select(e => e as Wall))
            {
                // A failure on one wall is logged and the loop goes on to the next wall.
                try
                {
                    // Collects the rectangular openings, shadows and shared embedded inserts
                    // hosted by the wall, but not embedded walls.
                    var allNestedObjects = w?.FindInserts(true, true, false, true);
                    doc.Delete(allNestedObjects);
                }
                catch (Exception e)
                {
                    app.ExceptionHandler.AppendToExceptionMessage(
                        MessageUtils.FormatErrorLogMessagePart(string.Empty, "Find Wall Inserts", e.Message, e.StackTrace));
                }
            }

            t.Commit();
        }

        try
        {
            // Regenerates so the model reflects the deletions before later steps. Any regeneration
            // error is swallowed.
            doc.Regenerate();
        }
        catch
        {
            //ignore
        }
    }
}
