/*
 * Turns operation-wide creation settings into per-element creation records for walls, frames and
 * floors or ceilings, each with a fresh Guid. When an element's level differs from the
 * operation's, or the operation has no level, the level elevation is first mapped through the
 * element's Transform. It is then snapped to the nearest entry of AllProjectLevels, and the
 * difference moves into the base offset or elevation so the absolute height is kept. Wall records
 * also find the level above and cache it in the operation's LevelAboveToLevel map, so these calls
 * mutate that map.
 */
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Model.Data;
using MelriZa.Model.Data.Operation;
using Autodesk.Revit.DB;
using Curve = Autodesk.Revit.DB.Curve;
using Room = Autodesk.Revit.DB.Architecture.Room;
using MelriZa.Model.Tree.Items;
using MelriZa.Enums.Modes;
using MelriZa.Services;
using MelriZa.Utils;

namespace MelriZa.Extensions
{
    internal static class SingleOperationDataExtensions
    {
        /// <summary>
        /// Every listed field is copied. Passing cloneId as false gives the copy a new Guid so it
        /// becomes a separate record. Reference values such as Curve and the levels are shared, not
        /// duplicated.
        /// </summary>
        internal static SingleWallCreationData Clone(this SingleWallCreationData creationData, bool cloneId = true) =>
            new()
            {
                Id = cloneId ? creationData.Id : Guid.NewGuid(),
                TargetSide = creationData.TargetSide,
                Curve = creationData.Curve,
                LevelId = creationData.LevelId,
                IsLockedToTopLevel = creationData.IsLockedToTopLevel,

                WallType = creationData.WallType,

                TopLevel = creationData.TopLevel,
                BaseOffset = creationData.BaseOffset,
                HeightOffset = creationData.HeightOffset,

                BaseOffsetGlobalParamId = creationData.BaseOffsetGlobalParamId,
                HeightOffsetGlobalParamId = creationData.HeightOffsetGlobalParamId,

                ProperHeight = creationData.ProperHeight,
                RoomIdValue = creationData.RoomIdValue,
                IsRoomBoundingAllowed = creationData.IsRoomBoundingAllowed,
                SlantAngle = creationData.SlantAngle,
                OriginalBoundaryIdValues = creationData.OriginalBoundaryIdValues,
            };

        internal static SingleWallCreationData CreateSingleCreationData<T>
            (this IRevitWallsCreationData operationData, Curve curve, WallType wallType,
            Level? creationLevel = null, ElementData<T>? elementData = null, double? slantAngle = null, long roomIdValue = -1, List<long>? originalBoundaryIdValues = null)
            where T : Element
        {
            // Starts from the operation-wide values. LevelId prefers the given creationLevel and
            // otherwise falls back to the operation's level, which may be null.
            var singleCreationData = new SingleWallCreationData
            {
                Id = Guid.NewGuid(),
                TargetSide = operationData.TargetSide,
                Curve = curve,
                LevelId = creationLevel != null ?
                    creationLevel.Id :
                    operationData.CreationLevel?.Id,
                IsLockedToTopLevel = operationData.HeightParam.IsLockedToLevel,
                WallType = wallType,
                BaseOffset = operationData.BaseOffset,
                HeightOffset = operationData.HeightOffset,

                BaseOffsetGlobalParamId = operationData.BaseOffsetGlobalParamId,
                HeightOffsetGlobalParamId = operationData.HeightOffsetGlobalParamId,

                RoomIdValue = roomIdValue,
                IsRoomBoundingAllowed = operationData.IsRoomBoundingAllowed,
                SlantAngle = slantAngle,
                OriginalBoundaryIdValues = originalBoundaryIdValues,
                LinkInstanceId = elementData?.LinkInstanceId,
            };

            // Snapping runs only for a creationLevel that differs from the operation's own. A null
            // or identical level keeps the operation's top level and height.
            if (creationLevel != null && !creationLevel.Equals(operationData.CreationLevel))
            {
                // The elevation is the Z of the point (0, 0, elevation) after the element's
                // Transform, so a level from a linked model is measured in host coordinates.
                // Without a transform the raw elevation is used.
                var creationLevelElevation = elementData?.Transform != null ?
                    elementData.Transform.OfPoint(XYZ.Zero.WithNewZValue(creationLevel.Elevation)).Z :
                    creationLevel.Elevation;

                // Picks the nearest level by absolute difference. OrderBy is stable, so on a tie
                // the earlier level in AllProjectLevels wins. With no levels, the record keeps
                // creationLevel's id and an unchanged base offset.
                var closestLevel =
                    operationData.AllProjectLevels?.OrderBy(l => Math.Abs(creationLevelElevation - l.Elevation))
                    .FirstOrDefault();

                if (closestLevel != null)
                {
                    singleCreationData.LevelId = closestLevel.Id;
                    // The gap moves into BaseOffset so the wall base stays at the same height:
                    // elevation 10.5 with nearest level 10 adds 0.5.
                    singleCreationData.BaseOffset += creationLevelElevation - closestLevel.Elevation;
                }

                // The map caches the level above for each creation level, so walls sharing a level
                // reuse one lookup. A newly found level is added to the operation's map below.
                if (operationData.LevelAboveToLevel?.Keys?.Contains(creationLevel) == true)
                    singleCreationData.TopLevel = operationData.LevelAboveToLevel[creationLevel];
                else
                {
                    // The level above is the lowest project level strictly higher than the
                    // creation elevation, so a level at the same height does not count. If none
                    // exists, the creation level itself becomes the top level.
                    var levelAbove = operationData.AllProjectLevels?
                        .Where(l => l.Elevation > creationLevelElevation)
                        .OrderBy(l => l.Elevation)
                        .FirstOrDefault();

                    if (levelAbove != null)
                    {
                        operationData.LevelAboveToLevel?.Add(creationLevel, levelAbove);
                        singleCreationData.TopLevel = levelAbove;
                    }
                    else
                        singleCreationData.TopLevel = creationLevel;
                }

                // A wall not locked to a top level takes HeightOffset directly as its height.
                singleCreationData.ProperHeight = 0;

                // Measured from the nearest project level, since BaseOffset already holds the
                // snap adjustment. For example, top 6, nearest level 3, base offset 0.2 and height
                // offset 0 give 2.8.
                if (singleCreationData.IsLockedToTopLevel && singleCreationData.TopLevel != null)
                    singleCreationData.ProperHeight = singleCreationData.TopLevel.Elevation -
                        (closestLevel?.Elevation ?? creationLevelElevation) - singleCreationData.BaseOffset +
                        singleCreationData.HeightOffset;
                else
                    singleCreationData.ProperHeight = singleCreationData.HeightOffset;
            }
            else
            {
                // On the same level, the operation's precomputed top level and height apply
                // unchanged.
                singleCreationData.TopLevel = operationData.TopLevel;
                singleCreationData.ProperHeight = operationData.ProperHeight;
            }

            return singleCreationData;
        }

        /// <summary>
        /// Frame records carry no room, so RoomId is -1. A non-null individualOffset, zero
        /// included, replaces the operation's HorizontalOffset. Both end-point placement modes set
        /// IsFromWallEndPoints.
        /// </summary>
        internal static SingleFrameCreationData CreateSingleCreationData
            (this RevitFramesCreationData operationData, HostObject targetWall, double? individualOffset = null) =>
            new()
            {
                Id = Guid.NewGuid(),
                RoomId = -1,
                TargetWall = targetWall,
                FrameType = operationData.FrameType,
                Elevation = operationData.Elevation,
                HorizontalOffset = individualOffset ?? operationData.HorizontalOffset,
                ElevationGlobalParamId = operationData.ElevationGlobalParamId,
                HorizontalOffsetGlobalParamId = operationData.HorizontalOffsetGlobalParamId,
                IsFromWallEndPoints = operationData.PlacementMode == FramePlacementMode.FromStartToEnd ||
                    operationData.PlacementMode == FramePlacementMode.FromEndToStart,
                IsInteriorFacingExternal = operationData.IsInteriorFacingExternal,
                IsInsertionDimensionLocked = operationData.IsInsertionDimensionLocked,
                NumberOfFrames = operationData.NumberOfFrames,
            };

        internal static SingleHorizontalElemCreationData CreateSingleCreationData
            (this RevitHorizontalElemsCreationData operationData, ElementData<Room> roomData)
        {
            // RoomId is the room element's id value, or -1 when there is no room.
            var singleCreationData = new SingleHorizontalElemCreationData
            {
                Id = Guid.NewGuid(),
                RoomId = roomData?.Element?.Id.GetValue() ?? -1,
                HorizontalElemType = operationData.HorizontalElemType,
                Level = operationData.Level,
                Elevation = operationData.Elevation,
                ElevationGlobalParamId = operationData.ElevationGlobalParamId,
                OutlineOffset = operationData.OutlineOffset,
                OutlineOffsetGlobalParamId = operationData.OutlineOffsetGlobalParamId,
                PreventCurtainWallOffset = operationData.PreventCurtainWallOffset,
                OutlineLimit = operationData.OutlineLimit,
            };

            // The room's own level is snapped to the nearest project level only when the operation
            // has no fixed level, for example when the room-level name matched no document level.
            if (operationData.Level == null && roomData?.Element?.Level != null)
            {
                var creationLevelElevation = roomData.Transform != null ?
                    roomData.Transform.OfPoint(XYZ.Zero.WithNewZValue(roomData.Element.Level.Elevation)).Z :
                    roomData.Element.Level.Elevation;

                var closestLevel =
                 operationData.AllProjectLevels?.OrderBy(l => Math.Abs(creationLevelElevation - l.Elevation))
                 .FirstOrDefault();

                if (closestLevel != null)
                {
                    singleCreationData.Level = closestLevel;
                    // The gap is added to Elevation: a room level at 3.2 in host coordinates with
                    // nearest level 3.0 raises Elevation by 0.2.
                    singleCreationData.Elevation += creationLevelElevation - closestLevel.Elevation;
                }
            }

            return singleCreationData;
        }

        internal static SingleHorizontalElemCreationData CreateSingleCreationData
            (this RevitHorizontalElemsCreationData operationData, ElementData<FamilyInstance> frameData)
        {
            // Holds the same fields as the room-based record, but with no room, so RoomId is -1.
            var singleCreationData = new SingleHorizontalElemCreationData
            {
                Id = Guid.NewGuid(),
                RoomId = -1,
                HorizontalElemType = operationData.HorizontalElemType,
                Level = operationData.Level,
                Elevation = operationData.Elevation,
                ElevationGlobalParamId = operationData.ElevationGlobalParamId,
                OutlineOffset = operationData.OutlineOffset,
                OutlineOffsetGlobalParamId = operationData.OutlineOffsetGlobalParamId,
                PreventCurtainWallOffset = operationData.PreventCurtainWallOffset,
                OutlineLimit = operationData.OutlineLimit,
            };

            if (operationData.Level == null && frameData?.Element != null)
            {
                // The frame's level is read from the frame's own document, which is the linked
                // document for a linked frame. A missing level counts as elevation 0.
                var frameOriginalLevel = frameData.Element.Document.GetElement(frameData.Element.LevelId) as Level;

                var creationLevelElevation = frameData.Transform != null ?
                    frameData.Transform.OfPoint(XYZ.Zero.WithNewZValue(frameOriginalLevel?.Elevation ?? 0)).Z :
                    frameOriginalLevel?.Elevation ?? 0;

                var closestLevel =
                    operationData.AllProjectLevels?.OrderBy(l => Math.Abs(creationLevelElevation - l.Elevation))
                    .FirstOrDefault();

                if (closestLevel != null)
                {
                    // The frame's sill height, or 0 when the parameter is missing, is added on top
                    // of the level gap. For example, a level at 3.0 snapped to 3.0 with a sill of
                    // 0.9 adds 0.9. This happens only when a nearest level was found.
                    var originalSillHeightParam = frameData.Element.get_Parameter(BuiltInParameter.INSTANCE_SILL_HEIGHT_PARAM);
                    var testValue = originalSillHeightParam?.AsDouble() ?? 0;

                    singleCreationData.Level = closestLevel;
                    singleCreationData.Elevation += creationLevelElevation -
                        closestLevel.Elevation + testValue;
                }
            }

            return singleCreationData;
        }
    }
}
