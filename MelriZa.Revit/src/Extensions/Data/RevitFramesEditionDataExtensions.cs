/*
 * Converts frame-editing settings into the Revit-side data object and fills its numeric offsets
 * from parameter objects. GetRevitClass copies the interface's values into a new instance and then
 * calls SetPropertiesByParamValues, so the offsets follow the parameters. Clone duplicates an
 * existing instance by property assignment.
 */
using MelriZa.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Model.Tree.Items;
using MelriZa.Model.Dtos.Storage;

namespace MelriZa.Extensions.Data
{
    internal static class RevitFramesEditionDataExtensions
    {
        internal static RevitFramesEditionData GetRevitClass
            (this IFramesEditionData baseData)
        {
            // An instance already of the Revit class comes back unchanged, without its offsets
            // being re-derived.
            if (baseData is RevitFramesEditionData revitEditionData)
                return revitEditionData;

            revitEditionData = new RevitFramesEditionData();
            revitEditionData.CopyPropertyValues(baseData);
            revitEditionData.SetPropertiesByParamValues();

            return revitEditionData;
        }

        internal static void SetPropertiesByParamValues
            (this RevitFramesEditionData operationData)
        {
            // Each offset is overwritten only when its parameter is set, and IsGlobal chooses the
            // global value over the local one. Unlike the creation data, no parameter ids are
            // recorded.
            if (operationData.VerticalOffsetParam != null)
            {
                operationData.VerticalOffset = operationData.VerticalOffsetParam.IsGlobal ?
                    operationData.VerticalOffsetParam.InternalGlobalValue :
                    operationData.VerticalOffsetParam.InternalValue;
            }

            if (operationData.HorizontalOffsetParam != null)
            {
                operationData.HorizontalOffset = operationData.HorizontalOffsetParam.IsGlobal ?
                   operationData.HorizontalOffsetParam.InternalGlobalValue :
                   operationData.HorizontalOffsetParam.InternalValue;
            }
        }
        
        internal static RevitFramesEditionData Clone(this RevitFramesEditionData thisData)
        {
            // Any reference-typed values, such as SourceElements and both parameter objects, are
            // shared with the source rather than duplicated.
            var copy = new RevitFramesEditionData();
            copy.CopyPropertyValues(thisData);
            return copy;
        }

        internal static void CopyPropertyValues(this RevitFramesEditionData thisData,
            RevitFramesEditionData sourceData)
        {
            thisData.SourceElements = sourceData.SourceElements;
            thisData.Edition = sourceData.Edition;
            thisData.HandlingMode = sourceData.HandlingMode;
            thisData.VerticalOffsetParam = sourceData.VerticalOffsetParam;
            thisData.HorizontalOffsetParam = sourceData.HorizontalOffsetParam;
            thisData.VerticalOffset = sourceData.VerticalOffset;
            thisData.HorizontalOffset = sourceData.HorizontalOffset;
        }
    }
}
