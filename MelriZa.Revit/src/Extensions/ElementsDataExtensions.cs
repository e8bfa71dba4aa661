/*
 * Maps a point through the element data's transform, such as a link transform, and returns the
 * point unchanged when there is no transform.
 */
using Autodesk.Revit.DB;
using MelriZa.Model.Data;



namespace MelriZa.Extensions;

public static class ElementsDataExtensions
{
    public static XYZ GetPoint<T>(this ElementData<T> transformData, XYZ point) where T : Element
    {
        if (transformData.Transform == null)
            return point;

        return transformData.Transform.OfPoint(point);
    }
}
