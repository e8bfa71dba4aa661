/*
 * Builds the Revit-side data for creating floors or ceilings and resolves its level, element type
 * and numeric values. GetRevitClass and GetHorizontalElemsDataWithRoomItemData fill the object
 * first, then call SetLevel, SetHorizontalElemType and SetPropertiesByParamValues in that order.
 * This keeps the derived fields in line with the current parameters and type name.
 * IsCeilingOperation steers every choice between floor and ceiling settings. AllProjectLevels is
 * kept for the level snapping done later in SingleOperationDataExtensions.
 */
using MelriZa.Model.Data.Operation;
using MelriZa.Services;
using Autodesk.Revit.DB;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Model.Tree.Items;
using MelriZa.Model.Dtos.Storage;

namespace MelriZa.Extensions.Data
{
    internal static class RevitHorizontalElemsCreationDataExtensions
    {
        internal static RevitHorizontalElemsCreationData GetRevitClass
            (this IHorizontalElemsCreationData baseData, RevitDataRetriever retriever)
        {
            // An object that already is the Revit class is returned as the same instance, with no
            // level, type or value resolution.
            if (baseData is RevitHorizontalElemsCreationData revitCreationData)
                return revitCreationData;

            revitCreationData = new RevitHorizontalElemsCreationData();
            // The project's levels are read before the copy and stay null when no retriever is
            // given.
            revitCreationData.AllProjectLevels = retriever?.GetLocalLevels();
            revitCreationData.CopyPropertyValues(baseData);

            revitCreationData.SetLevel(retriever);
            revitCreationData.SetHorizontalElemType(retriever);
            revitCreationData.SetPropertiesByParamValues();

            return revitCreationData;
        }

        internal static void SetLevel
            (this RevitHorizontalElemsCreationData operationData, RevitDataRetriever retriever)
        {
            // Without a retriever, Level keeps its previous value. Otherwise Level becomes null
            // unless ElevationParam exists and is locked to a level. In that case it is the first
            // document level whose name equals LevelName, or null if no name matches.
            if (retriever == null) return;

            var doc = retriever.GetActiveDocument();
            operationData.Level = !(operationData.ElevationParam?.IsLockedToLevel ?? false) ? null
                : doc.GetElementsOfClass<Level>()?.FirstOrDefault
                (l => l.Name == operationData.ElevationParam.LevelName);
        }

        internal static void SetHorizontalElemType
            (this RevitHorizontalElemsCreationData operationData, RevitDataRetriever retriever)
        {
            if (retriever == null || operationData.TypeName == null) return;

            var doc = retriever.GetActiveDocument();
            // IsCeilingOperation decides the class searched for: CeilingType for ceilings and
            // FloorType otherwise. Without an active document the type becomes null.
            operationData.HorizontalElemType = !operationData.IsCeilingOperation ?
                doc?.GetFirstElementOfFamilyAndType<FloorType>(
                    operationData.TypeName) : doc?.GetFirstElementOfFamilyAndType<CeilingType>
                        (operationData.TypeName);
        }

        internal static void SetPropertiesByParamValues
            (this RevitHorizontalElemsCreationData operationData)
        {
            // Only non-null parameters overwrite Elevation and OutlineOffset, taking the global
            // value when IsGlobal is set. Each also stores its parameter's id as an ElementId.
            if (operationData.ElevationParam != null)
            {
                operationData.Elevation = operationData.ElevationParam.IsGlobal ?
                    operationData.ElevationParam.InternalGlobalValue :
                    operationData.ElevationParam.InternalValue;
                operationData.ElevationGlobalParamId = operationData.ElevationParam.IdValue.NewElementId();
            }

            if (operationData.OutlineOffsetParam != null)
            {
                operationData.OutlineOffset = operationData.OutlineOffsetParam.IsGlobal ?
                   operationData.OutlineOffsetParam.InternalGlobalValue :
                   operationData.OutlineOffsetParam.InternalValue;
                operationData.OutlineOffsetGlobalParamId =
                    operationData.OutlineOffsetParam.IdValue.NewElementId();
            }
        }

        internal static RevitHorizontalElemsCreationData GetHorizontalElemsDataWithRoomItemData
            (this RevitHorizontalElemsCreationData originalData, RoomItem roomItem, RevitDataRetriever retriever)
        {
            // Works on a clone, so the shared template keeps its own type and parameters while
            // each room gets its own.
            var data = originalData.Clone();
            data.TypeName = data.IsCeilingOperation ? roomItem.CeilingTypeName : roomItem.FloorTypeName;
            // The elevation parameter is taken in its lock-to-level form and then forced onto the
            // level named by the room-level resource string. SetLevel then looks for a document
            // level with exactly that name. When none matches, Level stays null, which makes the
            // room-based CreateSingleCreationData snap to the room's own level instead.
            data.ElevationParam = data.IsCeilingOperation ?
                roomItem.CeilingElevationParam.GetLockToLevelVersion<double>() : roomItem.FloorElevationParam.GetLockToLevelVersion<double>();
            data.ElevationParam.IsLockedToLevel = true;
            data.ElevationParam.LevelName = Resources.Strings.GeneralStrings.Level_RoomLevel;
            // Outline offset follows the same ceiling-or-floor choice but is used as stored on the
            // room item.
            data.OutlineOffsetParam = data.IsCeilingOperation ?
                roomItem.CeilingOutlineOffsetParam : roomItem.FloorOutlineOffsetParam;

            // Order matters here, since SetLevel reads the lock state and level name assigned just
            // above.
            data.SetLevel(retriever);
            data.SetHorizontalElemType(retriever);
            data.SetPropertiesByParamValues();

            return data;
        }

        internal static RevitHorizontalElemsCreationData Clone(this RevitHorizontalElemsCreationData thisData)
        {
            // Copies by property assignment, including AllProjectLevels, so the level list and
            // parameter objects are shared with the source.
            var copy = new RevitHorizontalElemsCreationData();
            copy.CopyPropertyValues(thisData);
            return copy;
        }

        internal static void CopyPropertyValues(this RevitHorizontalElemsCreationData thisData, 
            RevitHorizontalElemsCreationData sourceData)
        {
            thisData.SourceElements = sourceData.SourceElements;
            thisData.IsCeilingOperation = sourceData.IsCeilingOperation;
            thisData.OutlineLimit = sourceData.OutlineLimit;
            thisData.SillPosition = sourceData.SillPosition;
            thisData.ElevationParam = sourceData.ElevationParam;
            thisData.OutlineOffsetParam = sourceData.OutlineOffsetParam;
            thisData.TypeName = sourceData.TypeName;
            thisData.PreventCurtainWallOffset = sourceData.PreventCurtainWallOffset;
            thisData.HorizontalElemType = sourceData.HorizontalElemType;
            thisData.Level = sourceData.Level;
            thisData.Elevation = sourceData.Elevation;
            thisData.OutlineOffset = sourceData.OutlineOffset;
            thisData.ElevationGlobalParamId = sourceData.ElevationGlobalParamId;
            thisData.OutlineOffsetGlobalParamId = sourceData.OutlineOffsetGlobalParamId;
            thisData.AllProjectLevels = sourceData.AllProjectLevels;
        }
    }
}
