/*
 * Converts between ElementId and its long value in both directions.
 */
using Autodesk.Revit.DB;

namespace MelriZa.Extensions;

public static class IdExtensions
{
    public static long GetValue(this ElementId elementId)
    {
        return elementId.Value;
    }

    public static ElementId NewElementId(this long idValue)
    {
        return new ElementId(idValue);
    }
}
