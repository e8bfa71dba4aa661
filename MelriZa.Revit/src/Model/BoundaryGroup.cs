/*
 * Holds one room boundary segment together with the wall, column or other element that bounds it,
 * the room id, the curve on the room side, an optional opposite-side curve, the boundary width and
 * the slant angle. Only the wall, link and room-link flags and the external curve can be changed
 * after construction.
 */
using Autodesk.Revit.DB;
using MelriZa.Extensions;
using MelriZa.Model.Data;

namespace MelriZa.Model
{
    public class BoundaryGroup
    {
        public ElementData<Element> BoundaryTransformData { get; private set; } // parede ou pilar
        public long ElementIdValue { get; private set; } // id da parede ou id do pilar
        public long RoomIdValue { get; private set; } // id do cômodo que está contido
        public bool IsWallElement { get; set; }
        public bool IsLinked { get; set; }
        public bool IsRoomLinked { get; set; }
        /// <summary>
        /// Stays -1 when the caller passes no link id.
        /// </summary>
        public long LinkIdValue { get; private set; }
        public Curve RoomCurve { get; private set; }
        public Curve ExternalCurve { get; set; }
        public double SlantAngle { get; private set; }
        public double BoundaryWidth { get; private set; }
        public bool IsColumn { get; private set; }

        public BoundaryGroup(
            ElementData<Element> boundaryTransformData,
            long elementIdValue,
            long roomIdValue,
            Curve roomCurve,
            Curve? externalCurve = null,
            double boundaryWidth = 0.0,
            double slantAngle = 0.0,
            bool isWallElement = false,
            bool isLinked = false,
            long linkIdValue = -1,
            bool isRoomLinked = false)
        {
            BoundaryTransformData = boundaryTransformData;
            var fInst = BoundaryTransformData?.Element as FamilyInstance;
            // A family instance counts as a column unless it is structural framing, so beams give
            // false, and so do any other element or null data.
            IsColumn =
                fInst is not null
                && !fInst.IsElementFromCategory(BuiltInCategory.OST_StructuralFraming);
            ElementIdValue = elementIdValue;
            RoomIdValue = roomIdValue;
            RoomCurve = roomCurve;
            // ExternalCurve is null unless the caller passes a curve.
            ExternalCurve = externalCurve;
            BoundaryWidth = boundaryWidth;
            SlantAngle = slantAngle;
            IsWallElement = isWallElement;
            IsLinked = isLinked;
            LinkIdValue = linkIdValue;
            IsRoomLinked = isRoomLinked;
        }
    }
}
