using Autodesk.Revit.DB;

namespace MelriZa.Extensions.ContinuationExtensions;

public static class WallLocationExtensions
{
    /// <summary>
    /// Gets the location curve of a wall (null when the wall has none).
    /// </summary>
    public static LocationCurve LocationCurve(this Wall wall) => wall.Location as LocationCurve;
}
