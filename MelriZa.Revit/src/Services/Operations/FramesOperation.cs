/*
 * Creates wall-hosted family instances (frames) in the active Revit document and edits existing
 * ones by mirroring, flipping and moving them. Each public method forwards to a private P_ method.
 * The creation paths turn wall items, or walls the user picks, into SingleFrameCreationData and
 * pass that list to InsertFrames or InsertMultipleFrames. Those two methods make all model changes
 * inside one transaction group and return one item per host wall, with that wall's frames as its
 * children. Every model change runs in a Revit Transaction, and each insertion sits in a
 * SubTransaction so a failed insert is logged through the app's exception handler instead of
 * stopping the batch. Failures reported by Revit are gathered by FailureHandler instances and
 * passed to the list service as messages, and the list service also receives progress and
 * operation counts.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Extensions.Data;
using MelriZa.Filters;
using MelriZa.Model.Data;
using MelriZa.Model.Data.Operation;
using MelriZa.Model.Tree.Items;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Constants;
using MelriZa.Resources.Strings;
using MelriZa.Services.Lists;
using MelriZa.Utils;
using Document = Autodesk.Revit.DB.Document;
using Element = Autodesk.Revit.DB.Element;
using FamilyInstance = Autodesk.Revit.DB.FamilyInstance;
using Line = Autodesk.Revit.DB.Line;
using Structure = Autodesk.Revit.DB.Structure;
using Wall = Autodesk.Revit.DB.Wall;

namespace MelriZa.Services.Operations
{
    /// <summary>
    /// T is the list item type used both for incoming wall and frame items, which are resolved to
    /// elements with GetElement, and for the returned items, which are built with
    /// CreateItem&lt;T&gt;.
    /// </summary>
    internal class FramesOperation<T> : IFramesOperation<T> where T : BimListItem<T>, IListItem<T>, new()
    {
        /// <summary>
        /// Supplies the active document, UI document, 3D view, data retriever, state manager and
        /// exception handler used by every operation.
        /// </summary>
        private readonly IRevitApp _app;

        private readonly double _length100mm;


        public FramesOperation(IRevitApp app)
        {
            _app = app;
            Document? doc = app.GetDocument();

            // This is 100 mm in Revit internal units, computed once at construction; it stays 0
            // when no document is open at that moment.
            _length100mm = doc != null ? doc.ConvertMillimitersToRevitUnits(100) : 0;
        }

        /// <summary>
        /// The public entry points only forward to the private implementations. The list service
        /// may be null, in which case progress, counts and messages are skipped, since every use of
        /// it is null-conditional.
        /// </summary>
        public ObservableCollection<T> CreateFramesByFiltering(ICollection<T> wallItems, IFramesCreationData operationData, ListControlCoreService<T>? listService)
            => P_CreateFramesByFiltering(wallItems, operationData, listService);

        public ObservableCollection<T> CreateMultipleFramesByFiltering(ICollection<T> wallItems, IFramesCreationData operationData, ListControlCoreService<T>? listService)
            => P_CreateMultipleFramesByFiltering(wallItems, operationData, listService);

        public ObservableCollection<T> CreateFramesByPicking(IFramesCreationData operationData, ListControlCoreService<T>? listService)
            => P_CreateFramesByPicking(operationData, listService);

        public void MirrorFrames(ICollection<T> frameItems, ListControlCoreService<T>? listService)
            => P_MirrorFrames(frameItems, listService);

        public void FlipFrameByHand(ICollection<T> frameItems, ListControlCoreService<T>? listService)
            => P_FlipFrameByHand(frameItems, listService);

        public void FlipFrameByFace(ICollection<T> selectedFrameItems, ListControlCoreService<T>? listService)
            => P_FlipFrameByFace(selectedFrameItems, listService);

        public void MoveFrames(ICollection<T> selectedFrameItems, IFramesEditionData operationData, ListControlCoreService<T>? listService)
            => P_MoveFrames(selectedFrameItems, operationData, listService);



        /// <summary>
        /// Builds one SingleFrameCreationData per qualifying wall and lets InsertFrames place one
        /// frame on each. Items whose element is not a HostObject, or is a HostObject other than
        /// Wall or FaceWall, add nothing to the list.
        /// </summary>
        private ObservableCollection<T> P_CreateFramesByFiltering(ICollection<T> wallItems, IFramesCreationData operationData, ListControlCoreService<T>? listService)
        {
            Document? doc = _app.GetDocument();
            // The retriever comes from a cast and is null if the app's retriever is of another
            // type; it is passed on unchanged to the data conversion.
            RevitDataRetriever? retriever = _app.Retriever as RevitDataRetriever;

            // Converts the operation settings into the Revit-side object that produces per-wall
            // creation data.
            var revitData = operationData.GetRevitClass(retriever);

            List<SingleFrameCreationData> creationDataList = new();

            foreach (T item in wallItems)
            {
                if (item.GetElement(doc) is not HostObject wall)
                    continue;

                if (wall is Wall || wall is FaceWall)
                {
                    // Room items carry their own creation data, which provides the room used later
                    // to correct facing. Any other wall item uses the shared data. The placement
                    // mode gives the direction: toward the start, the offset is negative.
                    var data = item is RoomItem roomItem ? revitData.GetFramesCreationData(roomItem, retriever) : revitData;
                    // Example: with HorizontalOffset 0.5, mode FromEndToStart gives the wall an
                    // offset of -0.5, while mode FromStartToEnd gives it 0.5.
                    creationDataList.Add(data.CreateSingleCreationData(wall, data.PlacementMode is FramePlacementMode.FromCenterToStart or FramePlacementMode.FromEndToStart ? -data.HorizontalOffset : data.HorizontalOffset));
                }
            }

            var items = InsertFrames(creationDataList, listService);
            // The operation count is the number of frames, not walls, because each returned item
            // is a host wall whose Children are its frames. For example, 3 walls with 2 frames
            // each give 6, and a null result gives 0.
            listService?.SetOperationsCount(items?.SelectMany(i => i.Children).Count() ?? 0);
            return items ?? new ObservableCollection<T>();
        }

        /// <summary>
        /// Uses the same wall filtering as the single-frame path. Here every qualifying wall,
        /// including room items, gets data from the shared settings with no explicit offset
        /// argument, and InsertMultipleFrames spreads several frames along each wall.
        /// </summary>
        private ObservableCollection<T> P_CreateMultipleFramesByFiltering(ICollection<T> wallItems, IFramesCreationData operationData, ListControlCoreService<T>? listService)
        {
            Document? doc = _app.GetDocument();
            RevitDataRetriever? retriever = _app.Retriever as RevitDataRetriever;


            var revitData = operationData.GetRevitClass(retriever);

            List<SingleFrameCreationData> creationDataList = new();

            foreach (T item in wallItems)
            {
                if (item.GetElement(doc) is not HostObject wall)
                    continue;

                if (wall is Wall || wall is FaceWall)
                {
                    var data = revitData.CreateSingleCreationData(wall);
                    creationDataList.Add(data);
                }
            }

            var items = InsertMultipleFrames(creationDataList, listService);
            listService?.SetOperationsCount(items?.SelectMany(i => i.Children).Count() ?? 0);
            return items ?? new ObservableCollection<T>();
        }


        /// <summary>
        /// Lets the user pick walls interactively. The sign of the offset for each wall then
        /// depends on where the wall was clicked relative to its two end points.
        /// </summary>
        private ObservableCollection<T> P_CreateFramesByPicking(IFramesCreationData operationData, ListControlCoreService<T>? listService)
        {
            UIDocument? uiDoc = _app.GetUIDocument();
            RevitDataRetriever? retriever = _app.Retriever as RevitDataRetriever;

            var revitData = operationData.GetRevitClass(retriever);
            // The start-to-end and end-to-start modes measure from a wall end point; the other
            // modes take the opposite sign rule below.
            var isFromWallEndPoints = revitData.PlacementMode == FramePlacementMode.FromStartToEnd || revitData.PlacementMode == FramePlacementMode.FromEndToStart;

            // Moves focus to the host viewport before the selection prompt. The finally block
            // below returns focus whether or not picking succeeds.
            _app.StateManager.FocusOnHostViewport(MessageStrings.SelectWalls);

            var catFilter = new ElementsSelectionFilter(BuiltInCategory.OST_Walls, true);

            List<Reference>? references = null;

            try
            {
                // PickObjects throws when the user cancels the prompt. The empty catch then leaves
                // references null, which ends the method with an empty collection.
                references = uiDoc?.Selection.PickObjects(ObjectType.Element, catFilter, MessageStrings.SelectWalls).ToList();
            }
            catch { }
            finally
            { _app.StateManager.RestoreMainContainerFocus(); }

            if (references == null)
                return new ObservableCollection<T>();

            var creationDataList = new List<SingleFrameCreationData>();


            foreach (Reference reference in references)
            {
                // Each wall starts from the configured offset; only its sign can change.
                var horizontalOffset = revitData.HorizontalOffset;

                // Only elements that are valid Wall instances are processed; anything else is
                // skipped.
                if (uiDoc?.Document.GetElement(reference) is not Wall selectedWall || !selectedWall.IsValidObject)
                    continue;

                // Example for a wall from x=0 to x=10. In an end-point mode, a click at x=8 is 8
                // from end 0 and 2 from end 1, so the offset is negated. In a center mode, a click
                // at x=2 is 8 from end 1 and 2 from end 0, so it is negated as well.
                if (isFromWallEndPoints && reference.GlobalPoint.DistanceTo(selectedWall.GetEndPoint(0)) > reference.GlobalPoint.DistanceTo(selectedWall.GetEndPoint(1)) ||
                    !isFromWallEndPoints && reference.GlobalPoint.DistanceTo(selectedWall.GetEndPoint(1)) > reference.GlobalPoint.DistanceTo(selectedWall.GetEndPoint(0)))
                {
                    horizontalOffset = -revitData.HorizontalOffset;
                }

                var data = revitData.CreateSingleCreationData(selectedWall, horizontalOffset);
                creationDataList.Add(data);
            }


            var items = InsertFrames(creationDataList, listService);
            listService?.SetOperationsCount(items?.SelectMany(i => i.Children).Count() ?? 0);
            return items ?? new ObservableCollection<T>();
        }

        /// <summary>
        /// Mirrors each valid frame in one transaction, then flips the hands of the same frames in
        /// a separate transaction.
        /// </summary>
        private void P_MirrorFrames(ICollection<T> frameItems, ListControlCoreService<T>? listService)
        {
            Document? doc = _app.GetDocument();
            // The 3D view is passed to MirrorFrame, which needs it to compute the mirrored
            // position.
            View3D? view3D = _app.Get3DView();

            // The handler is installed as the transaction's failures preprocessor, so failures
            // raised at commit are recorded in it for reporting below.
            FailureHandler failureHandler = new();

            using (Transaction transaction = new(doc, TransactionStrings.MirrorFrames))
            {
                transaction.Start();

                FailureHandlingOptions failOpt = transaction.GetFailureHandlingOptions();
                failOpt.SetFailuresPreprocessor(failureHandler);
                transaction.SetFailureHandlingOptions(failOpt);

                foreach (var item in frameItems)
                {
                    // Skips items that do not resolve to a FamilyInstance that is still valid.
                    if (item.GetElement(doc) is not FamilyInstance frame || frame?.IsValidObject != true)
                        continue;

                    MirrorFrame(doc, view3D, frame);
                }

                transaction.Commit();
            }

            //FIX: Irregular mirroring on faced frames
            FlipFrameByHand(frameItems, listService);

            // Messages are reported only when mirroring stored some; the hand flip above sends its
            // own message separately.
            if (failureHandler.StoredMessages.Count > 0)
                listService?.UpdateIncomingMessage(failureHandler.GetFailureString());
        }


        /// <summary>
        /// Fixed Autodesk error which must be corrected more than once.
        /// </summary>
        private void P_FlipFrameByHand(ICollection<T> frameItems, ListControlCoreService<T>? listService)
        {
            // Flips the hand orientation of every valid frame in one transaction. The try wraps
            // the whole loop, so the first exception stops the remaining frames, yet the
            // transaction still commits the flips made before it.
            Document? doc = _app.GetDocument();

            FailureHandler failureHandler = new();

            using (Transaction transaction = new(doc, TransactionStrings.FlipFrames))
            {
                transaction.Start();

                FailureHandlingOptions failOpt = transaction.GetFailureHandlingOptions();
                failOpt.SetFailuresPreprocessor(failureHandler);
                transaction.SetFailureHandlingOptions(failOpt);

                try
                {
                    foreach (var item in frameItems)
                    {
                        if (item.GetElement(doc) is not FamilyInstance frame || frame?.IsValidObject != true)
                            continue;

                        frame.flipHand();
                    }
                }
                catch (Exception e)
                {
                    _app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart
                        (string.Empty, "Flip Frame Hand", e.Message, e.StackTrace));
                }
                transaction.Commit();
            }

            // Unlike mirroring, the failure string is passed on without first checking
            // StoredMessages.
            listService?.UpdateIncomingMessage(failureHandler?.GetFailureString());
        }

        /// <summary>
        /// Flips the facing of each valid frame in one transaction. Exceptions are caught per
        /// frame, so one failing frame does not stop the others.
        /// </summary>
        private void P_FlipFrameByFace(ICollection<T> selectedFrameItems, ListControlCoreService<T>? listService)
        {
            Document doc = _app.GetDocument();

            FailureHandler failureHandler = new();

            using (Transaction transaction = new(doc, TransactionStrings.FlipFrames))
            {
                transaction.Start();

                FailureHandlingOptions failOpt = transaction.GetFailureHandlingOptions();
                failOpt.SetFailuresPreprocessor(failureHandler);
                transaction.SetFailureHandlingOptions(failOpt);

                foreach (T item in selectedFrameItems)
                {
                    if (item.GetElement(doc) is not FamilyInstance frame || frame?.IsValidObject != true)
                        continue;

                    try
                    {
                        frame.flipFacing();
                    }
                    catch (Exception e)
                    {
                        _app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart
                            (string.Empty, "Flip Frame Face", e.Message, e.StackTrace));
                    }
                }

                transaction.Commit();
            }

            listService?.UpdateIncomingMessage(failureHandler?.GetFailureString());
        }

        /// <summary>
        /// Shifts each valid frame along its host wall's location curve by the horizontal offset,
        /// and raises it by the vertical offset unless the wall is sloped at that point.
        /// </summary>
        private void P_MoveFrames(ICollection<T> selectedFrameItems, IFramesEditionData operationData, ListControlCoreService<T>? listService)
        {
            Document? doc = _app.GetDocument();

            // This conversion takes no retriever, unlike the creation paths.
            var revitData = operationData.GetRevitClass();

            // No failures preprocessor is attached here, unlike the other edits in this class.
            using (Transaction transaction = new(doc, TransactionStrings.MoveFrames))
            {
                transaction.Start();

                foreach (T item in selectedFrameItems)
                {
                    if (item.GetElement(doc) is not FamilyInstance frame || frame?.IsValidObject != true)
                        continue;

                    // Frames are moved along their own host. Frames whose host is not a Wall or
                    // FaceWall are left where they are.
                    if (frame.Host is not HostObject wall)
                        continue;

                    if (wall is Wall || wall is FaceWall)
                    {
                        try
                        {
                            LocationCurve location = (LocationCurve)wall.Location;
                            var wallLength = wall.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH).AsDouble();
                            var normalizedParam = location.Curve.ComputeNormalizedParameter(frame.HostParameter);
                            // The offset becomes a fraction of the wall length. Example: on a 10
                            // ft wall, an offset of 2 gives a ratio of 0.2, so a frame at
                            // normalized 0.3 moves to 0.5. An offset longer than the wall gives a
                            // ratio of 0, leaving the plan position unchanged.
                            var offsetRatio = Math.Abs(revitData.HorizontalOffset) > wallLength ? 0 : revitData.HorizontalOffset / wallLength;

                            // Evaluates the wall's location curve at the shifted normalized
                            // parameter to get the new plan position.
                            XYZ reposition = location.Curve.Evaluate(normalizedParam + offsetRatio, true);

                            // If the curve point's Z differs from the frame's Z by more than 0.1
                            // ft, the frame counts as being on a sloped wall and keeps its height.
                            // Otherwise VerticalOffset is added: for example, frame Z 3.0 with
                            // VerticalOffset 0.5 gives 3.5.
                            var onSlopedWall = Math.Abs(reposition.Z - ((LocationPoint)frame.Location).Point.Z) > 0.1;

                            double newZ = onSlopedWall
                                ? ((LocationPoint)frame.Location).Point.Z
                                : ((LocationPoint)frame.Location).Point.Z + revitData.VerticalOffset;

                            // Only X and Y come from the curve; the Z chosen above replaces the
                            // curve's Z.
                            XYZ newPoint = new(reposition.X, reposition.Y, newZ);
                            ((LocationPoint)frame.Location).Point = newPoint;
                        }
                        catch (Exception e)
                        {
                            _app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart
                                (string.Empty, "Move Frame", e.Message, e.StackTrace));
                        }
                    }
                }

                transaction.Commit();
            }
        }

        /// <summary>
        /// Places one frame per creation data in a single transaction group. If the first pass
        /// reports grouped failures, it inserts again in a retry pass for the failing walls and a
        /// third pass for the rest. It then mirrors new frames that clash with existing family
        /// instances, turns room-related frames so they face away from their room, and restores the
        /// view's parts visibility.
        /// </summary>
        private ObservableCollection<T> InsertFrames(ICollection<SingleFrameCreationData> creationDataList, ListControlCoreService<T>? listService)
        {
            // Empty or null input returns at once, before any transaction starts or the view is
            // touched.
            if (creationDataList == null || creationDataList.Count <= 0) return new ObservableCollection<T>();

            Document? document = _app.GetDocument();

            // createdFrameIds and newlyCreatedFrames track frames from the first or third pass and
            // drive the clash check. filteredCreationDataList holds every creation data that
            // produced a frame, including those from the retry pass, and drives facing correction
            // and the result.
            var createdFrameIds = new List<long>();
            var filteredCreationDataList = new List<SingleFrameCreationData>();
            var newlyCreatedFrames = new List<FamilyInstance>();

            // Collects the handlers created for the insertion and mirroring transactions. Each
            // one's failure string is reported after the group closes.
            List<FailureHandler> failureHandlers = new();
            View3D? view3D = _app.Get3DView();


            //NOTE: store actual visibility status
            var partsVisibility = document.ActiveView.PartsVisibility;

            // Sets the first pass's progress to one step per creation data, counting entries that
            // are skipped for a missing frame type.
            listService?.ProgressIncrementUpdate(creationDataList.Count);

            // Assimilate at the end merges every transaction below, including the temporary
            // visibility changes, into one undo entry.
            using (TransactionGroup transGroup = new(document, TransactionStrings.InsertFrames))
            {
                transGroup.Start();


                using (Transaction t = new(document, "Set Walls Visibility"))
                {
                    t.Start();
                    // Shows parts together with their original elements while frames are placed;
                    // the setting stored above is put back in the last transaction of the group.
                    document.ActiveView.PartsVisibility = PartsVisibility.ShowPartsAndOriginal;
                    t.Commit();
                }


                using (Transaction t = new(document, TransactionStrings.InsertFrames))
                {
                    t.Start();

                    var failOpt = t.GetFailureHandlingOptions();

                    // The handler is given the failure ids for instances that cut nothing and for
                    // duplicate instances. Its ErrorsGroups decide below whether the retry passes
                    // run.
                    FailureHandler failureHandler = new(new List<string>() {
                        FailureIds.InstanceNotCuttingAnything,
                        FailureIds.DuplicateInstances,
                    });
                    failureHandlers.Add(failureHandler);

                    failOpt.SetFailuresPreprocessor(failureHandler);
                    // Failures are cleared if this transaction is rolled back.
                    failOpt.SetClearAfterRollback(true);

                    t.SetFailureHandlingOptions(failOpt);

                    foreach (var creationData in creationDataList)
                    {
                        if (creationData.FrameType == null)
                        {
                            listService?.ProgressIncrement(1);
                            continue;
                        }

                        // A family symbol must be active before NewFamilyInstance can place it, so
                        // inactive types are activated first.
                        if (!creationData.FrameType.IsActive)
                            creationData.FrameType.Activate();

                        FamilyInstance? newFrame = InsertAndGetNewFrame(document, view3D, creationData);

                        if (newFrame != null)
                        {
                            var elevationParam = newFrame?.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM);

                            // First tries to bind the instance elevation to the global parameter.
                            // The plain Elevation value is set only if that binding does not
                            // return true and the parameter exists and is writable.
                            if (elevationParam?.TryToAssignGlobalValue(creationData.ElevationGlobalParamId) != true &&
                                elevationParam != null && !elevationParam.IsReadOnly)
                                elevationParam?.Set(creationData.Elevation);

                            // The id is stored because the frame is fetched again by id after
                            // later transactions may have changed or removed it.
                            creationData.CreatedFrameId = newFrame.Id;

                            createdFrameIds.Add(newFrame.Id.GetValue());
                            filteredCreationDataList.Add(creationData);

                            newlyCreatedFrames.Add(newFrame);
                        }

                        listService?.ProgressIncrement(1);
                    }

                    t.Commit();
                }


                // Only the first pass's handler is checked. If it grouped any failing elements,
                // the first pass's tracking lists are cleared and frames are tracked again through
                // the retry and third passes.
                var firstFailHandler = failureHandlers?.FirstOrDefault();

                if (firstFailHandler?.ErrorsGroups?.Count > 0)
                {
                    firstFailHandler.CustomWarningDescriptionIds?.Clear();

                    createdFrameIds.Clear();
                    filteredCreationDataList.Clear();
                    newlyCreatedFrames.Clear();

                    // Walls handled in the retry pass are recorded so the third pass skips them.
                    List<ElementId> hostIds = new();

                    // Resets progress to one step per error group.
                    listService?.ProgressIncrementUpdate(firstFailHandler.ErrorsGroups.Count);

                    using (Transaction t = new(document, TransactionStrings.InsertFrames))
                    {
                        t.Start();

                        //NOTE: Class for Fix Corrupted Model (Internal Model Error) and Duplicate Instances
                        var failOpt = t.GetFailureHandlingOptions();

                        FailureHandler failureHandler = new(new List<string>() {
                            FailureIds.InstanceNotCuttingAnything,
                            FailureIds.DuplicateInstances
                        });
                        failureHandlers?.Add(failureHandler);

                        failOpt.SetFailuresPreprocessor(new FailureHandler());

                        t.SetFailureHandlingOptions(failOpt);

                        // Each error group is a set of element ids. Its first HostObject names the
                        // wall, and the creation data for that wall is found by matching
                        // TargetWall ids, taking only the first match. Groups with no wall or no
                        // matching data only advance progress.
                        foreach (HashSet<ElementId> errorGroup in firstFailHandler.ErrorsGroups)
                        {
                            var errorElements = errorGroup.Select(id => document.GetElement(id)).ToList();
                            var wall = errorElements?.Where(e => e is HostObject)?.FirstOrDefault() as HostObject;

                            if (wall == null)
                            {
                                listService?.ProgressIncrement(1);
                                continue;
                            }

                            var creationData = creationDataList.FirstOrDefault(d => d.TargetWall?.Id.GetValue() == wall.Id.GetValue());
                            if (creationData == null)
                            {
                                listService?.ProgressIncrement(1);
                                continue;
                            }

                            hostIds.Add(wall.Id);

                            FamilyInstance? newFrame = InsertAndGetNewFrame(document, view3D, creationData);

                            var elevationParam = newFrame?.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM);

                            if (elevationParam?.TryToAssignGlobalValue(creationData.ElevationGlobalParamId) != true &&
                                elevationParam != null && !elevationParam.IsReadOnly)
                                elevationParam?.Set(creationData.Elevation);

                            if (newFrame != null)
                            {
                                creationData.CreatedFrameId = newFrame.Id;
                                // Frames made in this pass are added to filteredCreationDataList
                                // only. They get facing correction and appear in the result, but
                                // they are not included in the clash check below.
                                filteredCreationDataList.Add(creationData);
                            }

                            listService?.ProgressIncrement(1);
                        }
                        t.Commit();
                    }

                    using (Transaction t = new(document, TransactionStrings.InsertFrames))
                    {
                        t.Start();

                        var failOpt = t.GetFailureHandlingOptions();

                        FailureHandler failureHandler = new(new List<string>() {
                            FailureIds.InstanceNotCuttingAnything,
                            FailureIds.DuplicateInstances
                        });
                        failureHandlers?.Add(failureHandler);

                        failOpt.SetFailuresPreprocessor(failureHandler);

                        t.SetFailureHandlingOptions(failOpt);

                        listService?.ProgressIncrementUpdate(creationDataList.Count);

                        // Inserts again for each remaining creation data. Entries with a missing
                        // or invalid wall, a wall already handled in the retry pass, or no frame
                        // type are skipped with one progress step each.
                        foreach (var creationData in creationDataList)
                        {
                            if (creationData?.TargetWall == null || creationData?.TargetWall?.IsValidObject != true)
                            {
                                listService?.ProgressIncrement(1);
                                continue;
                            }

                            if (hostIds.Contains(creationData.TargetWall.Id))
                            {
                                listService?.ProgressIncrement(1);
                                continue;
                            }

                            if (creationData.FrameType == null)
                            {
                                listService?.ProgressIncrement(1);
                                continue;
                            }

                            if (!creationData.FrameType.IsActive)
                                creationData.FrameType.Activate();

                            FamilyInstance? newFrame = InsertAndGetNewFrame(document, view3D, creationData);

                            var elevationParam = newFrame?.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM);

                            if (elevationParam?.TryToAssignGlobalValue(creationData.ElevationGlobalParamId) != true &&
                                elevationParam != null && !elevationParam.IsReadOnly)
                                elevationParam?.Set(creationData.Elevation);

                            if (newFrame != null)
                            {
                                creationData.CreatedFrameId = newFrame.Id;

                                createdFrameIds.Add(newFrame.Id.GetValue());
                                filteredCreationDataList.Add(creationData);

                                newlyCreatedFrames.Add(newFrame);
                            }

                            listService?.ProgressIncrement(1);
                        }

                        t.Commit();
                    }

                }


                // Finds new frames whose geometry intersects a family instance that was not
                // created in this run. Such frames are mirrored to the other position on their
                // wall.
                HashSet<FamilyInstance> frameToMirror = new();

                // GetElementsOfModelCategory is called once before the loop, and its result is
                // reused for every frame.
                var allElements = document.GetElementsOfModelCategory<Element>(BuiltInCategory.INVALID)?.ToList();

                foreach (FamilyInstance createdFrame in newlyCreatedFrames)
                {
                    // Frames with no bounding box in the active view are skipped.
                    var boundingBox = createdFrame.get_BoundingBox(document.ActiveView);

                    if (boundingBox is null)
                        continue;

                    var outline = new Outline(boundingBox.Min, boundingBox.Max);

                    var bBoxFilter = new BoundingBoxIntersectsFilter(outline);

                    // A bounding-box test narrows the candidates first, excluding the frame itself
                    // by id. The exact ElementIntersectsElementFilter then runs only on those
                    // candidates.
                    var intersectingElements = allElements?.Where(e => e.Id.GetValue() != createdFrame.Id.GetValue() && bBoxFilter.PassesFilter(e)).ToList();

                    var eleFilter = new ElementIntersectsElementFilter(createdFrame);

                    // Overlaps with other frames tracked in this run do not count, because their
                    // ids are in createdFrameIds.
                    var intersectingCreatedElements = intersectingElements
                        ?.Where(e => eleFilter.PassesFilter(e) && e is FamilyInstance)
                        ?.Where(e => !createdFrameIds.Contains(e.Id.GetValue()))
                        ?.ToList();

                    // The HashSet means a frame is added, and so mirrored, at most once.
                    if (intersectingCreatedElements?.Count > 0)
                        frameToMirror.Add(createdFrame);
                }

                if (frameToMirror?.Count > 0)
                {
                    using (Transaction t = new(document, "Mirror Frames"))
                    {
                        t.Start();

                        var failOpt = t.GetFailureHandlingOptions();

                        FailureHandler failureHandler = new(new List<string>() {
                            FailureIds.InstanceNotCuttingAnything,
                            FailureIds.DuplicateInstances
                        });
                        failureHandlers?.Add(failureHandler);

                        failOpt.SetFailuresPreprocessor(failureHandler);

                        t.SetFailureHandlingOptions(failOpt);

                        foreach (FamilyInstance frame in frameToMirror)
                        {
                            // Each clashing frame is moved to its mirrored point and then has its
                            // hand flipped, all in one transaction.
                            MirrorFrame(document, view3D, frame);
                            frame.flipHand();
                        }

                        t.Commit();
                    }
                }

                // Corrects the facing of frames whose creation data names a room, testing each
                // against that room's solid.
                using (Transaction t = new(document, TransactionStrings.FlipFrames))
                {
                    Dictionary<long, Solid> createdRoomsSolid = new();
                    t.Start();

                    foreach (var filteredCreationData in filteredCreationDataList)
                    {
                        // The frame is fetched again by id. A frame deleted by an earlier
                        // transaction comes back null and is skipped here and dropped from the
                        // result.
                        filteredCreationData.CreatedFrame = document.GetElement(filteredCreationData.CreatedFrameId) as FamilyInstance;

                        // Creation data with RoomId -1, or whose frame no longer exists, keeps its
                        // facing as it is.
                        if (filteredCreationData.RoomId != -1 && filteredCreationData.CreatedFrame != null)
                        {
                            Solid? roomSolid = null;

                            if (createdRoomsSolid.Keys.Contains(filteredCreationData.RoomId))
                            {
                                roomSolid = createdRoomsSolid[filteredCreationData.RoomId];
                            }
                            else
                            {
                                // Boundaries are taken at the finish face, and the solid comes
                                // from SpatialElementGeometryCalculator for the room with that id.
                                SpatialElementBoundaryOptions opt = new()
                                {
                                    SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish
                                };

                                var createdRoom = (document.GetElement(filteredCreationData.RoomId.NewElementId()) as Room);

                                roomSolid = new SpatialElementGeometryCalculator(document, opt)
                                    .CalculateSpatialElementGeometry(createdRoom)?.GetGeometry();
                            }

                            if (roomSolid != null)
                            {
                                try
                                {
                                    var frameLocationPoint = filteredCreationData?.CreatedFrame?.GetElementLocationPoint();
                                    // Builds a line from the frame's location point to that point
                                    // plus its facing vector. Any segment of this line inside the
                                    // room solid means the facing runs into the room, so the frame
                                    // is flipped. Errors from building or intersecting the line
                                    // are logged, and processing moves on to the next frame.
                                    var outwardFacing = frameLocationPoint + filteredCreationData?.CreatedFrame?.GetProperFacingOrientation();

                                    var facingLine = Line.CreateBound(frameLocationPoint, outwardFacing);

                                    var intersectionCurve = roomSolid.IntersectWithCurve(facingLine, null);

                                    var isFacingWrongOrientation = intersectionCurve?.SegmentCount > 0;

                                    if (isFacingWrongOrientation)
                                        filteredCreationData?.CreatedFrame?.flipFacing();
                                }
                                catch (Exception e)
                                {
                                    _app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart
                                        (string.Empty, "Flip Frame Face", e.Message, e.StackTrace));
                                }
                            }
                        }
                    }
                    t.Commit();
                }

                using (Transaction t = new(document, "Set User Visibility"))
                {
                    t.Start();
                    // Restores the parts visibility read before the group started.
                    document.ActiveView.PartsVisibility = partsVisibility;
                    t.Commit();
                }

                transGroup.Assimilate();
            }


            // Reports every collected handler's failure string, in order of creation.
            if (failureHandlers?.Count > 0)
            {
                foreach (FailureHandler failureHandler in failureHandlers)
                    listService?.UpdateIncomingMessage(failureHandler?.GetFailureString());
            }

            // Groups the surviving frames by host id and builds one host item per wall with the
            // frame items as children. For example, frames on walls A, A and B give two items: A
            // with two children and B with one.
            return new ObservableCollection<T>
            (filteredCreationDataList
                   .Select(f => f.CreatedFrame)
                   .Where(f => f != null)
                   .GroupBy(f => f.Host.Id.GetValue())
                   .Select(g => document.GetElement(g.Key.NewElementId()).CreateItem<T>(-1, g.Select(f => f.CreateItem<T>(-1)).ToList())));
        }

        /// <summary>
        /// A simpler variant of InsertFrames: one insertion transaction inside the
        /// visibility-toggling group, with no retry, clash mirroring or room facing correction.
        /// Each creation data may yield several frames.
        /// </summary>
        private ObservableCollection<T> InsertMultipleFrames(ICollection<SingleFrameCreationData> creationDataList, ListControlCoreService<T>? listService)
        {
            Document? document = _app.GetDocument();
            View3D? view3D = _app.Get3DView();

            if (creationDataList == null || creationDataList.Count <= 0) return new ObservableCollection<T>();

            List<FailureHandler> failureHandlers = new();
            List<ElementId> newlyCreatedFrameIds = new();

            //NOTE: store actual visibility status
            var partsVisibility = document.ActiveView.PartsVisibility;

            listService?.ProgressIncrementUpdate(creationDataList.Count);

            using (TransactionGroup transGroup = new(document, TransactionStrings.InsertFrames))
            {
                transGroup.Start();

                using (Transaction t = new(document, "Set Walls Visibility"))
                {
                    t.Start();
                    document.ActiveView.PartsVisibility = PartsVisibility.ShowPartsAndOriginal;

                    t.Commit();
                }

                using (Transaction t = new(document, TransactionStrings.InsertFrames))
                {
                    t.Start();

                    var failOpt = t.GetFailureHandlingOptions();

                    FailureHandler failureHandler = new(new List<string>() {
                        FailureIds.InstanceNotCuttingAnything,
                        FailureIds.DuplicateInstances,
                    });
                    failureHandlers.Add(failureHandler);

                    failOpt.SetFailuresPreprocessor(failureHandler);
                    failOpt.SetClearAfterRollback(true);

                    t.SetFailureHandlingOptions(failOpt);

                    foreach (var creationData in creationDataList)
                    {
                        if (creationData.FrameType == null)
                        {
                            listService?.ProgressIncrement(1);
                            continue;
                        }

                        if (!creationData.FrameType.IsActive)
                            creationData.FrameType.Activate();

                        var newFrames = InsertAndGetMultipleNewFrames(document, view3D, creationData);

                        // Only the global parameter binding is attempted here; there is no
                        // fallback to the plain Elevation value.
                        if (creationData.ElevationGlobalParamId != null)
                        {
                            foreach (FamilyInstance? newFrame in newFrames)
                                newFrame.get_Parameter(BuiltInParameter.INSTANCE_ELEVATION_PARAM)
                                    .TryToAssignGlobalValue(creationData.ElevationGlobalParamId);
                        }

                        if (newFrames?.Count > 0)
                        {
                            foreach (FamilyInstance? newFrame in newFrames)
                                newlyCreatedFrameIds.Add(newFrame.Id);
                        }

                        listService?.ProgressIncrement(1);
                    }

                    t.Commit();
                }


                using (Transaction t = new(document, "Set User Visibility"))
                {
                    t.Start();
                    document.ActiveView.PartsVisibility = partsVisibility;
                    t.Commit();
                }

                transGroup.Assimilate();
            }

            // Reports the failure string of the one handler created above.
            foreach (FailureHandler failureHandler in failureHandlers)
                listService?.UpdateIncomingMessage(failureHandler?.GetFailureString());


            // Ids are resolved again; deleted elements come back null and are dropped by the
            // FamilyInstance check before grouping by host wall.
            return new ObservableCollection<T>
            (newlyCreatedFrameIds
                .Select(i => document.GetElement(i))
                .Where(e => e is FamilyInstance)
                .Select(e => e as FamilyInstance)
                .GroupBy(f => f.Host.Id.GetValue())
                .Select(g => document.GetElement(g.Key.NewElementId()).CreateItem<T>(-1, g.Select(f => f.CreateItem<T>(-1)).ToList())));
        }

        /// <summary>
        /// Places one frame on the target wall at the offset point. It returns null when the locked
        /// width check rejects the type or when placement throws.
        /// </summary>
        private FamilyInstance? InsertAndGetNewFrame(Document document, View3D view3D, SingleFrameCreationData singleCreationData)
        {
            var wallData = new ElementData<HostObject>(singleCreationData.TargetWall);

            if (singleCreationData.IsInsertionDimensionLocked == true)
            {
                var curve = singleCreationData.TargetWall is FaceWall
                    ? wallData.GetLocationCurve(document) : wallData.GetLocationCurve(document, false);

                var frameWidth = singleCreationData.FrameType?.get_Parameter(BuiltInParameter.DOOR_WIDTH)?.AsDouble();
                var wallLength = curve?.Length;

                // With the insertion dimension locked, a type wider than the wall's location curve
                // places nothing: for example, width 3.0 on a 2.5 curve returns null. If either
                // value is null, the comparison is false and placement goes ahead.
                if (frameWidth > wallLength)
                    return null;
            }

            FamilyInstance? newFrame = null;

            // The level is read from the wall's LevelId; it is null if that element is not a
            // Level.
            var level = singleCreationData.TargetWall?.Document?.GetElement(singleCreationData.TargetWall.LevelId) as Level;

            // The SubTransaction is committed even after an exception. A throw from
            // NewFamilyInstance leaves newFrame null, while a throw during the flips still returns
            // the created frame.
            using (SubTransaction subTransaction = new(document))
            {
                subTransaction.Start();
                try
                {
                    // The point is derived from the wall data using the elevation, offset,
                    // end-point mode, 3D view, frame type and interior-facing flag.
                    var insertionPoint = wallData.GetPointByOffset(document,
                        singleCreationData.Elevation,
                        singleCreationData.HorizontalOffset,
                        singleCreationData.IsFromWallEndPoints,
                        view3D,
                        singleCreationData.FrameType,
                        singleCreationData.IsInteriorFacingExternal);

                    newFrame = document.Create.NewFamilyInstance(insertionPoint, singleCreationData.FrameType, singleCreationData.TargetWall, level, StructuralType.NonStructural);

                    //avoids frame rotation chaos!!!
                    newFrame.flipFacing();
                    // The two facing flips cancel each other out, so the facing ends unchanged,
                    // with a regeneration after each flip.
                    document.Regenerate();
                    newFrame.flipFacing();
                    document.Regenerate();
                }
                catch (Exception e)
                {
                    _app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart
                        (string.Empty, "Insert Frame", e.Message, e.StackTrace));
                }

                subTransaction.Commit();
            }

            return newFrame;
        }

        /// <summary>
        /// Moves a frame to its mirrored point on its host wall. It returns without change if the
        /// host is not a Wall or FaceWall, and any exception is logged rather than thrown.
        /// </summary>
        private void MirrorFrame(Document document, View3D view3D, FamilyInstance frame)
        {
            if (frame?.Host is not HostObject wall ||
                (wall is not Wall && wall is not FaceWall))
                return;

            try
            {
                // The frame's host parameter is converted to a normalized position along the
                // wall's location curve, which the mirrored-point calculation uses.
                var wallCurveParam = ((LocationCurve)wall.Location).Curve.ComputeNormalizedParameter(frame.HostParameter);

                var locartionPt = frame.Location as LocationPoint;

                XYZ? mirroredPoint = null;

                // The frame keeps its current height; if it has no location point, 0 is used.
                double z = locartionPt?.Point?.Z ?? 0;


                // Walls whose bounding boxes meet this wall's bounding box in the active view are
                // gathered with it.
                List<HostObject> hosts = new() { wall };

                using (SubTransaction t = new(document))
                {
                    t.Start();

                    var wallOutline = wall.get_BoundingBox(document.ActiveView);

                    if (wallOutline != null)
                    {
                        var outline = new Outline(wallOutline.Min, wallOutline.Max);
                        var bBoxFilter = new BoundingBoxIntersectsFilter(outline);

                        var elementInRange = document.GetElementsOfClass<Wall>(false)
                            ?.Where(e => bBoxFilter.PassesFilter(e))?.ToList();

                        if (elementInRange?.Count > 0)
                            hosts.AddRange(elementInRange);
                    }

                    // Deletes inserts found by FindInserts on the wall, the frame among them, and
                    // ignores failures. The rollback below restores them all.
                    foreach (HostObject hostItem in hosts)
                    {
                        try
                        {
                            var existingInserts = wall.FindInserts(true, true, false, true);
                            document.Delete(existingInserts);
                        }
                        catch { }
                    }

                    // Regenerates so the mirrored point is computed against the wall with those
                    // inserts removed.
                    document.Regenerate();

                    mirroredPoint = new ElementData<HostObject>(wall).GetMirroredPointByParameter(document, z, wallCurveParam, view3D);

                    // The rollback undoes every deletion, so only the computed point survives the
                    // SubTransaction.
                    t.RollBack();
                }


                // The move happens after the rollback, so it is kept in the caller's transaction.
                locartionPt.Point = mirroredPoint;
            }
            catch (Exception e)
            {
                _app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart
                    (string.Empty, "Mirror Frame", e.Message, e.StackTrace));
            }
        }

        /// <summary>
        /// Places creationData.NumberOfFrames frames on one wall at evenly spaced offsets that
        /// alternate to either side of the reference point used when isFromWallEndPoints is false.
        /// Each placement runs in its own SubTransaction, and failures are logged and skipped.
        /// </summary>
        private List<FamilyInstance> InsertAndGetMultipleNewFrames(Document document, View3D view3D, SingleFrameCreationData creationData)
        {
            List<FamilyInstance> multipleNewFrames = new();

            var level = creationData
                .TargetWall?.Document?.GetElement(creationData.TargetWall.LevelId) as Level;

            var wallData = new ElementData<HostObject>(creationData.TargetWall);

            var curve = creationData?.TargetWall is FaceWall
                    ? wallData.GetLocationCurve(document) : wallData.GetLocationCurve(document, false);

            // A wall without a location curve gets no frames.
            if (curve == null)
                return multipleNewFrames;


            // The spacing is the curve length divided by NumberOfFrames plus 0.5: for example, a
            // length of 9 with 4 frames gives 2. Positive offsets are taken from firstGap and
            // negative ones from secondGap.
            var firstGap = curve.Length / (creationData.NumberOfFrames + 0.5);
            var secondGap = -firstGap;

            for (int i = 0; i < creationData.NumberOfFrames; i++)
            {
                var horizontalOffset = .0;

                // Even counts start at plus and minus half a gap; odd counts start at offset 0.
                // Example with 4 frames and a gap of 2: offsets 1, -1, 3, -3. With 3 frames,
                // length 7 and a gap of 2: offsets 0, -2, 2.
                if (i == 0 && creationData.NumberOfFrames % 2 == 0)
                {
                    horizontalOffset += firstGap / 2;
                }
                else if (i == 1 && creationData.NumberOfFrames % 2 == 0)
                {
                    horizontalOffset += secondGap / 2;
                }
                else if (i == 0 && creationData.NumberOfFrames % 2 != 0)
                {
                    horizontalOffset += 0;
                }
                else if (i % 2 == 0)
                {
                    horizontalOffset += firstGap;
                }
                else
                {
                    horizontalOffset += secondGap;
                }

                using (SubTransaction subTransaction = new(document))
                {
                    subTransaction.Start();
                    try
                    {
                        var insertionPoint = wallData.GetPointByOffset
                            (document, creationData.Elevation, horizontalOffset, false, view3D, creationData.FrameType, creationData.IsInteriorFacingExternal);

                        var newFrame = document.Create.NewFamilyInstance(insertionPoint, creationData.FrameType, creationData.TargetWall, level, StructuralType.NonStructural);

                        multipleNewFrames.Add(newFrame);


                        //avoids frame rotation chaos!!!
                        newFrame.flipFacing();
                        document.Regenerate();
                        newFrame.flipFacing();
                        document.Regenerate();
                    }
                    catch (Exception e)
                    {
                        _app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart
                            (string.Empty, "Insert Multiple Frames", e.Message, e.StackTrace));
                    }

                    subTransaction.Commit();
                }

                // Each side's running gap grows by the offset just used, so the next frame on that
                // side lands one spacing further out. For example, firstGap goes 2, then 3 after
                // offset 1, then 6 after offset 3.
                if (i == 0 || i % 2 == 0)
                {
                    firstGap += horizontalOffset;
                }
                else if (i % 2 != 0)
                {
                    secondGap += horizontalOffset;
                }
            }

            return multipleNewFrames;
        }
    }
}
