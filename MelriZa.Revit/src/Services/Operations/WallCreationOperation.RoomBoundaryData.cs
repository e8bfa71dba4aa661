using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Enums.Host;
using MelriZa.Extensions;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;
using Element = Autodesk.Revit.DB.Element;
using MelriZa.Utils;
using MelriZa.Model;

namespace MelriZa.Services.Operations;

/// <summary>
/// Class to handle all wall creation operations
/// </summary>
internal partial class WallCreationOperation<T> where T : BimListItem<T>, IListItem<T>, new()
{
    /// <summary>
    /// Applies the specified join type to a list of walls.
    /// </summary>
    /// <param name="walls">The list of walls to apply the join type to.</param>
    /// <param name="joinType">The join type to apply.</param>
    /// <param name="changeOrder">Whether to change the order of the walls.</param>
    private void ApplyJoinType(ICollection<Wall> walls, TLJoinType joinType, bool changeOrder)
    {
        var doc = app.GetDocument();

        // All join edits run in one transaction named from the resource strings. It is committed
        // at the end even when some walls failed and were only logged.
        using (var t = new Transaction(doc, TransactionStrings.ChangeWallsJoinType))
        {
            t.Start();

            var editedWalls = new List<Wall>();

            // This sub-transaction is committed before any joins are read, so the
            // get_ElementsAtJoin calls below see wall ends that are already allowed to join.
            using (SubTransaction st = new(doc))
            {
                // necessary to allow wall joins
                st.Start();
                foreach (var wall in walls)
                {
                    // Walls whose document is linked are left out of this step only; the loop
                    // below still visits them.
                    if (wall.Document.IsLinked) continue;
                    WallUtils.AllowWallJoinAtEnd(wall, 0);
                    WallUtils.AllowWallJoinAtEnd(wall, 1);
                }
                st.Commit();
            }

            foreach (var wall in walls)
            {
                var isEdited = false;
                try
                {
                    // The cast assumes the wall has a curve location. A wall without one throws,
                    // and the catch below logs it and moves on to the next wall.
                    var locationCurve = (LocationCurve)wall.Location;
                    var startPoint = locationCurve.Curve.GetEndPoint(0);
                    var endPoint = locationCurve.Curve.GetEndPoint(1);
                    // End index 0 is the start and 1 is the end of the location curve. The walls
                    // joined at each end are collected into lists so they can be reordered.
                    var connectedToStart = locationCurve.get_ElementsAtJoin(0).OfType<Wall>().ToList();
                    var connectedToEnd = locationCurve.get_ElementsAtJoin(1).OfType<Wall>().ToList();
                    // With exactly two joined walls, the end only gets the join type. With more
                    // than two, it is handled only when changeOrder is true, and with fewer
                    // nothing happens. TLJoinType is cast to JoinType by numeric value, so both
                    // enums must keep matching values.
                    if (connectedToStart.Count == 2)
                    {
                        locationCurve = (LocationCurve)wall.Location;
                        locationCurve.set_JoinType(0, (JoinType)joinType);
                    }
                    else if (changeOrder && connectedToStart.Count() > 2)
                    {
                        // Walls already recorded as edited are left out of the candidates, so they
                        // are not moved to the front at later junctions. If two or fewer
                        // candidates remain, this end is not touched.
                        var wallsToChange = connectedToStart.Where(w => !editedWalls.Any(e => e.Id.GetValue() == w.Id.GetValue())).Select(w => new WallConnectionInfo(w, startPoint)).ToList();
                        if (wallsToChange.Count > 2)
                        {
                            locationCurve.set_JoinType(0, (JoinType)joinType);
                            foreach (var info in wallsToChange)
                            {
                                info.SetConnectingWalls(wallsToChange);
                                info.SetOpposingWall();
                            }
                            // Each candidate is linked to the other candidates and to its opposing
                            // wall. Then the two with the largest GreaterDistance are picked to
                            // head the join order; for example, candidates A, B, C with 1, 5 and 3
                            // give B then C.
                            var wallsOrdered = wallsToChange.OrderByDescending(c => c.GreaterDistance).Take(2).Select(c=>c.Wall).ToList();
                            // The joined list is rewritten only when the picked pair is not
                            // already the first two candidates, in either order. With A, B, C
                            // above, the first two are A and B, so B and C are moved to the front
                            // and the new array is set on this end.
                            if (!((wallsOrdered[0].Id.GetValue() == wallsToChange[0].Wall.Id.GetValue() && wallsOrdered[1].Id.GetValue() == wallsToChange[1].Wall.Id.GetValue())
                                || (wallsOrdered[0].Id.GetValue() == wallsToChange[1].Wall.Id.GetValue() && wallsOrdered[1].Id.GetValue() == wallsToChange[0].Wall.Id.GetValue())))
                            {
                                connectedToStart.RemoveRange(wallsOrdered);
                                connectedToStart.InsertRange(0, wallsOrdered);
                                var eArray = new ElementArray();
                                foreach (var w in connectedToStart)
                                {
                                    eArray.Append(w);
                                }
                                locationCurve.set_ElementsAtJoin(0, eArray);
                            }
                            // The wall counts as edited whenever more than two candidates were
                            // found, even if the order was already right and nothing was
                            // rewritten.
                            isEdited = true;
                        }
                    }
                    // The end of the wall gets the same handling as its start, using end index 1
                    // and the end point.
                    if (connectedToEnd.Count == 2)
                    {
                        locationCurve = (LocationCurve)wall.Location;
                        locationCurve.set_JoinType(1, (JoinType)joinType);
                    }
                    else if(changeOrder && connectedToEnd.Count() > 2)
                    {
                        var wallsToChange = connectedToEnd.Where(w => !editedWalls.Any(e => e.Id.GetValue() == w.Id.GetValue())).Select(w => new WallConnectionInfo(w, endPoint)).ToList();
                        if (wallsToChange.Count > 2)
                        {
                            locationCurve.set_JoinType(1, (JoinType)joinType);
                            foreach (var info in wallsToChange)
                            {
                                info.SetConnectingWalls(wallsToChange);
                                info.SetOpposingWall();
                            }
                            var wallsOrdered = wallsToChange.OrderByDescending(c => c.GreaterDistance).Take(2).Select(c=>c.Wall).ToList();
                            if (!((wallsOrdered[0].Id.GetValue() == wallsToChange[0].Wall.Id.GetValue() && wallsOrdered[1].Id.GetValue() == wallsToChange[1].Wall.Id.GetValue())
                                || (wallsOrdered[0].Id.GetValue() == wallsToChange[1].Wall.Id.GetValue() && wallsOrdered[1].Id.GetValue() == wallsToChange[0].Wall.Id.GetValue())))
                            {
                                connectedToEnd.RemoveRange(wallsOrdered);
                                connectedToEnd.InsertRange(0, wallsOrdered);
                                var eArray = new ElementArray();
                                foreach (var w in connectedToEnd)
                                {
                                    eArray.Append(w);
                                }
                                locationCurve.set_ElementsAtJoin(1, eArray);
                            }
                            isEdited = true;
                        }
                    }
                }
                catch (Exception exc)
                {
                    // A failure on one wall is logged and does not stop the remaining walls. If
                    // the start end was edited before the failure, the wall is still recorded as
                    // edited.
                    app.ExceptionHandler.AppendToExceptionMessage(
                         MessageUtils.FormatErrorLogMessagePart(String.Empty, "Change Wall Join Type", exc.Message, exc.StackTrace));
                }
                if (isEdited)
                {
                    editedWalls.Add(wall);
                }
            }
            t.Commit();
        }
    }

    /// <summary>
    /// Generates a new wall type name for creation based on the given wall type and whether the wall is external or not.
    /// </summary>
    /// <param name="wallType">The wall type.</param>
    /// <param name="isExternal">Indicates whether the wall is external or not.</param>
    /// <returns>The new wall type name.</returns>
    private string GetNewWallTypeNameForCreation(WallType wallType, bool isExternal)
    {
        string typeName;
        // Only a suffix marks the kind: a type named "Basic 200" becomes "Basic 200-EXT+" for
        // external walls and "Basic 200-INT+" for internal ones.
        if (isExternal)
        {
            typeName = wallType.Name + "-EXT+";
        }
        else
        {
            typeName = wallType.Name + "-INT+";
        }
        return typeName;
    }

    /// <summary>
    /// Retrieves the boundary data for a single room item.
    /// </summary>
    /// <param name="roomItem">The room item.</param>
    /// <param name="wallsComputationHeight">The computation height for walls.</param>
    /// <returns>A list of BoundarySegment representing the room boundaries.</returns>
    private List<BoundarySegment> GetBoundaryDataForSingleRoom(T roomItem, double wallsComputationHeight)
    {
        var doc = app.GetDocument();
        // Callers get null for an item that is not a room, an invalid room, a room from a linked
        // document, or when an exception is caught below.
        List<BoundarySegment> roomBoundaries = null;
        try
        {
            if (roomItem.GetElement(doc) is not Room room || room?.IsValidObject != true || room?.Document?.IsLinked == true) return roomBoundaries;

            var levelElevation = room.Level.Elevation;

            var roomEdges = new List<IList<BoundarySegment>>();
            // Boundaries are measured at the finish faces of the bounding elements, and free
            // boundary faces are stored.
            var options = new SpatialElementBoundaryOptions
            {
                SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish,
                StoreFreeBoundaryFaces = true
            };
            var spatialGeometry = new SpatialElementGeometryCalculator(doc, options).CalculateSpatialElementGeometry(room);

            // These segments are captured before any height change, so their owner elements
            // describe the room as it stands in the model.
            var boundOwnerParameterValues = room.GetBoundarySegments(options).SelectMany(s=>s.ToList()).ToList();
            
            #region Change computation height before wall finishing data extraction to ensure boundaries on correct levels
            // The changed level height, deleted inserts and deleted boundary elements are all
            // undone by the rollback at the end. Only the segments read inside survive. Being a
            // sub-transaction, this needs a transaction already opened by the caller.
            using (SubTransaction st = new(doc))
            {
                st.Start();
                var newBoundariesIds = new HashSet<long>();
                // A positive height moves the level's room computation height before boundaries
                // are read. Zero or a negative value only removes inserts of walls near the room.
                if(wallsComputationHeight > 0)
                {
                    var roomBBox = room?.get_BoundingBox(doc.ActiveView); 
                    // Passing true makes the height change also remove wall inserts, so both
                    // branches end with inserts removed. The bounding box was taken before the
                    // change.
                    if (ChangeComputationHeightForWallsDataExtraction(room, wallsComputationHeight, true))
                    {
                        // The adjustment gets the owner elements of the segments read before the
                        // change and returns the ids of the boundary elements to keep. If the
                        // height change failed, the set stays empty and no boundaries are deleted.
                        var ownerElements = boundOwnerParameterValues?.Select(s => doc.GetElement(s.ElementId))?.ToList();
                        newBoundariesIds = AdjustWallsConstraintsAfterChangedComputationHeight(room, options, roomBBox, wallsComputationHeight, ownerElements, levelElevation);
                    }
                }
                else
                {
                    DeleteRoomWallsNestedObjects(room);
                }
                // Boundaries are read again because the room has regenerated with the new height
                // and without the removed inserts.
                roomEdges = room?.GetBoundarySegments(options)?.ToList();
                if (newBoundariesIds?.Count > 0)
                {
                    // Every bounding element whose id is not in the kept set is deleted. For
                    // example, boundaries owned by ids 10, 11 and 12 with a kept set of {10, 12}
                    // delete element 11.
                    var boundsIdsToDelete = roomEdges.SelectMany(b => b).Select(b => b.ElementId).Where(id => !newBoundariesIds.Contains(id.GetValue())).ToList();
                    if (boundsIdsToDelete?.Count > 0)
                    {
                        using (SubTransaction st2 = new(doc))
                        {
                            st2.Start();

                            try
                            {
                                // Deletion runs in its own sub-transaction, so a failed delete is
                                // logged and the outer work goes on.
                                doc.Delete(boundsIdsToDelete);
                            }
                            catch (Exception exc)
                            {
                                app.ExceptionHandler.AppendToExceptionMessage(
                                    MessageUtils.FormatErrorLogMessagePart(String.Empty, "Delete Intrusive Boundaries", exc.Message, exc.StackTrace));
                            }
                            
                            st2.Commit();
                        }
                        try
                        {
                            // Regeneration makes the room recompute its boundaries without the
                            // deleted elements. A failure here is ignored.
                            doc.Regenerate();
                        }
                        catch
                        {

                        }
                        roomEdges = room?.GetBoundarySegments(options).ToList();
                    }
                }
                // All boundary loops are flattened into one list, read before the rollback
                // restores the model.
                roomBoundaries = room?.GetBoundarySegments(options).SelectMany(s=>s).ToList();

                // Rolling back restores the level, walls and inserts, so the document is left as
                // it was before this method ran.
                st.RollBack();
            }
            #endregion
        }
        catch (Exception exc)
        {
            app.ExceptionHandler.AppendToExceptionMessage(
                MessageUtils.FormatErrorLogMessagePart(String.Empty, "General Room Finishing Data Building", exc.Message, exc.StackTrace));
        }
        return roomBoundaries;
    }

    /// <summary>
    /// Changes the computation height for extracting wall finishing data based on the specified room and wall computation height.
    /// </summary>
    /// <param name="room">The room for which the computation height needs to be changed.</param>
    /// <param name="wallsComputationHeight">The computation height for the walls.</param>
    /// <param name="deleteNestedObjects">Indicates whether to delete nested objects within the room's walls.</param>
    /// <returns>True if the computation height was successfully changed; otherwise, false.</returns>
    private bool ChangeComputationHeightForWallsDataExtraction(Room room, double wallsComputationHeight, bool deleteNestedObjects)
    {
        var doc = app.GetDocument();
        var changedHeight = false;
        using (SubTransaction st = new(doc))
        {
            st.Start();
            try
            {
                // The computation height belongs to the room's level, so the new value applies to
                // every room on that level. Parameter.Set takes the value in Revit internal units.
                var computationHeightParameter = room.Level.get_Parameter(BuiltInParameter.LEVEL_ROOM_COMPUTATION_HEIGHT);
                computationHeightParameter?.Set(wallsComputationHeight);
            }
            catch (Exception exc)
            {
                app.ExceptionHandler.AppendToExceptionMessage(
                    MessageUtils.FormatErrorLogMessagePart(String.Empty, "Change Computation Height", exc.Message, exc.StackTrace));
            }

            st.Commit();
        }
        try
        {
            // Regeneration lets the room recompute at the new height before its bounding box is
            // checked.
            doc.Regenerate();
        }
        catch
        {

        }

        // If the room has no bounding box in the active view after the change, the change counts
        // as failed. The height is set to 0.0, the document is regenerated, and false is returned.
        if (room?.get_BoundingBox(doc.ActiveView) is null)
        {
            using (SubTransaction st = new(doc))
            {
                st.Start();
                try
                {
                    room?.Level?.get_Parameter(BuiltInParameter.LEVEL_ROOM_COMPUTATION_HEIGHT)?.Set(0.0);
                }
                catch (Exception exc)
                {
                    app.ExceptionHandler.AppendToExceptionMessage(
                        MessageUtils.FormatErrorLogMessagePart(String.Empty, "Return Computation Height", exc.Message, exc.StackTrace));
                }
                st.Commit();
            }
            try
            {
                doc.Regenerate();
            }
            catch
            {

            }
        }
        else
        {
            changedHeight = true;
        }
        
        // Insert removal runs whether or not the height change succeeded.
        if (deleteNestedObjects)
        {
            DeleteRoomWallsNestedObjects(room);
        }
        
        return changedHeight;
    }

    /// <summary>
    /// Deletes the nested walls and inserts within a given room.
    /// </summary>
    /// <param name="room">The room object containing the walls to be deleted.</param>
    private void DeleteRoomWallsNestedObjects(Room room)
    {
        var doc = app.GetDocument();
        using (SubTransaction st = new(doc))
        {
            st.Start();
            // The room's bounding box in the active view sets the search area. Without one,
            // nothing is deleted and only the regeneration below runs.
            var roomBBox = room?.get_BoundingBox(doc.ActiveView);
            if (roomBBox is null)
            {
                st.RollBack();
            }
            else
            {
                // The filter compares axis-aligned boxes, so walls that merely pass near the room
                // can match as well as walls inside it.
                var outline = new Outline(roomBBox.Min, roomBBox.Max);
                var bBoxFilter = new BoundingBoxIntersectsFilter(outline);
                var nestedWalls = doc.GetElementsOfClass<Wall>().Where(e => bBoxFilter.PassesFilter(e))?.ToList();
                foreach (var wall in nestedWalls)
                {
                    try
                    {
                        // The arguments include rectangular openings and shadows, exclude embedded
                        // walls, and include shared embedded inserts. A failure on one wall is
                        // logged and the rest continue.
                        var inserts = wall.FindInserts(true, true, false, true);
                        doc.Delete(inserts);
                    }
                    catch (Exception exc)
                    {
                        app.ExceptionHandler.AppendToExceptionMessage(
                            MessageUtils.FormatErrorLogMessagePart(String.Empty, "Find Inserts", exc.Message, exc.StackTrace));
                    }
                }
                st.Commit();
            }
        }
        try
        {
            // Regeneration after the commit lets later boundary reads see the room without the
            // removed inserts.
            doc.Regenerate();
        }
        catch
        {

        }
    }
}
