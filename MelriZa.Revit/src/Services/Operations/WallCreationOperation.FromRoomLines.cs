/*
 * Creates Revit walls along the checked boundary lines of the given room items, all inside one
 * transaction group that is merged into a single undo step at the end. Each room that has checked
 * boundary groups gets its own transaction. In it, existing boundary walls are collected as
 * dividing walls, lines already converted for an earlier room reuse that wall, and the remaining
 * lines become new walls. After all rooms, the converted lines and any walls the failure handler
 * marked as disposable are deleted. The surviving new walls are then joined, set to core
 * centerline and optionally retyped by function. State shared across rooms lives in the failure
 * handler, finishingsManager.DividingWallIds and the collinear map.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services.Host;
using MelriZa.Extensions;
using MelriZa.Extensions.Data;
using MelriZa.Factory;
using MelriZa.Model;
using MelriZa.Model.Data;
using MelriZa.Model.Dtos.Base;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Tree.Items;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Constants;
using MelriZa.Resources.Strings;
using MelriZa.Services.Lists;
using MelriZa.Utils;

namespace MelriZa.Services.Operations
{
    internal partial class WallCreationOperation<T> where T : BimListItem<T>, IListItem<T>, new()
    {
        /// <summary>
        /// Returns the wall finish items when setFinishesForCreatedWalls is true, otherwise the
        /// room items that ended up with at least one wall child. listService may be null, since
        /// every call on it is null-conditional.
        /// </summary>
        private ObservableCollection<T> P_CreateWallsFromRoomLines(ICollection<T> roomItemsWithCheckedBoundaries, IWallsCreationData operationData, bool setFinishesForCreatedWalls, ListControlCoreService<T> listService)
        {
            // The progress total grows by the room count, and every room, skipped or not, adds
            // exactly one increment, either on the skip path or at the end of the loop body.
            listService?.ProgressIncrementUpdate(roomItemsWithCheckedBoundaries.Count);
            var doc = app.GetDocument();
            // One handler is attached to every per-room transaction, so its ConflictingIds and
            // failure string can be read after the room loop and once more before returning.
            var _failureHandler = new FailureHandler();
            var roomItemsWithWallsInBoundaries = new ObservableCollection<T>();
            var revitWallsCreationData = operationData.GetRevitClass((app.Retriever as RevitDataRetriever)!);
            using (TransactionGroup transGroup = new(doc, TransactionStrings.CreateWallsFromRoomLines))
            {
                transGroup.Start();
                List<Wall> newlyCreatedWalls = new();
                // Reset on each call so divider ids from an earlier run do not carry over; it
                // collects existing boundary walls, collinear reuse targets and failure-prevailing
                // walls.
                finishingsManager.DividingWallIds = new HashSet<long>();
                // Maps a boundary line element id to the new wall built from it, so a later room
                // sharing that line marks it as a divider instead of building a second wall.
                Dictionary<long, long> collinearWallIdsForDivision = new();
                // Deletion of converted lines is deferred until all rooms are done, because later
                // rooms still look up the same line elements by id.
                List<ElementId> recreatableWallElementsToDeleteIds = new();
                foreach (var roomItem in roomItemsWithCheckedBoundaries)
                {
                    ElementData<Room>? data = roomItem.GetElementData<T, Room>(doc);
                    Room? room = data?.Element;
                    if (room is null || !room.IsValidObject)
                    {
                        listService?.ProgressIncrement(1);
                        continue;
                    }
                    var boundaryGroups = finishingsManager.GetCheckedBoundaryGroupsForRoom(roomItem.IdValue);
                    // Children is replaced, so a room item lists only the walls found or created
                    // in this call.
                    roomItem.Children = new List<T>();
                    HashSet<Wall?> wallsCreated = new();
                    if (boundaryGroups != null && boundaryGroups.Count > 0)
                    {
                        using (Transaction wallCreationTrans = new(doc, "Create Walls Operation"))
                        {
                            wallCreationTrans.Start();
                            FailureHandlingOptions options = wallCreationTrans.GetFailureHandlingOptions();
                            options.SetFailuresPreprocessor(_failureHandler);
                            wallCreationTrans.SetFailureHandlingOptions(options);
                            // Both lists are reassigned before any wall of this room is created,
                            // so each room's commit is handled with the same two failure ids.
                            _failureHandler.ExceptionalDescriptionIds = new List<string>(1) { FailureIds.WallRoomSeparationOverlap };
                            _failureHandler.ReturnFailingsIdsDescriptionIds = new List<string>(1) { FailureIds.WallsOverlap };
                            List<long> processedBoundaryIdsToRemove = new();

                            foreach (var boundaryGroup in boundaryGroups)
                            {
                                try
                                {
                                    // A boundary that is already a wall gets no new wall. Its id
                                    // is recorded as a divider, and for RoomItem rooms the
                                    // existing wall is still added as a child, so the room counts
                                    // as having walls.
                                    if (boundaryGroup.IsWallElement)
                                    {
                                        finishingsManager.DividingWallIds.Add(boundaryGroup.ElementIdValue);
                                        if (roomItem is RoomItem)
                                        {
                                            var wall = doc.GetElement(boundaryGroup.ElementIdValue.NewElementId()) as Wall;
                                            if (wall != null)
                                            {
                                                roomItem.Children.Add(wall.CreateItem<T>());
                                            }
                                        }

                                        continue;
                                    }

                                    // The line was already turned into a wall for an earlier room.
                                    // The group is flagged as a wall element, and the new wall's
                                    // id, not the line's, is recorded as a divider.
                                    if (collinearWallIdsForDivision.Keys.Contains(boundaryGroup.ElementIdValue))
                                    {
                                        boundaryGroup.IsWallElement = true;
                                        finishingsManager.DividingWallIds.Add(collinearWallIdsForDivision[boundaryGroup.ElementIdValue]);
                                        continue;
                                    }
                                    Curve? curve = null;
                                    // The reversed curve flips which side the new wall faces
                                    // relative to the room; a missing RoomCurve passes null on to
                                    // the creation data.
                                    curve = boundaryGroup.RoomCurve?.CreateReversed();
                                    var data2 = revitWallsCreationData.CreateSingleCreationData(curve, revitWallsCreationData.WallType, room.Level, data, null, roomItem.IdValue);
                                    Wall? newWall = null;
                                    // The wall is non-structural and unflipped, and it takes the
                                    // height and base offset computed into data2.
                                    newWall = Wall.Create(doc, data2.Curve, data2.WallType.Id, data2.LevelId, data2.ProperHeight, data2.BaseOffset, false, false);
                                    if (newWall != null)
                                    {
                                        // For walls locked to a top level, the top constraint is
                                        // set to that level and the top offset is applied.
                                        // Otherwise only the unconnected height's global parameter
                                        // is attempted, with no fallback value.
                                        if (data2.IsLockedToTopLevel && data2.TopLevel != null)
                                        {
                                            var topConstraintParam = newWall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE);
                                            if (topConstraintParam != null && !topConstraintParam.IsReadOnly)
                                            {
                                                topConstraintParam.Set(data2.TopLevel.Id);
                                            }
                                            // Also applies to the height offset of the wall.
                                            var topOffsetParam = newWall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET);
                                            // The raw HeightOffset is written only when the global
                                            // parameter could not be assigned (or the parameter is
                                            // missing) and the parameter is writable.
                                            if (!(topOffsetParam?.TryToAssignGlobalValue(data2.HeightOffsetGlobalParamId) ?? false) && topOffsetParam != null && !topOffsetParam.IsReadOnly)
                                            {
                                                topOffsetParam.Set(data2.HeightOffset);
                                            }
                                        }
                                        else
                                        {
                                            newWall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM)?.TryToAssignGlobalValue(data2.HeightOffsetGlobalParamId);
                                        }

                                        // Base offset set for the wall.
                                        newWall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET)?.TryToAssignGlobalValue(data2.BaseOffsetGlobalParamId);

                                        wallsCreated.Add(newWall);
                                        // A line is queued for deletion only after its wall was
                                        // created, so boundaries that threw stay in the model.
                                        processedBoundaryIdsToRemove.Add(boundaryGroup.ElementIdValue);
                                        var wallData = new ElementData<HostObject>(newWall, null, null);
                                        if (doc.GetElement(boundaryGroup.ElementIdValue.NewElementId()) is ModelCurve modelCurve)
                                        {
                                            // Example: a 5.0 ft line, a 5.0 ft wall location curve
                                            // and tolerance t > 0 give 5.0 < 5.0 + t, which
                                            // records the pair. If the wall length is null, the
                                            // lifted comparison is false and nothing is recorded.
                                            var boundLength = ((LocationCurve)modelCurve.Location).Curve.Length;
                                            var wallLength = GeometryUtils.GetLocationCurve(wallData, doc)?.Length;
                                            var tolerance = wallTolerance;
                                            if (boundLength < wallLength + tolerance)
                                            {
                                                collinearWallIdsForDivision.Add(boundaryGroup.ElementIdValue, newWall.Id.GetValue());
                                            }
                                        }

                                        roomItem.Children.Add(newWall.CreateItem<T>());
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // The exception is logged and the loop moves on to the next
                                    // boundary; the room's transaction still commits whatever
                                    // walls succeeded.
                                    app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Create Wall For Rooms By Lines", ex.Message, ex.StackTrace));
                                }
                            }
                            if (processedBoundaryIdsToRemove?.Count > 0)
                            {
                                recreatableWallElementsToDeleteIds.AddRange(processedBoundaryIdsToRemove.Select(i => i.NewElementId()).ToList());
                            }

                            // Update combo/tree view
                            if (roomItem.Children?.Count > 0)
                            {
                                // A room is returned even if its children are only existing
                                // boundary walls added for RoomItem rooms.
                                roomItemsWithWallsInBoundaries.Add(roomItem);
                            }

                            // The failure handler runs during this commit, and overlap failures
                            // may delete walls created above.
                            wallCreationTrans.Commit();
                        }
                    }

                    if (wallsCreated.Count > 0)
                    {
                        // IsValidObject drops walls that failure handling removed during the
                        // commit.
                        newlyCreatedWalls.AddRange(wallsCreated.Where(w => w != null && w.IsValidObject));
                    }

                    listService?.ProgressIncrement(1);
                }

                // Conflicts are reconciled only when at least one line produced a wall in this
                // call.
                if (recreatableWallElementsToDeleteIds?.Count > 0)
                {
                    if (_failureHandler.ConflictingIds?.Count > 0)
                    {
                        // Each conflict pairs a prevailing wall that is kept with a disposable
                        // wall that is deleted.
                        var allFailuresPrevailingIds = _failureHandler.ConflictingIds.Select(c => c.PrevailingId.GetValue()).ToList();
                        var overlappingDisposableWallsIds = _failureHandler.ConflictingIds.Select(c => c.DisposableId).ToList();
                        List<Wall> newlyCreatedDisposableWallsRemoved = new();
                        foreach (var newlyCreatedWall in newlyCreatedWalls)
                        {
                            if (overlappingDisposableWallsIds.Contains(newlyCreatedWall.Id))
                            {
                                roomItemsWithWallsInBoundaries.RemoveItemsFromCollectionByPropertyValue(nameof(BaseObject.IdValue), newlyCreatedWall.Id.GetValue(), false, false, 1);
                                newlyCreatedDisposableWallsRemoved.Add(newlyCreatedWall);
                            }
                        }

                        // Removing wall items that have already been disposed from the major collection.
                        if (newlyCreatedDisposableWallsRemoved.Count > 0)
                        {
                            // Disposable walls are removed before joining and location-line
                            // changes, which would otherwise run on deleted elements.
                            newlyCreatedWalls.RemoveRange(newlyCreatedDisposableWallsRemoved);
                        }

                        // Updating divider walls to replace items that could have been deleted within a prior operation for a room as a divisor. The walls encapsulate a bigger area now.
                        finishingsManager.DividingWallIds.AddRange(allFailuresPrevailingIds);

                        // Adding the disposable walls that need to be deleted to the major deletable elements collection.
                        recreatableWallElementsToDeleteIds.AddRange(overlappingDisposableWallsIds);
                    }

                    // Converted lines and disposable walls are deleted in one call after all room
                    // transactions have committed.
                    GeometryUtils.DeleteElementsById(doc, recreatableWallElementsToDeleteIds, true);
                }

                // Joining walls created from room lines.
                if (newlyCreatedWalls.Count > 0)
                {
                    // Joining happens after the deletions, so only walls that remain in the model
                    // are joined.
                    JoinWallsCreatedFromLines(newlyCreatedWalls, true, revitWallsCreationData.IsJoinEndAllowed, revitWallsCreationData.IsMiterJoinAllowed);
                }

                // Changing the location lines of the walls created from room lines if any.
                using (Transaction locationLineTransaction = new Transaction(doc, "Change Walls Location Line"))
                {
                    locationLineTransaction.Start();
                    foreach (Wall newlyCreatedWall in newlyCreatedWalls)
                    {
                        try
                        {
                            // A failure on one wall is logged and does not stop the location line
                            // being set on the others.
                            newlyCreatedWall.get_Parameter(BuiltInParameter.WALL_KEY_REF_PARAM)?.Set((int)WallLocationLine.CoreCenterline);
                        }
                        catch (Exception ex)
                        {
                            app.ExceptionHandler?.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Location Line Setting", ex.Message, ex.StackTrace));
                        }
                    }

                    locationLineTransaction.Commit();
                }

                // Retyping is skipped only when the data is lines-specific and
                // AdjustWallTypeToFunction is false; any other operation data always retypes.
                if (!(operationData is IWallsByLinesCreationData linesData) || linesData.AdjustWallTypeToFunction)
                {
                    // Changing the wall type according to the wall function if any.
                    ChangeWallTypeByFunction(newlyCreatedWalls);
                }

                // Assimilate merges the per-room, join, location-line and retype transactions into
                // one undoable step.
                transGroup.Assimilate(); // Commits.
            }

            var wallItemsWithFinishes = new ObservableCollection<T>();
            // Finishes are computed after the group is committed and use every checked room, not
            // just those that received walls, with a computation height of 0 mm.
            if (setFinishesForCreatedWalls && roomItemsWithWallsInBoundaries.Count > 0)
            {
                IDataRetriever? dataRetriever = null;
                var wallFinishesCreationData = new WallFinishesCreationData()
                {
                    TargetSide = operationData.TargetSide,
                    ComputationHeightParam = ParamsFactory.CreateMillimeterParam(ref dataRetriever, 0)
                };
                wallItemsWithFinishes = finishingsManager.SetBoundaryFinishingsForRooms(roomItemsWithCheckedBoundaries, wallFinishesCreationData, listService: listService);
            }

            // Reports whatever failure text the shared handler gathered during the commits.
            listService?.UpdateIncomingMessage(_failureHandler?.GetFailureString());
            return setFinishesForCreatedWalls ? wallItemsWithFinishes : roomItemsWithWallsInBoundaries;
        }
    }
}
