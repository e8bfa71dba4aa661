/*
 * Holds one room boundary segment with its curve, the bounding element and its id value, and the
 * room id value. Its three flags all default to false.
 */
using Autodesk.Revit.DB;

namespace MelriZa.Model.Data
{
    public class BoundarySegmentData
    {
        public bool IsFamilyInstance { get; set; } = false;
        public Element Boundary { get; set; }
        public BoundarySegment Segment { get; set; }
        public Curve Curve { get; set; }
        public long RoomId { get; set; }
        public long BoundaryId { get; set; }
        public bool IsBoundaryReversed { get; set; } = false; 
        public bool IsDividing { get; set; } = false;
    }
}
