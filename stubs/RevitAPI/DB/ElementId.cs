// Stand-in for the Revit API (Autodesk.Revit.DB.ElementId): a plain replacement so that the add-in builds and runs without Revit.
namespace Autodesk.Revit.DB
{
    public class ElementId
    {
        public ElementId(long value) { Value = value; }

        public long Value { get; }
    }
}
namespace Autodesk.Revit.DB.Architecture
{
    public class Room
    {
    }
}
