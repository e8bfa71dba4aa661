/*
 * Creates Revit walls and rooms inside transactions for items of a generic list type. The internal
 * entry points only forward to private implementations. A single wall is built from a curve
 * shifted by half its type's width toward the requested side, then given end-join, slant, height
 * and global-parameter settings. It is reported as a WallAssociation only when its transaction
 * committed without a failure rollback. Rooms are placed on free plan circuits of the levels of
 * the selected walls, with linked-model levels matched to the nearest host level by elevation.
 * Rooms touching unselected walls are deleted and the rest are numbered in plan order.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Enums;
using MelriZa.Enums.Host;
using MelriZa.Extensions;
using MelriZa.Model;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;
using RoomPlacementData = MelriZa.Model.Data.RoomPlacementData;
using WallExtensionData = MelriZa.Model.Data.WallExtensionData;
using MelriZa.Services.Lists;

namespace MelriZa.Services.Operations;

internal partial class WallCreationOperation<T> where T : BimListItem<T>, IListItem<T>, new()
{
    /// <summary>
    /// Source of the active document and the exception handler; the operation methods fetch the
    /// document on each call, while the constructor reads the tolerances from it only once.
    /// </summary>
    private readonly MelriZa.Abstractions.Interfaces.Application.IRevitApp app;
    
    private readonly List<BuiltInCategory> boundaryCategories = [
        BuiltInCategory.OST_Walls,
        BuiltInCategory.OST_Columns,
        BuiltInCategory.OST_StructuralColumns,
        BuiltInCategory.OST_StructuralFraming
    ];

    private readonly WallFinishingsManager<T> finishingsManager;
    /// <summary>
    /// Minimum curve length accepted by P_CreateWall; it is 0 when no document was available at
    /// construction, so the length check never rejects a curve.
    /// </summary>
    private readonly double shortCurveTolerance;
    /// <summary>
    /// The document's conversion of 20 millimetres, or 0 when there is no document.
    /// </summary>
    private readonly double wallTolerance;

    internal WallCreationOperation(MelriZa.Abstractions.Interfaces.Application.IRevitApp app, WallFinishingsManager<T> finishingsManager)
    {
        this.app = app;
        this.finishingsManager = finishingsManager;
        // Reading the tolerance here fixes it to the document that was active when the operation
        // was built, not when a wall is created.
        this.shortCurveTolerance = app.GetDocument()?.Application?.ShortCurveTolerance ?? 0;
        this.wallTolerance = app.GetDocument()?.ConvertMillimitersToRevitUnits(20d) ?? 0;
    }

    // operation functions --------------------

    /// <summary>CreateWall</summary>
    internal Wall? CreateWall(MelriZa.Model.Data.Operation.SingleWallCreationData creationData, FailureHandler failureHandler, HashSet<WallAssociation>? insertedWallsForGroup, out WallAssociation? wallAssociation) =>
        P_CreateWall(creationData, failureHandler, insertedWallsForGroup, out wallAssociation).newWall;

    /// <summary>CreateRooms</summary>
    internal List<T> CreateRooms(ICollection<T> wallItems, IRoomsCreationData operationData, ListControlCoreService<T> listService) =>
        P_CreateRooms(wallItems, operationData, listService);

    /// <summary>CreateWallsFromBoundaries</summary>
    internal void CreateWallsFromBoundaries(ICollection<T> selectedBoundaryItems, IWallsCreationData operationData, ListControlCoreService<T> listService) =>
        P_CreateWallsFromBoundaries(selectedBoundaryItems, operationData, listService);

    /// <summary>SplitWalls</summary>
    internal void SplitWalls(ICollection<T> selectedWallItems, IWallsSplitData operationData, ListControlCoreService<T> listService) =>
        P_SplitWalls(selectedWallItems, operationData, listService);
    
    /// <summary>JoinWallsCreatedFromInput</summary>
    internal void JoinWallsCreatedFromInput(List<Wall> selectedWalls, IWallsByLinesCreationData operationData, TLJoinType selectedJoinType,
        double wallWidth, out List<Wall> intersectingWalls, ListControlCoreService<T> listService) =>
        P_JoinWallsCreatedFromInput(selectedWalls, operationData, selectedJoinType, wallWidth, out intersectingWalls, listService);

    /// <summary>SetWallsJoin</summary>
    internal void SetWallsJoin(ICollection<WallAssociation> wallAssociations, TLJoinType selectedJoinType, ListControlCoreService<T> listService) =>
        P_SetWallsJoin(wallAssociations, selectedJoinType, listService);



    /// <summary>SetCrossingWalls</summary>
    internal void SetCrossingWalls(ref ICollection<WallAssociation> wallAssociations) =>
        P_SetCrossingWalls(ref wallAssociations);

    /// <summary>DisableJoinsAtEnds</summary>
    internal void DisableJoinsAtEnds(List<Wall> walls) =>
        P_DisableJoinsAtEnds(walls);

    /// <summary>GetLooseWalls</summary>
    internal List<WallExtensionData> GetLooseWalls(List<Wall> createdWalls, List<Wall> intersectingWalls, out bool shouldSplitTConnWalls) =>
        P_GetLooseWalls(createdWalls, intersectingWalls, out shouldSplitTConnWalls);

    /// <summary>PerformTConnWallsSplit</summary>
    internal Dictionary<Wall, long> PerformTConnWallsSplit(List<WallExtensionData> looseCreatedWalls) =>
        P_PerformTConnWallsSplit(looseCreatedWalls);

    /// <summary>PerformWallsExtensions</summary>
    internal void PerformWallsExtensions(List<WallExtensionData> looseCreatedWalls) =>
        P_PerformWallsExtensions(looseCreatedWalls);

    /// <summary>SetWallFunctionsForRooms</summary>
    internal ObservableCollection<T> SetWallFunctionsForRooms(ICollection<T> roomItems, IWallTypeAdjustmentData operationData, ListControlCoreService<T> listService) =>
        P_SetWallFunctionsForRooms(roomItems, operationData, listService);

    /// <summary>SetWallFunctionsByDemand</summary>
    internal ObservableCollection<T> SetWallFunctionsByDemand(ICollection<T> allWallItems, TargetSide? requiredFunction, ListControlCoreService<T> listService) =>
        P_SetWallFunctionsByDemand(allWallItems, requiredFunction, listService);

    /// <summary>CreateWallsFromRoomLines</summary>
    internal ObservableCollection<T> CreateWallsFromRoomLines(ICollection<T> roomItemsWithCheckedBoundaries, IWallsCreationData operationData, bool setFinishesForCreatedWalls, ListControlCoreService<T> listService) =>
        P_CreateWallsFromRoomLines( roomItemsWithCheckedBoundaries, operationData, setFinishesForCreatedWalls, listService);

    /// <summary>CreateWallsFromRooms</summary>
    internal ObservableCollection<T> CreateWallsFromRooms(ICollection<T> selectedRoomItems, IWallsCreationData operationData, ListControlCoreService<T> listService) =>
        P_CreateWallsFromRooms(selectedRoomItems, operationData, listService);

    /// <summary>CreateWallsFromRoomBoundaries</summary>
    internal void CreateWallsFromRoomBoundaries(IWallFinishesCreationData operationData, ListControlCoreService<T> listService) =>
        P_CreateWallsFromRoomBoundaries(operationData, listService);




    // operation function-body implementations --------------------

    private (long newRoomIdValue, Wall? newWall) P_CreateWall(MelriZa.Model.Data.Operation.SingleWallCreationData creationData, FailureHandler failureHandler,
                            HashSet<WallAssociation>? insertedWallsForGroup, out WallAssociation? wallAssociation)
    {
        // result starts as (-1, null) and wallAssociation as null; every exit that does not reach
        // the success block returns these defaults.
        Document document = app.GetDocument();
        (long newRoomIdValue, Wall? newWall) result = (-1L, null);
        wallAssociation = null;
        
        // Without a wall type there is neither a type id nor a width to offset by, so the method
        // returns before any transaction opens.
        if (creationData.WallType == null)
            return result;
        
        // Each wall gets its own transaction, so one failing wall rolls back alone and does not
        // undo others created by earlier calls.
        using (Transaction transaction = new(document, "Create Walls Operation"))
        {
            bool success = false;
            transaction.Start();

            FailureHandlingOptions failOpt = transaction.GetFailureHandlingOptions();
            // The handler is attached before any element is created so it sees every failure
            // raised at commit; its HasRolledBack flag is read after the commit.
            failOpt.SetFailuresPreprocessor(failureHandler);
            transaction.SetFailureHandlingOptions(failOpt);

            // This return leaves the using block with a started, uncommitted transaction;
            // disposing it rolls it back, and the default result is returned.
            if (creationData.Curve.Length < this.shortCurveTolerance)
                return result;

            Wall? newWall = null;
            
            try
            {
                Curve workingCurve;
                switch (creationData.TargetSide)
                {
                    case TargetSide.Interior:
                        // Reversing before the positive offset keeps the face on the input curve
                        // while the wall body lies to the left; the exterior (right) case keeps the direction
                        // and offsets by the negative half width instead.
                        workingCurve = creationData.Curve.CreateReversed();
                        // Example: a type width of 0.6 ft gives an offset of 0.3 ft, so the
                        // location line sits 0.3 ft from the input curve and one wall face lies on
                        // it.
                        workingCurve = workingCurve.CreateOffset(creationData.WallType.Width / 2, XYZ.BasisZ);
                        break;
                    case TargetSide.Exterior:
                        // With the same 0.6 ft width the offset is -0.3 ft, putting the body on
                        // the opposite side of the input curve from the interior case.
                        workingCurve = creationData.Curve.CreateOffset(-creationData.WallType.Width / 2, XYZ.BasisZ);
                        break;
                    default:
                        // Any other side uses the input curve unchanged as the wall's location
                        // curve.
                        workingCurve = creationData.Curve;
                        break;
                }
                // The last two arguments create the wall unflipped and non-structural; the height
                // and base offset passed here are plain values that the global-parameter steps
                // below may override.
                newWall = Wall.Create(document, workingCurve, creationData.WallType.Id, creationData.LevelId, creationData.ProperHeight, creationData.BaseOffset, false, false);

                if (newWall != null)
                {
                    // Ends 0 and 1 are the start and end; disallowing joins keeps Revit from
                    // extending or trimming the new wall against neighbours, so its ends stay
                    // where the offset curve put them.
                    WallUtils.DisallowWallJoinAtEnd(newWall, 0);
                    WallUtils.DisallowWallJoinAtEnd(newWall, 1);

                    // A null or zero angle leaves the wall vertical; any other value, for example
                    // 0.1, makes it slanted.
                    if (creationData.SlantAngle.HasValue && creationData.SlantAngle != 0)
                    {
                        // The cross section is switched first so that the slant angle parameter
                        // set next applies to the wall.
                        newWall.CrossSection = WallCrossSection.SingleSlanted;

                        var slantAngleParam = newWall.get_Parameter(BuiltInParameter.SLANTED_WALL_CONSTRAINT_ANGLE);
                        slantAngleParam?.Set((double)creationData.SlantAngle!);
                    }

                    // The top constraint is bound to a level only when both the lock flag and a
                    // top level are present; otherwise the wall keeps an unconnected height.
                    if (creationData.IsLockedToTopLevel && creationData.TopLevel != null)
                    {
                        var topConstraintParam = newWall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE);
                        if (topConstraintParam != null && !topConstraintParam.IsReadOnly)
                            topConstraintParam.Set(creationData.TopLevel.Id);

                        var topOffsetParam = newWall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET);
                        // Trace of this test: a missing parameter gives null, then false, so
                        // nothing is set; a successful global assignment gives false as well; only
                        // a failed assignment writes the plain HeightOffset, and only if the
                        // parameter is writable.
                        if (!topOffsetParam?.TryToAssignGlobalValue(creationData.HeightOffsetGlobalParamId) ?? false)
                        {
                            if (topOffsetParam != null && !topOffsetParam.IsReadOnly)
                                topOffsetParam.Set(creationData.HeightOffset);
                        }
                    }
                    else
                    {
                        var unconnectedHeightParam = newWall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM);
                        // The result is discarded, so when the global assignment fails the height
                        // given to Wall.Create stays in effect.
                        _ = unconnectedHeightParam?.TryToAssignGlobalValue(creationData.HeightOffsetGlobalParamId);
                    }

                    var upperBaseOffsetParam = newWall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET);
                    // Attempted in both branches; a failed assignment leaves the BaseOffset value
                    // given to Wall.Create.
                    _ = upperBaseOffsetParam?.TryToAssignGlobalValue(creationData.BaseOffsetGlobalParamId);

                    if (!creationData.IsRoomBoundingAllowed)
                        newWall.get_Parameter(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING).Set(0);

                    // success is set only here, inside the null check, which is why newWall can be
                    // dereferenced after the commit.
                    success = true;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged rather than rethrown; success stays false, so no
                // association or result is produced for this wall.
                app.ExceptionHandler.AppendToExceptionMessage(MelriZa.Utils.MessageUtils.FormatErrorLogMessagePart(string.Empty, "Create Wall", ex.Message, ex.StackTrace));
            }

            // Committing is where the failures preprocessor processes the transaction's warnings
            // and errors, and so where a rollback can occur.
            transaction.Commit();

            // Both conditions are needed: success says the wall was built and configured, and the
            // handler flag says the commit did not roll it back.
            if (success && !failureHandler.HasRolledBack)
            {
                var originalBoundaryIdValues = creationData.OriginalBoundaryIdValues;
                // Takes the wall of the last association enumerated from the group set, or null
                // when no set was passed or it is empty.
                var lastWall = insertedWallsForGroup?.LastOrDefault()?.Wall;
                if (originalBoundaryIdValues != null && lastWall != null)
                    originalBoundaryIdValues.Add(lastWall.Id.GetValue());

                wallAssociation = new WallAssociation(newWall!, originalBoundaryIdValues, 1.4763779527559056);

                // The room id is passed through unchanged from the creation data; CreateWall
                // discards it and returns only the wall.
                result = (creationData.RoomIdValue, newWall);
            }
        }

        return result;
    }

    private List<T> P_CreateRooms(ICollection<T> wallItems, IRoomsCreationData operationData, ListControlCoreService<T> listService)
    {
        var document = app.GetDocument();

        // Only these two failure ids are asked for; elements the handler reports for them are
        // deleted after each room is placed.
        FailureHandler failureHandler = new FailureHandler() {
            ReturnFailingsIdsDescriptionIds = [
                MelriZa.Resources.Constants.FailureIds.RoomNotEnclosed,
                MelriZa.Resources.Constants.FailureIds.RoomsInSameRegionRooms
            ]
        };
        List<T> createdRoomItems = new List<T>();
        // All host levels, used as candidates when a linked wall's level is matched by elevation.
        List<Level> allDocumentLevels = document.GetElementsOfClass<Level>(false, null);

        // The group is assimilated at the end, so the room creation, deletions and naming become
        // one undo step.
        using (TransactionGroup transGroup = new(document, TransactionStrings.CreateRooms))
        {
            transGroup.Start();

            SpatialElementBoundaryOptions boundaryOpts = new SpatialElementBoundaryOptions
            {
                SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish,
                StoreFreeBoundaryFaces = true
            };
            // Uses the finish boundary location; the calculator later yields each kept room's
            // solid for placement data.
            SpatialElementGeometryCalculator calculator = new SpatialElementGeometryCalculator(document, boundaryOpts);

            // ---------------------------------
            // resolve linked walls and selected file levels
            // ---------------------------------

            List<string> validWallGuids = new List<string>();
            // Levels on which rooms will be placed, in the order their first wall was met.
            List<Level> documentLevels = new List<Level>();
            List<long> documentLevelsIds = new();
            // Maps each newly created room to the level it was placed on; it drives both the
            // boundary check and the numbering.
            var wallTransforms = new Dictionary<Room, Level>();
            // Cache of linked level to host level, so each linked level is matched by elevation
            // only once.
            var levelTransdormation = new Dictionary<Level, Level>();

            foreach (var wallItem in wallItems)
            {
                // Returns the wall together with the transform of its link, if any, which is
                // needed to bring linked elevations into host coordinates.
                var wallData = wallItem.GetElementData<T, Wall>(document);
                var wall = wallData?.Element;
                
                if (wall is null || wall.IsValidObject == false)
                    continue;

                // Selected walls are recognised later by UniqueId when a room's boundary is
                // checked for walls outside the selection.
                validWallGuids.Add(wall.UniqueId);

                // A wall whose level id is already recorded adds no new level.
                if (documentLevelsIds?.Contains(wall.LevelId.GetValue()) == true)
                    continue;
                
                var levelElement = wall!.Document.GetElement(wall.LevelId) as Level;
                var levelInDocument = levelElement;
                if (wall.Document.IsLinked && levelElement != null)
                {
                    double elevation = levelElement.Elevation;
                    if (wallData!.Transform is not null)
                        elevation = wallData.Transform.OfPoint(MelriZa.Utils.GeometryUtils.WithNewZValue(XYZ.Zero, elevation)).Z;

                    if (levelTransdormation.Keys.Contains(levelElement))
                        levelInDocument = levelTransdormation[levelElement];
                    else
                    {
                        // Nearest host level by absolute elevation difference. Example: 12 ft
                        // against host levels at 0, 11.5 and 13 ft picks 11.5. Ties keep
                        // allDocumentLevels order because OrderBy is stable.
                        var nearestLevel = allDocumentLevels.OrderBy(l => Math.Abs(l.Elevation - elevation))?.FirstOrDefault();
                        if (nearestLevel != null)
                        {
                            levelTransdormation.Add(levelElement, nearestLevel);
                            levelInDocument = nearestLevel;
                        }
                    }
                }

                // A level that could not be resolved is recorded as -1.
                documentLevelsIds?.Add(levelInDocument?.Id?.GetValue() ?? -1);
                documentLevels!.Add(levelInDocument!);
            }

            // Sets the progress range to the number of collected levels; each level later adds one
            // step.
            listService?.ProgressIncrementUpdate(documentLevels?.Count ?? 1);

            // ---------------------------------
            // create rooms
            // ---------------------------------

            if (documentLevels?.Count > 0)
            {
                // CreateRooms transaction
                using (Transaction transaction = new(document, "Create Rooms"))
                {
                    transaction.Start();

                    FailureHandlingOptions failOpt = transaction.GetFailureHandlingOptions();
                    failOpt.SetFailuresPreprocessor(failureHandler);
                    transaction.SetFailureHandlingOptions(failOpt);

                    foreach (Level level in documentLevels!)
                    {
                        // Plan topology of the level, whose closed circuits are candidate room
                        // regions.
                        var topology = document.get_PlanTopology(level);
                        if (topology != null)
                        {
                            int planCircuitsCount = topology.Circuits?.OfType<PlanCircuit>()?.Count() ?? 0;
                            if (planCircuitsCount > 0)
                            {
                                foreach (PlanCircuit circuit in topology.Circuits)
                                {
                                    // Circuits that already hold a room are skipped, so rerunning
                                    // on the same walls does not duplicate rooms.
                                    if (circuit.IsRoomLocated == false && level != null)
                                    {
                                        try
                                        {
                                            Room? room = null;
                                            room = document.Create?.NewRoom(null, circuit);

                                            if (room == null)
                                                continue;

                                            // The room's level is set explicitly to the collected
                                            // level, which for linked walls is the matched host
                                            // level.
                                            room.get_Parameter(BuiltInParameter.ROOM_LEVEL_ID)?.Set(level.Id);
                                            wallTransforms.Add(room, level);

                                            // Elements the handler flagged during this placement
                                            // are deleted right away, and the list is cleared so
                                            // the next room starts with no flagged ids.
                                            if (failureHandler.ProblematicIds?.Count > 0)
                                            {
                                                MelriZa.Utils.GeometryUtils.DeleteElementsById(document, failureHandler.ProblematicIds, false, false);
                                                failureHandler.ClearProblematicIds();
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            app.ExceptionHandler.AppendToExceptionMessage(MelriZa.Utils.MessageUtils.FormatErrorLogMessagePart(string.Empty, "Create Room by Plan Circuit", ex.Message, ex.StackTrace));
                                        }
                                    }
                                }
                            }
                        }
                        // One progress step per level, whether or not any room was placed on it.
                        listService?.ProgressIncrement(1);
                    }
                    transaction.Commit();
                }

                // ---------------------------------
                // resolve created rooms
                // ---------------------------------

                if (wallTransforms?.Count > 0)
                {
                    List<RoomPlacementData> roomPlacementDatas = new List<RoomPlacementData>();
                    List<ElementId> thereAreLoosyBoundingWallsIds = new();
                    foreach (var wt in wallTransforms)
                    {
                        // Finish-location segments of all boundary loops, flattened into one
                        // sequence.
                        var boundarySegments = wt.Key.GetBoundarySegments(new SpatialElementBoundaryOptions { SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Finish })?.SelectMany(s => s);
                        // The first boundary element that is a Wall not among the selected
                        // UniqueIds; non-wall boundaries such as columns or separation lines do
                        // not count.
                        var boundaryWall = boundarySegments?.Select(s => document.GetElement(s.ElementId)).ToList()?.FirstOrDefault(e => e is Wall w && validWallGuids?.Contains(w!.UniqueId) == false);

                        if (boundaryWall != null)
                        {
                            thereAreLoosyBoundingWallsIds.Add(wt.Key.Id);
                            continue;
                        }

                        // The solid may be null; the room is still kept for numbering.
                        Solid? roomSolid = calculator.CalculateSpatialElementGeometry(wt.Key)?.GetGeometry();
                        var roomData = new RoomPlacementData(wt.Key, roomSolid);
                        roomPlacementDatas.Add(roomData);
                    }

                    if (thereAreLoosyBoundingWallsIds?.Count > 0)
                    {
                        // remove all rooms that are bounded by selected and unselected walls at same level
                        MelriZa.Utils.GeometryUtils.DeleteElementsById(document, thereAreLoosyBoundingWallsIds, true, false);
                    }

                    // ---------------------------------
                    // naming of created rooms
                    // ---------------------------------

                    if (roomPlacementDatas?.Count > 0)
                    {
                        // Name Rooms transaction
                        using (Transaction transaction = new(document, "Name Rooms"))
                        {
                            transaction.Start();

                            // Order: by level elevation, then by centroid Y descending, then by X
                            // ascending. Example: centroids (0,10), (5,10) and (3,2) on one level
                            // are numbered in that order.
                            var sortedDatas = roomPlacementDatas!.OrderBy(d => d.Level.Elevation).ThenByDescending(d => d.Centroid?.Y).ThenBy(d => d.Centroid?.X);
                            // The counter is shared by all levels, so numbering continues across
                            // floors instead of restarting.
                            int i = 1;
                            foreach (var roomData in sortedDatas)
                            {
                                if (roomData?.Room != null)
                                {
                                    try
                                    {
                                        // Numbers below 10 get a leading zero. Example: prefix "A"
                                        // gives "A 07" for 7 and "A 10" for 10.
                                        string roomNumber = (i < 10) ? String.Concat(operationData.RoomPrefix, " 0", i.ToString()) : String.Concat(operationData.RoomPrefix, " ", i.ToString());
                                        roomData.Room.get_Parameter(BuiltInParameter.ROOM_NUMBER)?.Set(roomNumber);
                                    }
                                    catch (Exception ex)
                                    {
                                        app.ExceptionHandler.AppendToExceptionMessage(MelriZa.Utils.MessageUtils.FormatErrorLogMessagePart(string.Empty, "Name Room", ex.Message, ex.StackTrace));
                                    }

                                    // The counter advances even if setting the number threw, so a
                                    // failed room leaves a gap in the sequence.
                                    i++;
                                    listService?.OperationsCountIncrement(1);
                                    // The item is added whether or not naming succeeded; rooms
                                    // deleted for touching unselected walls never reach this list.
                                    createdRoomItems.Add(roomData.Room.CreateItem<T>()!);
                                }
                            }
                            transaction.Commit();
                        }
                    }
                }
            }
            else
                listService?.UpdateIncomingMessage(MelriZa.Resources.Strings.MessageStrings.NoLevelForCreation, DialogType.StatusInformation);

            // Final progress step.
            listService?.ProgressIncrement(1);

            // Merges every transaction in the group into a single undo step.
            transGroup.Assimilate();
        }

        return createdRoomItems;
    }
}
