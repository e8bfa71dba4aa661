/*
 * Turns frame-creation settings into the Revit-side data object and resolves its derived values.
 * GetRevitClass and GetFramesCreationData both fill or clone an instance first. They then call
 * SetFrameType and SetPropertiesByParamValues, so the family symbol and numeric fields follow the
 * current type name and parameter objects. Clone and CopyPropertyValues let per-room variants
 * start from a shared template without reassigning the template's own properties.
 */
using MelriZa.Model.Data.Operation;
using MelriZa.Services;
using Autodesk.Revit.DB;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Model.Tree.Items;
using MelriZa.Model.Dtos.Storage;

namespace MelriZa.Extensions.Data
{
    internal static class RevitFramesCreationDataExtensions
    {
        internal static RevitFramesCreationData GetRevitClass
            (this IFramesCreationData baseData, RevitDataRetriever retriever)
        {
            // An instance that already is the Revit class is returned as the same object, not
            // copied, and its type and values are not re-resolved.
            if (baseData is RevitFramesCreationData revitCreationData)
                return revitCreationData;

            // Derived fields are resolved only after the copy, so they reflect the copied type
            // name and parameter objects.
            revitCreationData = new RevitFramesCreationData();
            revitCreationData.CopyPropertyValues(baseData);

            revitCreationData.SetFrameType(retriever);
            revitCreationData.SetPropertiesByParamValues();

            return revitCreationData;
        }

        internal static void SetFrameType
            (this RevitFramesCreationData operationData, RevitDataRetriever retriever)
        {
            // With no retriever or no type name the method returns early and FrameType keeps its
            // previous value. With a retriever but no active document, FrameType becomes null
            // through the null-conditional call.
            if (retriever == null || operationData.TypeName == null) return;

            var doc = retriever.GetActiveDocument();
            operationData.FrameType = doc?.GetFirstElementOfFamilyAndType<FamilySymbol>(
                operationData.TypeName);
        }

        internal static void SetPropertiesByParamValues
            (this RevitFramesCreationData operationData)
        {
            // Each parameter is applied only when present, and a null parameter leaves its field
            // at the copied value. IsGlobal picks InternalGlobalValue over InternalValue.
            if (operationData.ElevationParam != null)
            {
                operationData.Elevation = operationData.ElevationParam.IsGlobal ?
                    operationData.ElevationParam.InternalGlobalValue :
                    operationData.ElevationParam.InternalValue;
                operationData.ElevationGlobalParamId = operationData.ElevationParam.IdValue.NewElementId();
            }

            if (operationData.HorizontalOffsetParam != null)
            {
                operationData.HorizontalOffset = operationData.HorizontalOffsetParam.IsGlobal ?
                   operationData.HorizontalOffsetParam.InternalGlobalValue :
                   operationData.HorizontalOffsetParam.InternalValue;
                operationData.HorizontalOffsetGlobalParamId =
                    operationData.HorizontalOffsetParam.IdValue.NewElementId();
            }

            // NumberOfFrames records no parameter id, unlike elevation and horizontal offset.
            if (operationData.NumberOfFramesParam != null)
            {
                operationData.NumberOfFrames = operationData.NumberOfFramesParam.IsGlobal ?
                   operationData.NumberOfFramesParam.InternalGlobalValue :
                   operationData.NumberOfFramesParam.InternalValue;
            }
        }

        internal static RevitFramesCreationData GetFramesCreationData(this RevitFramesCreationData originalData,
            RoomItem roomItem, RevitDataRetriever retriever)
        {
            // Works on a clone so the template shared across rooms keeps its type name and
            // parameters. NumberOfFramesParam and the other copied fields carry over unchanged.
            var data = originalData.Clone();
            // FrameMode Door takes the room's door settings, and any other mode falls through to
            // the window settings.
            data.TypeName = data.FrameMode == Enums.Modes.FrameMode.Door ? roomItem.DoorTypeName : roomItem.WindowTypeName;
            data.ElevationParam = data.FrameMode == Enums.Modes.FrameMode.Door ?
                roomItem.DoorElevationParam : roomItem.WindowElevationParam;
            data.HorizontalOffsetParam = data.FrameMode == Enums.Modes.FrameMode.Door ?
                roomItem.DoorHorizontalOffsetParam : roomItem.WindowHorizontalOffsetParam;

            // Re-resolving is required here because the swapped type name and parameters leave the
            // cloned FrameType, Elevation and HorizontalOffset stale.
            data.SetFrameType(retriever);
            data.SetPropertiesByParamValues();

            return data;
        }
        
        internal static RevitFramesCreationData Clone(this RevitFramesCreationData thisData)
        {
            // Uses plain property assignment, so reference-typed values such as SourceElements and
            // the parameter objects end up shared between copy and source.
            var copy = new RevitFramesCreationData();
            copy.CopyPropertyValues(thisData);
            return copy;
        }

        internal static void CopyPropertyValues(this RevitFramesCreationData thisData,
            RevitFramesCreationData sourceData)
        {
            thisData.SourceElements = sourceData.SourceElements;
            thisData.FrameMode = sourceData.FrameMode;
            thisData.PlacementMode = sourceData.PlacementMode;
            thisData.CreationByRetrievalMode = sourceData.CreationByRetrievalMode;
            thisData.ElevationParam = sourceData.ElevationParam;
            thisData.HorizontalOffsetParam = sourceData.HorizontalOffsetParam;
            thisData.NumberOfFramesParam = sourceData.NumberOfFramesParam;
            thisData.TypeName = sourceData.TypeName;
            thisData.IsInsertionDimensionLocked = sourceData.IsInsertionDimensionLocked;
            thisData.IsInteriorFacingExternal = sourceData.IsInteriorFacingExternal;
            thisData.FrameType = sourceData.FrameType;
            thisData.Elevation = sourceData.Elevation;
            thisData.HorizontalOffset = sourceData.HorizontalOffset;
            thisData.ElevationGlobalParamId = sourceData.ElevationGlobalParamId;
            thisData.HorizontalOffsetGlobalParamId = sourceData.HorizontalOffsetGlobalParamId;
            thisData.NumberOfFrames = sourceData.NumberOfFrames;
        }
    }
}
