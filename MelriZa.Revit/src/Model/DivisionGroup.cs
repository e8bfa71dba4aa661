/*
 * Finds which Revit parts and walls a single dividing element crosses, and records them as
 * PartDivision and WallDivision entries in two public collections. SetPartsIntersections and
 * SetWallsIntersections first build the element's largest solid, optionally moved by a transform.
 * They then narrow candidates with an enlarged bounding box and take the lowest- or highest-facing
 * face as the reference plane. Each remaining side face contributes one long edge, and an element
 * is kept when its largest solid crosses that edge. SetOffset adds one part division from a picked
 * face or from the host wall instead of from intersections, and the Match methods later prune both
 * collections against checked tree items. The Set methods append without clearing, and errors come
 * back through an out string rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Model.Data;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Utils;

namespace MelriZa.Model;

/// <summary>
/// T is used only by the Match methods, which read IdValue, Children and IsChecked from the tree
/// items to decide which divisions survive.
/// </summary>
internal class DivisionGroup<T>
    where T : BimListItem<T>, IListItem<T>, new()
{
    /// <summary>
    /// Used for the active-view bounding box, for unit conversion and for the PartUtils validity
    /// check.
    /// </summary>
    private readonly Document document;
    /// <summary>
    /// 50 mm expressed in Revit internal length units, added to every side of the dividing
    /// element's bounding box before filtering candidates.
    /// </summary>
    private readonly double toleranceLength;

    /// <summary>
    /// The Set*Intersections methods return early with an empty message while this is null or no
    /// longer a valid object.
    /// </summary>
    public Element DividingElement { get; set; }

    /// <summary>
    /// Overwritten by each Set*Intersections call that gets past the input checks; an early return
    /// before that point leaves the previous solid in place.
    /// </summary>
    public Solid DividingElementSolid { get; set; }

    /// <summary>
    /// The Match methods replace this with a new filtered list, so references taken earlier keep
    /// the unfiltered entries.
    /// </summary>
    public ICollection<PartDivision> PartDivisions { get; set; }

    public ICollection<WallDivision> WallDivisions { get; set; }

    /// <summary>
    /// Leaves DividingElement null; it must be assigned before the intersection methods can produce
    /// anything.
    /// </summary>
    public DivisionGroup(Document document)
    {
        this.document = document;
        toleranceLength = document.ConvertMillimitersToRevitUnits(50);
        PartDivisions = [];
        WallDivisions = [];
    }

    /// <summary>
    /// Same as the other constructor, but binds the dividing element immediately.
    /// </summary>
    public DivisionGroup(Document document, Element dividingElement)
    {
        this.document = document;
        toleranceLength = document.ConvertMillimitersToRevitUnits(50);
        DividingElement = dividingElement;
        PartDivisions = [];
        WallDivisions = [];
    }


    /// <summary>
    /// Keeps only part divisions whose original part is a checked child of the tree item that
    /// represents this dividing element.
    /// </summary>
    public void MatchPartsAndDivisions(ICollection<T> dividingItems)
    {
        P_MatchPartsAndDivisions(dividingItems);
    }

    /// <summary>
    /// Keeps only wall divisions whose wall is a checked child of the tree item that represents
    /// this dividing element.
    /// </summary>
    public void MatchWallsAndDivisions(ICollection<T> dividingItems)
    {
        P_MatchWallsAndDivisions(dividingItems);
    }

    /// <summary>
    /// Appends a PartDivision for each finishing part crossed by the dividing element's edges;
    /// failures are returned in errorMessage rather than thrown.
    /// </summary>
    public void SetPartsIntersections(List<Part> allParts,
                                      Transform dividingElementTransform,
                                      bool isSuperiorDividingEdge,
                                      out string errorMessage)
    {
        P_SetPartsIntersections(allParts,
                                dividingElementTransform,
                                isSuperiorDividingEdge,
                                out errorMessage);
    }

    /// <summary>
    /// Appends a WallDivision for each wall that the dividing element intersects or whose solid its
    /// edges cross.
    /// </summary>
    public void SetWallsIntersections(List<Wall> allWalls,
                                      Transform dividingElementTransform,
                                      bool isSuperiorDividingEdge,
                                      out string errorMessage)
    {
        P_SetWallsIntersections(allWalls,
                                dividingElementTransform,
                                isSuperiorDividingEdge,
                                out errorMessage);
    }

    /// <summary>
    /// Adds at most one PartDivision for the given part, placed at an offset from a picked face or
    /// from its host wall.
    /// </summary>
    public void SetOffset(Part part,
                          double offset,
                          LocationMode selectedLocationMode,
                          Face pickedFace,
                          out string errorMessage)
    {
        P_SetOffset(part,
                    offset,
                    selectedLocationMode,
                    pickedFace,
                    out errorMessage);
    }


    /// <summary>
    /// Example: if the item whose IdValue equals the dividing element's id has children A (checked)
    /// and B (unchecked), the division for B is dropped and A's is kept. If no item carries that
    /// id, every division is dropped.
    /// </summary>
    private void P_MatchPartsAndDivisions(ICollection<T> dividingItems)
    {
        PartDivisions = PartDivisions
                        .Where(d => dividingItems.Any(i => i.IdValue
                                                          == DividingElement?.Id?.GetValue()
                                                       && i.Children.Any(c => c.IsChecked
                                                                           && c.IdValue
                                                                           == d.OriginalPart.Id.GetValue())))
                        .ToList();
    }

    private void P_MatchWallsAndDivisions(ICollection<T> dividingItems)
    {
        WallDivisions = WallDivisions
                        .Where(d => dividingItems.Any(i => i.IdValue
                                                          == DividingElement?.Id?.GetValue()
                                                       && i.Children.Any(c => c.IsChecked
                                                                           && c.IdValue
                                                                           == d.IntersectingWall
                                                                               .Id.GetValue())))
                        .ToList();
    }

    /// <summary>
    /// Works in order: build the dividing solid, filter parts by bounding box, pick the reference
    /// face, then test each side face's edge against each remaining part.
    /// </summary>
    private void P_SetPartsIntersections(List<Part> allParts,
                                         Transform dividingElementTransform,
                                         bool isSuperiorDividingEdge,
                                         out string errorMessage)
    {
        errorMessage = string.Empty;

        // A null or empty list returns at once with an empty message and adds nothing.
        if (!(allParts?.Count > 0))
        {
            return;
        }

        if (DividingElement?.IsValidObject != true)
        {
            return;
        }

        // The same transform is applied to the solid and, below, to the bounding box, so both are
        // compared in one coordinate space.
        DividingElementSolid = dividingElementTransform != null ? SolidUtils
            .CreateTransformed(GeometryUtils.GetBiggestSolid(DividingElement), dividingElementTransform) : GeometryUtils.GetBiggestSolid(DividingElement);

        if (DividingElementSolid == null)
        {
            return;
        }
        // A null box leaves filteredParts null, so the method returns at the next check without
        // testing any geometry.
        var boundingBox = DividingElement.get_BoundingBox(document?.ActiveView);
        List<Part> filteredParts = null;
        if (boundingBox != null)
        {
            // Example: with tolerance t, a box from (0,0,0) to (10,10,3) becomes (-t,-t,-t) to
            // (10+t,10+t,3+t), so parts just touching the element still pass.
            var tolerance = new XYZ(-toleranceLength, -toleranceLength, -toleranceLength);
            var toleranceMax = new XYZ(toleranceLength, toleranceLength, toleranceLength);

            if (dividingElementTransform != null)
            {
                // Re-expresses the box through the dividing element's transform so it lines up
                // with the transformed solid.
                boundingBox = GeometryUtils.GetSortedMinMax(boundingBox, dividingElementTransform);
            }

            var minPoint = boundingBox.Min?.Add(tolerance);
            var maxPoint = boundingBox.Max?.Add(toleranceMax);
            var outline = new Outline(minPoint, maxPoint);
            var bBoxFilter = new BoundingBoxIntersectsFilter(outline);
            // A box-overlap test only; the real geometric check is the edge intersection further
            // down.
            filteredParts = allParts.Where(p => bBoxFilter.PassesFilter(p))
                                    .ToList();
        }

        if (!(filteredParts?.Count > 0))
        {
            return;
        }

        // Records part ids already added, because several side faces can yield edges that cross
        // the same part.
        var partsIds = new List<long>();
        // Faces are sorted by the Z component of their normal at parameter (0.5, 0.5); the first
        // is the most downward-facing face, treated as the bottom.
        var dividingElementSolidFaces = DividingElementSolid?.Faces
                                                            ?.OfType<Face>()
                                                             .OrderBy(f => f.ComputeNormal(new UV(0.5, 0.5))
                                                                               .Z)
                                                             .FirstOrDefault();
        // The last face in the same ordering is the most upward-facing face, treated as the top.
        var dividingElementSolidFaces2 = DividingElementSolid?.Faces
                                                             ?.OfType<Face>()
                                                              .OrderBy(f => f.ComputeNormal(new UV(0.5, 0.5))
                                                                                .Z)
                                                              .LastOrDefault();
        // A superior edge uses the top face as the reference; otherwise the bottom face is used.
        var dividingElementSolidFace = isSuperiorDividingEdge ? dividingElementSolidFaces2 : dividingElementSolidFaces;
        // This normal and the origin point below define the plane that is passed to each
        // PartDivision.
        var normal = dividingElementSolidFace?.ComputeNormal(new UV(0.5, 0.5));
        var originPoint = dividingElementSolidFace?.PointOnFace();

        if (DividingElementSolid?.Faces?.Size > 0)
        {
            foreach (Face dividingElementSolidFace2 in DividingElementSolid.Faces)
            {
                // Only side faces are scanned; the top and bottom faces picked above are skipped.
                if (dividingElementSolidFace2 != dividingElementSolidFaces && dividingElementSolidFace2 != dividingElementSolidFaces2)
                {
                    // Takes the two longest edges of each edge loop; a rectangular side face with
                    // one four-edge loop yields its two long edges.
                    var edges = dividingElementSolidFace2.EdgeLoops.OfType<EdgeArray>()
                                                         .SelectMany(a => a.OfType<Edge>()
                                                                           .OrderByDescending(e => e.ApproximateLength)
                                                                           .Take(2))
                                                         .Select(e => e.AsCurve())
                                                         .ToList();

                    Curve linkedDividingCurve = null;
                    // For the superior edge the curve with the highest midpoint is chosen;
                    // otherwise the one with the lowest midpoint.
                    if (isSuperiorDividingEdge)
                    {
                        linkedDividingCurve = edges.OrderByDescending(c => c.GetMidPoint()
                                                                            .Z)
                                                   .FirstOrDefault();
                    }
                    else
                    {
                        linkedDividingCurve = edges.OrderBy(c => c.GetMidPoint()
                                                                  .Z)
                                                   .FirstOrDefault();
                    }

                    if (linkedDividingCurve == null)
                    {
                        continue;
                    }

                    var middlePoint = linkedDividingCurve.GetMidPoint();
                    foreach (var part in filteredParts)
                    {
                        if (part is null)
                        {
                            continue;
                        }

                        // If reading the part's solids throws, the error is appended to the
                        // message, the intersection stays null and the part is skipped.
                        SolidCurveIntersection? solidCurveIntersection = null;
                        try
                        {
                            // Only the part's largest-volume solid is tested against the dividing
                            // curve.
                            solidCurveIntersection = GeometryUtils.GetAllSolids(part)
                                                                  .OrderByDescending(a => a
                                                                                           .Volume)
                                                                   .FirstOrDefault()
                                                                  ?.IntersectWithCurve(linkedDividingCurve,
                                                                                        null);
                        }
                        catch (Exception ex)
                        {
                            errorMessage = MessageUtils.FormatErrorLogMessagePart(errorMessage,
                                                                                  "Get Solids from Part",
                                                                                  ex.Message,
                                                                                  ex.StackTrace);
                        }

                        if (solidCurveIntersection == null)
                        {
                            continue;
                        }

                        // An intersection result with no segments means the edge misses the solid.
                        if (solidCurveIntersection.Count() <= 0)
                        {
                            continue;
                        }

                        // Skips a part already accepted through another side face's edge.
                        if (partsIds.Contains(part.Id.GetValue()))
                        {
                            continue;
                        }
                        // Takes a curve along the part at the reference face height; when none is
                        // found, the dividing edge itself is used.
                        var targetCurve = GeometryUtils.GetLongitudinalCurve(new ElementData<Part>(part, null, null),
                                                                             document,
                                                                             originPoint?.Z,
                                                                             normal,
                                                                             originPoint)
                                       ?? linkedDividingCurve;
                        var partDivision = new PartDivision(part);

                        // Only parts that PartDivision classifies as finishing parts get a
                        // division; the others are ignored silently.
                        if (partDivision.IsFinishingPart())
                        {
                            partDivision.SetIntersectingLineAndPlane(originPoint,
                                                                      targetCurve,
                                                                      normal,
                                                                      out var isValid,
                                                                      out var lineAndPlaneErrorMessage);

                            // The message is appended even when the line and plane are valid.
                            errorMessage += lineAndPlaneErrorMessage;

                            // The id is recorded only on success, so a part that failed here can
                            // still be tried again through another edge.
                            if (isValid)
                            {
                                partsIds.Add(part.Id.GetValue());
                                PartDivisions.Add(partDivision);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Follows the same steps as the part version, except that walls the dividing element
    /// geometrically intersects are accepted directly, without the edge test.
    /// </summary>
    private void P_SetWallsIntersections(List<Wall> allWalls,
                                         Transform dividingElementTransform,
                                         bool isSuperiorDividingEdge,
                                         out string errorMessage)
    {
        errorMessage = string.Empty;

        if (!(allWalls?.Count > 0))
        {
            return;
        }

        if (DividingElement?.IsValidObject != true)
        {
            return;
        }

        DividingElementSolid = dividingElementTransform != null ? SolidUtils
            .CreateTransformed(GeometryUtils.GetBiggestSolid(DividingElement), dividingElementTransform) : GeometryUtils.GetBiggestSolid(DividingElement);

        if (DividingElementSolid == null)
        {
            return;
        }
        var boundingBox = DividingElement.get_BoundingBox(document?.ActiveView);
        // Walls that pass the bounding-box test but not the direct intersection test; these go
        // through the edge test.
        List<Wall> filteredParts = null;
        // Walls that intersect the dividing element itself, as tested by Revit's
        // element-intersection filter.
        List<Wall> matchedParts = null;
        if (boundingBox != null)
        {
            var tolerance = new XYZ(-toleranceLength, -toleranceLength, -toleranceLength);
            var toleranceMax = new XYZ(toleranceLength, toleranceLength, toleranceLength);

            if (dividingElementTransform != null)
            {
                boundingBox = GeometryUtils.GetSortedMinMax(boundingBox, dividingElementTransform);
            }

            var minPoint = boundingBox.Min?.Add(tolerance);
            var maxPoint = boundingBox.Max?.Add(toleranceMax);
            var outline = new Outline(minPoint, maxPoint);
            var bBoxFilter = new BoundingBoxIntersectsFilter(outline);
            filteredParts = allWalls.Where(p => bBoxFilter.PassesFilter(p))
                                    .ToList();
            // Tests against the element as placed in the document, not against the transformed
            // solid.
            var eleFilter = new ElementIntersectsElementFilter(DividingElement);
            matchedParts = filteredParts.Where(e => eleFilter.PassesFilter(e))
                                        .ToList();
            if (matchedParts.Count > 0)
            {
                // Walls already matched are taken out so that the edge loop below only handles the
                // remaining candidates.
                filteredParts.RemoveRange(matchedParts);
            }
        }

        // Returns only when both groups are empty; either group alone is enough to continue.
        if (!(filteredParts?.Count > 0)
         && !(matchedParts?.Count > 0))
        {
            return;
        }

        var elementsIds = new List<long>();
        var dividingElementSolidFaces = DividingElementSolid.Faces
                                                           ?.OfType<Face>()
                                                            .OrderBy(f => f.ComputeNormal(new UV(0.5, 0.5))
                                                                              .Z)
                                                            .FirstOrDefault();
        var dividingElementSolidFaces2 = DividingElementSolid.Faces
                                                            ?.OfType<Face>()
                                                             .OrderBy(f => f.ComputeNormal(new UV(0.5, 0.5))
                                                                               .Z)
                                                             .LastOrDefault();
        var dividingElementSolidFace = isSuperiorDividingEdge ? dividingElementSolidFaces2 : dividingElementSolidFaces;
        dividingElementSolidFace?.ComputeNormal(new UV(0.5, 0.5));
        var originPoint = dividingElementSolidFace?.PointOnFace();

        // Without an origin point no height can be given, so not even directly intersecting walls
        // are added.
        if (originPoint is null)
        {
            return;
        }

        if (matchedParts?.Count > 0)
        {
            foreach (var part in matchedParts)
            {
                // Each wall division stores the wall and the height of the reference face, which
                // is the bottom or top face according to isSuperiorDividingEdge.
                var wallDvision = new WallDivision(part,
                                                    originPoint.Z);

                // Registered so the edge loop below cannot add the same wall a second time.
                elementsIds.Add(part.Id.GetValue());
                WallDivisions.Add(wallDvision);
            }
        }

        // Nothing is left for the edge test when every candidate was already matched directly.
        if (!(filteredParts?.Count > 0))
        {
            return;
        }

        if (DividingElementSolid?.Faces?.Size > 0)
        {
            // Same side-face and edge selection as in the part version.
            foreach (Face dividingElementSolidFace2 in DividingElementSolid.Faces)
            {
                if (dividingElementSolidFace2 != dividingElementSolidFaces && dividingElementSolidFace2 != dividingElementSolidFaces2)
                {
                    var edges = dividingElementSolidFace2.EdgeLoops.OfType<EdgeArray>()
                                                         .SelectMany(a => a.OfType<Edge>()
                                                                           .OrderByDescending(e => e.ApproximateLength)
                                                                           .Take(2))
                                                         .Select(e => e.AsCurve())
                                                         .ToList();

                    Curve linkedDividingCurve = null;
                    if (isSuperiorDividingEdge)
                    {
                        linkedDividingCurve = edges.OrderByDescending(c => c.GetMidPoint()
                                                                            .Z)
                                                   .FirstOrDefault();
                    }
                    else
                    {
                        linkedDividingCurve = edges.OrderBy(c => c.GetMidPoint()
                                                                  .Z)
                                                   .FirstOrDefault();
                    }

                    if (linkedDividingCurve == null)
                    {
                        continue;
                    }

                    var middlePoint = linkedDividingCurve.GetMidPoint();
                    // Unlike the part version there is no finishing check; any wall whose largest
                    // solid the edge crosses is added once.
                    foreach (var part in filteredParts)
                    {
                        SolidCurveIntersection? solidCurveIntersection = null;
                        try
                        {
                            // If reading the wall's solids throws, the error is logged, the
                            // intersection stays null and the wall is skipped.
                            solidCurveIntersection = GeometryUtils.GetAllSolids(part)
                                                                  ?.OrderByDescending(a => a
                                                                                           .Volume)
                                                                   .FirstOrDefault()
                                                                  ?.IntersectWithCurve(linkedDividingCurve,
                                                                                        null);
                        }
                        catch (Exception ex)
                        {
                            errorMessage = MessageUtils.FormatErrorLogMessagePart(errorMessage,
                                                                                  "Get Solids from Wall",
                                                                                  ex.Message,
                                                                                  ex.StackTrace);
                        }

                        if (solidCurveIntersection == null)
                        {
                            continue;
                        }

                        if (solidCurveIntersection.Count() <= 0)
                        {
                            continue;
                        }

                        // Skips walls already added, either directly or through an earlier edge.
                        if (elementsIds.Contains(part.Id.GetValue()))
                        {
                            continue;
                        }

                        var wallDvision = new WallDivision(part,
                                                            originPoint.Z);

                        elementsIds.Add(part.Id.GetValue());
                        WallDivisions.Add(wallDvision);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Chooses one placement rule: a picked face wins; otherwise the host wall is used with a
    /// horizontal or vertical offset depending on the location mode.
    /// </summary>
    private void P_SetOffset(Part part,
                             double offset,
                             LocationMode selectedLocationMode,
                             Face pickedFace,
                             out string errorMessage)
    {
        errorMessage = string.Empty;

        // An invalid or null part returns with an empty message and adds nothing.
        if (part?.IsValidObject != true)
        {
            return;
        }

        var partsIdsList = new List<ElementId>
        {
            part.Id
        };

        // When Revit reports the part as not divisible, nothing is added and the message stays
        // empty.
        if (PartUtils.ArePartsValidForDivide(document,
                                              partsIdsList))
        {
            // With a picked face the location mode is ignored and the method returns after this
            // branch.
            if (pickedFace != null)
            {
                var partDivision = new PartDivision(part);

                partDivision.SetAlignedOffsetLineAndPlane(pickedFace,
                                                           offset,
                                                           out var isValid,
                                                           out var LineAndPlaneMessage);

                errorMessage += LineAndPlaneMessage;

                if (isValid)
                {
                    PartDivisions.Add(partDivision);
                }

                return;
            }
            // A part with no host wall found gets no division and no message.
            var hostWall = part.GetHostWallFromPart();
            if (hostWall != null)
            {
                var partDivision = new PartDivision(part);

                // Left and Right produce a horizontal offset; every other mode falls through to a
                // vertical offset.
                if (selectedLocationMode == LocationMode.Left
                 || selectedLocationMode == LocationMode.Right)
                {
                    partDivision.SetHorizontalOffsetLineAndPlane(hostWall,
                                                                  offset,
                                                                  out var isValid,
                                                                  out var localLineAndPlaneMessage);
                    // Appended whether or not the division is valid; only a valid division is
                    // stored.
                    errorMessage += localLineAndPlaneMessage;

                    if (isValid)
                    {
                        PartDivisions.Add(partDivision);
                    }
                }
                else
                {
                    partDivision.SetVerticalOffsetLineAndPlane(hostWall,
                                                                offset,
                                                                out var isValid,
                                                                out var localLineAndPlaneMessage);
                    // Same as the horizontal branch: the message is always appended, and the
                    // division is stored only when valid.
                    errorMessage += localLineAndPlaneMessage;

                    if (isValid)
                    {
                        PartDivisions.Add(partDivision);
                    }
                }
            }
        }
    }

}
