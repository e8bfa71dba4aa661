/*
 * Builds the geometry used to split a Revit Part: a list of cutting curves and a sketch plane,
 * using one of four placement modes. Each public Set method forwards to a private counterpart.
 * That counterpart finds a division point from the part's first solid and either the host wall's
 * location curve or a picked face, then stores DivisionCurve, CurveArray and PartDivisionPlane,
 * and reports through success and errorMessage. The sketch plane is created in the part's own
 * document, so the Set calls need an open transaction on it. IsFinishingPart independently
 * compares the part's finish material with the host wall's side faces.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using MelriZa.Extensions;
using MelriZa.Utils;
using Element = Autodesk.Revit.DB.Element;

namespace MelriZa.Model.Data
{
    /// <summary>
    /// Holds one Part and the division geometry computed for it; each Set call overwrites the
    /// geometry left by an earlier call.
    /// </summary>
    internal class PartDivision
    {

        #region Properties

        /// <summary>
        /// Set by every mode; in intersecting mode it is the caller's curve as passed, so it can be
        /// null.
        /// </summary>
        internal Curve DivisionCurve { get; set; }

        internal Part OriginalPart { get; private set; }

        /// <summary>
        /// Cached once in the constructor through the GetValue extension on the part's id.
        /// </summary>
        internal long OriginalPartIdValue { get; private set; }

        /// <summary>
        /// Assigned only by the aligned offset mode, and only when the face passed in is not null.
        /// </summary>
        internal Face PickedFace { get; private set; }

        /// <summary>
        /// Starts at a point on the picked face and runs 500 / 30.48 (about 16.40) units along the
        /// reversed face normal.
        /// </summary>
        internal Curve ReferenceCurveForOriginalFace { get; private set; }

        /// <summary>
        /// Starts with exactly one entry, the original part's id.
        /// </summary>
        internal ICollection<ElementId> PartsIds { get; private set; }

        internal ICollection<Part> NewParts { get; set; }

        /// <summary>
        /// One line in the intersecting, horizontal and aligned modes; three contiguous collinear
        /// segments in the vertical mode.
        /// </summary>
        internal IList<Curve> CurveArray { get; private set; }

        internal SketchPlane PartDivisionPlane { get; private set; }

        #endregion

        /// <summary>
        /// originalPart must not be null, because its Id is read right away.
        /// </summary>
        internal PartDivision(Part originalPart)
        {
            OriginalPart = originalPart;
            OriginalPartIdValue = originalPart.Id.GetValue();

            PartsIds = new List<ElementId>() { originalPart.Id };
        }

        public bool IsFinishingPart()
        {
            return P_IsFinishingPart();
        }

        public void SetIntersectingLineAndPlane(XYZ pointOnSurface, Curve intersectingCurve, XYZ crossFaceNormal, out bool success, out string errorMessage)
        {
            P_SetIntersectingLineAndPlane(pointOnSurface, intersectingCurve, crossFaceNormal, out success, out errorMessage);
        }

        public void SetHorizontalOffsetLineAndPlane(HostObject hostWall, double longitudinalOffset, out bool success, out string errorMessage)
        {
            P_SetHorizontalOffsetLineAndPlane(hostWall, longitudinalOffset, out success, out errorMessage);
        }

        public void SetVerticalOffsetLineAndPlane(HostObject hostWall, double elevationOffset, out bool success, out string errorMessage)
        {
            P_SetVerticalOffsetLineAndPlane(hostWall, elevationOffset, out success, out errorMessage);
        }

        public void SetAlignedOffsetLineAndPlane(Face pickedFace, double longitudinalOffset, out bool success,
            out string errorMessage)
        {
            P_SetAlignedOffsetLineAndPlane(pickedFace, longitudinalOffset, out success, out errorMessage);
        }

        #region Private Methods

        /// <summary>
        /// Returns true whenever the host is not a Wall or FaceWall, including when
        /// GetHostWallFromPart returns null. For walls, the result is true if the part's finish
        /// material matches the material of the first exterior side face, or failing that the first
        /// interior side face.
        /// </summary>
        private bool P_IsFinishingPart()
        {
            if (OriginalPart is not null)
            {

                HostObject wall = OriginalPart.GetHostWallFromPart();
                if (wall is Wall || wall is FaceWall)
                {
                    // Element id values are compared as strings. If the parameter is missing and a
                    // side face has no material, both strings are null and the comparison counts
                    // as a match.
                    string originalPartFinishingMaterial = OriginalPart.get_Parameter(BuiltInParameter.HOST_FINISH_EXT_PARAM)?.AsElementId()?.GetValue().ToString();
                    string exteriorWallMaterial = HostObjectUtils.GetSideFaces(wall, ShellLayerType.Exterior)?.Select(r => wall.GetGeometryObjectFromReference(r) as Face)?.FirstOrDefault()?.MaterialElementId?.GetValue().ToString();

                    if (exteriorWallMaterial == originalPartFinishingMaterial)
                        return true;

                    string interiorWallMaterial = HostObjectUtils.GetSideFaces(wall, ShellLayerType.Interior)?.Select(r => wall.GetGeometryObjectFromReference(r) as Face)?.FirstOrDefault()?.MaterialElementId?.GetValue().ToString();

                    if (interiorWallMaterial == originalPartFinishingMaterial)
                        return true;
                }
                else
                {
                    //It's a floor or ceiling
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A null intersectingCurve returns with success true, leaving CurveArray and
        /// PartDivisionPlane as they were.
        /// </summary>
        private void P_SetIntersectingLineAndPlane(XYZ pointOnSurface, Curve intersectingCurve, XYZ crossFaceNormal, out bool success, out string errorMessage)
        {
            errorMessage = String.Empty;
            success = true;
            DivisionCurve = intersectingCurve;
            if (DivisionCurve == null)
            {
                return;
            }

            // Uses the straight chord between the curve's endpoints, so only its direction and
            // length matter below.
            Line divisionLine = Line.CreateBound(DivisionCurve.GetEndPoint(0), DivisionCurve.GetEndPoint(1));
            // The cutting line is centred on pointOnSurface and reaches 100 chord lengths each
            // way; a 2-unit chord gives a 400-unit line.
            XYZ farPointBeforeStart = pointOnSurface + divisionLine.Direction.Negate().Multiply(100.0 * divisionLine.Length);
            XYZ farPointAfterEnd = pointOnSurface + divisionLine.Direction.Multiply(100.0 * divisionLine.Length);
            Line cuttingLine = Line.CreateBound(farPointBeforeStart, farPointAfterEnd);

            CurveArray = new List<Curve>() { cuttingLine };

            try
            {
                // The cross product is perpendicular to both the division direction and
                // crossFaceNormal, so the plane contains the division line and runs along
                // crossFaceNormal.
                XYZ newSketchPlaneNormal = divisionLine.Direction.CrossProduct(crossFaceNormal);
                PartDivisionPlane = SketchPlane.Create(OriginalPart.Document, Plane.CreateByNormalAndOrigin(newSketchPlaneNormal, DivisionCurve.GetMidPoint()));
                if (PartDivisionPlane is null)
                    success = false;
            }
            catch (Exception ex)
            {
                success = false;
                // Exceptions from plane or sketch plane creation are reported through errorMessage
                // rather than thrown.
                errorMessage = errorMessage.FormatErrorLogMessagePart("Set Intersecting Line and Plane", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// longitudinalOffset is measured along the wall, from the start end when zero or positive
        /// and from the far end when negative.
        /// </summary>
        private void P_SetHorizontalOffsetLineAndPlane(HostObject hostWall, double longitudinalOffset, out bool success, out string errorMessage)
        {
            errorMessage = String.Empty;
            success = true;

            ElementData<HostObject> hostWallData = new ElementData<HostObject>(hostWall);

            // FaceWall hosts ask for a straight location line.
            Curve wallLocationCurve = hostWall is FaceWall
                ? hostWallData.GetLocationCurve(OriginalPart.Document, getStraightLine: true)
                : hostWallData.GetLocationCurve(OriginalPart.Document);

            WallType wallType = hostWall.GetWallType();

            XYZ elevationOffsetPoint = null;

            Options optionsGeo = new()
            {
                DetailLevel = ViewDetailLevel.Fine
            };
            Solid solid = OriginalPart.get_Geometry(optionsGeo).Where(g => g is Solid).FirstOrDefault() as Solid;
            // Without a solid or location curve, the method returns with success true and nothing
            // set.
            if (solid == null || wallLocationCurve == null)
                return;

            // Zero offset places the cut at the projection of the solid's centroid onto the wall
            // curve.
            if (longitudinalOffset == 0f)
            {
                elevationOffsetPoint = wallLocationCurve?.Project(solid.ComputeCentroid())?.XYZPoint;
            }
            else
            {
                XYZ wallClosestPoint = longitudinalOffset >= 0f ? wallLocationCurve.GetEndPoint(0) : wallLocationCurve.GetEndPoint(1);
                // Among planar faces that fail IsVerticallyFaced, picks the one whose point,
                // flattened to the chosen wall endpoint's Z, lies closest to that endpoint.
                PlanarFace planarFace = solid.Faces?.OfType<PlanarFace>()?.Where(f => !f.IsVerticallyFaced())?.OrderBy(f => f.PointOnFace().WithNewZValue(wallClosestPoint.Z).DistanceTo(wallClosestPoint))?.FirstOrDefault();
                XYZ wallElevationOffsetPointProjection = planarFace?.PointOnFace()?.WithNewZValue(wallClosestPoint.Z);
                // Shifts the wall curve so the chosen endpoint lands on that face point, keeping
                // the offset measured from the part's own edge.
                var transform = Transform.CreateTranslation(wallElevationOffsetPointProjection - wallClosestPoint);
                var newWallLocationCurve = wallLocationCurve.CreateTransformed(transform);
                double parameter = newWallLocationCurve.ComputeNormalizedParameter(newWallLocationCurve.Project(planarFace?.PointOnFace()).Parameter);
                // The offset becomes a normalized step; on a 20-unit curve an offset of 5 adds
                // 0.25, so a face point at 0.1 gives 0.35.
                double scaledDistance = longitudinalOffset / newWallLocationCurve.Length;
                elevationOffsetPoint = newWallLocationCurve.Evaluate(parameter + scaledDistance, true);
            }

            if (elevationOffsetPoint == null || wallLocationCurve == null)
                return;

            Line longitudinalOffsetLine = Line.CreateBound(wallLocationCurve.GetEndPoint(0), wallLocationCurve.GetEndPoint(1));
            // Direction × Z is horizontal and perpendicular to the wall, and each end reaches 10
            // wall widths out; a width of 0.5 gives 5 units per side.
            XYZ divisionCurveStartPoint = (elevationOffsetPoint + longitudinalOffsetLine.Direction.Normalize().CrossProduct(XYZ.BasisZ).Multiply((10 * wallType?.Width).GetValueOrDefault()));
            XYZ divisionCurveEndPoint = (elevationOffsetPoint - longitudinalOffsetLine.Direction.Normalize().CrossProduct(XYZ.BasisZ).Multiply((10 * wallType?.Width).GetValueOrDefault()));

            DivisionCurve = Line.CreateBound(divisionCurveStartPoint, divisionCurveEndPoint);
            CurveArray = new List<Curve>() { DivisionCurve };
            try
            {
                // A horizontal plane through the offset point, which contains the horizontal
                // division line.
                PartDivisionPlane = SketchPlane.Create(OriginalPart.Document, Plane.CreateByNormalAndOrigin(XYZ.BasisZ, elevationOffsetPoint));
                if (PartDivisionPlane is null)
                    success = false;
            }
            catch (Exception ex)
            {
                success = false;
                errorMessage = errorMessage.FormatErrorLogMessagePart("Set Horizontal Offset Line and Plane", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// elevationOffset is measured up from the lowest IsVerticallyFaced face when zero or
        /// positive, and down from the highest one when negative.
        /// </summary>
        private void P_SetVerticalOffsetLineAndPlane(HostObject hostWall, double elevationOffset, out bool success, out string errorMessage)
        {
            errorMessage = String.Empty;
            success = true;
            ElementData<HostObject> hostWallData = new ElementData<HostObject>(hostWall);

            Curve wallLocationCurve = hostWall is FaceWall 
                ? hostWallData.GetLocationCurve(OriginalPart.Document, getStraightLine: true) 
                : hostWallData.GetLocationCurve(OriginalPart.Document);

            XYZ elevationOffsetPoint = null;

            Options optionsGeo = new()
            {
                DetailLevel = ViewDetailLevel.Fine
            };
            Solid solid = OriginalPart.get_Geometry(optionsGeo).Where(g => g is Solid).FirstOrDefault() as Solid;
            if (solid == null || wallLocationCurve == null)
                return;
            if (elevationOffset == 0f)
            {
                var face = solid.Faces?.OfType<Face>()?.Where(f => f.IsVerticallyFaced())?.OrderBy(f => f.PointOnFace().Z)?.FirstOrDefault();

                // Zero offset cuts at mid-height: a lowest face at Z 0 with HOST_HEIGHT_PARAM 10
                // gives Z 5, placed at the wall curve's midpoint in plan.
                if (face is not null)
                    elevationOffsetPoint = wallLocationCurve.GetMidPoint().WithNewZValue((face.PointOnFace().Z) + (OriginalPart.get_Parameter(BuiltInParameter.HOST_HEIGHT_PARAM).AsDouble() / 2));
            }
            else
            {
                Face face = null;
                if (elevationOffset >= 0f)
                    face = solid.Faces?.OfType<Face>()?.Where(f => f.IsVerticallyFaced())?.OrderBy(f => f.PointOnFace().Z)?.FirstOrDefault();
                else
                    face = solid.Faces?.OfType<Face>()?.Where(f => f.IsVerticallyFaced())?.OrderByDescending(f => f.PointOnFace().Z)?.FirstOrDefault();

                if (face is not null)
                    elevationOffsetPoint = wallLocationCurve.GetMidPoint().WithNewZValue(face.PointOnFace().Z + elevationOffset);
            }

            if (elevationOffsetPoint is null)
                return;

            // A level copy of the wall curve's chord at the cut height.
            DivisionCurve = Line.CreateBound(wallLocationCurve.GetEndPoint(0).WithNewZValue(elevationOffsetPoint.Z), wallLocationCurve.GetEndPoint(1).WithNewZValue(elevationOffsetPoint.Z));
            // Extensions run 100 lengths past each end, so a 20-unit division line gains 2000
            // units on each side.
            XYZ farPointBeforeStart = DivisionCurve.GetEndPoint(0) - (DivisionCurve as Line).Direction.Multiply(100.0 * DivisionCurve.Length);
            XYZ farPointAfterEnd = DivisionCurve.GetEndPoint(1) + (DivisionCurve as Line).Direction.Multiply(100.0 * DivisionCurve.Length);

            Line startExtensionLine = Line.CreateBound(farPointBeforeStart, DivisionCurve.GetEndPoint(0));
            Line endExtensionLine = Line.CreateBound(DivisionCurve.GetEndPoint(1), farPointAfterEnd);
            CurveArray = new List<Curve>() { startExtensionLine, DivisionCurve, endExtensionLine };

            // A horizontal normal perpendicular to the wall makes the sketch plane vertical and
            // coplanar with the division line.
            XYZ newSketchPlaneNormal = (DivisionCurve as Line).Direction.Normalize().CrossProduct(XYZ.BasisZ);
            try
            {
                PartDivisionPlane = SketchPlane.Create(OriginalPart.Document, Plane.CreateByNormalAndOrigin(newSketchPlaneNormal, elevationOffsetPoint));
                if (PartDivisionPlane is null)
                    success = false;
            }
            catch (Exception ex)
            {
                success = false;
                errorMessage = errorMessage.FormatErrorLogMessagePart("Set Vertical Offset Line and Plane", ex.Message, ex.StackTrace);
            }
        }

        private void P_SetAlignedOffsetLineAndPlane(Face pickedFace, double longitudinalOffset, out bool success, out string errorMessage)
        {
            errorMessage = String.Empty;
            // A null face returns failure with an empty message and stores nothing.
            if (pickedFace == null)
            {
                success = false;
                return;
            }
            PickedFace = pickedFace;
            success = true;

            XYZ offsetPoint = null;
            Options optionsGeo = new()
            {
                DetailLevel = ViewDetailLevel.Fine
            };

            Solid solid = OriginalPart.get_Geometry(optionsGeo).Where(g => g is Solid).FirstOrDefault() as Solid;
            // The reversed normal at face parameters (0.5, 0.5) gives the direction the offset
            // travels from the face.
            XYZ faceNormal = pickedFace.ComputeNormal(new UV(0.5, 0.5)).Normalize().Negate();
            ReferenceCurveForOriginalFace = Line.CreateBound(pickedFace.PointOnFace(), pickedFace.PointOnFace().Add(faceNormal.Multiply(500.0 / 30.48)));

            // Zero offset with a solid cuts through the centroid. With no solid and zero offset,
            // the else branch uses the face point itself.
            if (solid is not null && longitudinalOffset == 0)
            {
                offsetPoint = solid.ComputeCentroid();
            }
            else
            {
                // Negative offsets are clamped to zero, so the cut never moves against faceNormal.
                if (longitudinalOffset < 0)
                    longitudinalOffset = 0;

                offsetPoint = pickedFace.PointOnFace().Add(faceNormal.Multiply(longitudinalOffset));
            }

            if (offsetPoint is null)
                return;

            // This plane is parallel to the picked face and passes through the offset point.
            Plane divisionPlane = Plane.CreateByNormalAndOrigin(faceNormal, offsetPoint);

            // The division line spans 500 / 30.48 units to each side of the offset point, along
            // the plane's in-plane X direction.
            XYZ divisionCurveStartPoint = (offsetPoint.Add(divisionPlane.XVec.Multiply(500.0 / 30.48)));
            XYZ divisionCurveEndPoint = (offsetPoint.Subtract(divisionPlane.XVec.Multiply(500.0 / 30.48)));

            DivisionCurve = Line.CreateBound(divisionCurveStartPoint, divisionCurveEndPoint);
            CurveArray = new List<Curve>() { DivisionCurve };
            try
            {
                // Using the Y axis as normal gives a plane that holds both XVec, and so the
                // division line, and faceNormal.
                PartDivisionPlane = SketchPlane.Create(OriginalPart.Document, Plane.CreateByNormalAndOrigin(divisionPlane.YVec, offsetPoint));
                if (PartDivisionPlane is null)
                    success = false;
            }
            catch (Exception ex)
            {
                success = false;
                errorMessage = errorMessage.FormatErrorLogMessagePart("Set Aligned Offset Line and Plane", ex.Message, ex.StackTrace);
            }
        }

        #endregion


    }
}
