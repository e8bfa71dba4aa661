/*
 * Links a writable parameter that supports global parameters to a valid global parameter id.
 * Returns true only when that link was made. Otherwise nothing changes.
 */
using Autodesk.Revit.DB;


namespace MelriZa.Extensions;

internal static class ParameterExtensions
{
    internal static bool TryToAssignGlobalValue(this Parameter parameter, ElementId globalParameterId)
    {
        var result = false;
        if (parameter != null && !parameter.IsReadOnly && parameter.CanBeAssociatedWithGlobalParameters() && globalParameterId != null && globalParameterId != ElementId.InvalidElementId)
        {
            parameter.AssociateWithGlobalParameter(globalParameterId);
            result = true;
        }

        return result;
    }
}
