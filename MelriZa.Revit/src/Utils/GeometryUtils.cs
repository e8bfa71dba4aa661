/*
 * Static Revit API extension helpers used across the add-in: locating elements, plane and line
 * math, bounding boxes, pulling solids and faces out of element geometry, cutting cross-sections
 * of host elements, and editing walls and in-memory curves by trimming, extending, splitting and
 * joining them. Several chains run through the file. GetLongitudinalCurve calls
 * GetCrossSectionFace, which gets a solid from GetFirstSolidFromElement or
 * GetBiggestSolidFromElement. Wall placement runs from GetPointByOffset through GetClosestWall and
 * GetAdjacentWallFaceProjectedParameter down to Plane.Intersect. Methods with a callTransaction
 * flag open and commit their own Transaction when it is true; otherwise the caller must already
 * hold one. Most Revit calls sit in empty catch blocks, so failures show up as null, an empty list
 * or an unchanged model rather than as exceptions.
 */
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI.Events;
using MelriZa.Enums;
using MelriZa.Enums.Host;
using MelriZa.Extensions;
using MelriZa.Model.Data;
using MelriZa.Resources;
using MelriZa.Resources.Constants;
using MelriZa.Resources.Strings;
using MelriZa.Services;

namespace MelriZa.Utils
{
	public static class GeometryUtils
	{
		#region Elements

		/// <summary>
		/// calltransaction is checked first and wins over callSubTransaction; with neither flag the
		/// delete runs in whatever transaction the caller has open. A failing Delete is swallowed
		/// and the scope is still committed, so nothing is removed and no error reaches the caller.
		/// </summary>
		public static void DeleteElementsById(this Document document, ICollection<ElementId> idsToDelete, bool calltransaction = false, bool callSubTransaction = false)
		{
			if (calltransaction)
			{
				using var transaction = new Transaction(document, "Delete Plane");
				_ = transaction.Start();

				try
				{
					_ = document.Delete(idsToDelete);
				}
				catch { }

				_ = transaction.Commit();
			}
			else if (callSubTransaction)
			{
				using var transaction = new SubTransaction(document);
				_ = transaction.Start();

				try
				{
					_ = document.Delete(idsToDelete);
				}
				catch { }

				_ = transaction.Commit();
			}
			else
			{
				try
				{
					_ = document.Delete(idsToDelete);
				}
				catch { }
			}
		}

		/// <summary>
		/// Resolves one representative point for an element by trying, in order, a Point object in
		/// its geometry (non-visible objects included), a LocationPoint, then a LocationCurve.
		/// Returns null for a null or invalid element, or for one with another kind of location.
		/// </summary>
		public static XYZ GetElementLocationPoint(this Element element, XYZ reference = null)
		{
			if (element?.IsValidObject != true)
				return null;

			var opt = new Options
			{
				ComputeReferences = true,
				IncludeNonVisibleObjects = true
			};

			// Only the first Point found is used when the geometry holds several.
			if (element.get_Geometry(opt) is GeometryElement geoElem &&
				geoElem.OfType<Autodesk.Revit.DB.Point>()?.ToList() is List<Autodesk.Revit.DB.Point> points &&
				points.Count > 0)
			{
				return points?.FirstOrDefault()?.Coord;
			}
			else if (element.Location is LocationPoint locPoint)
			{
				return locPoint.Point;
			}
			else if (element.Location is LocationCurve locCurve)
			{
				if (locCurve?.Curve is null)
					return null;

				// With no reference the curve is evaluated at normalized parameter 0.5; with one,
				// the reference is projected onto the curve. For a line from (0,0,0) to (10,0,0)
				// and reference (3,5,0) the result is (3,0,0).
				return reference is null ? locCurve.Curve.Evaluate(0.5, true) : locCurve.Curve.Project(reference).XYZPoint;
			}

			return null;
		}

		/// <summary>
		/// Uses the same point and LocationPoint fallbacks as GetElementLocationPoint, but for a
		/// LocationCurve returns whichever curve end lies nearer the reference.
		/// </summary>
		public static XYZ GetClosestEndPoint(this Element element, XYZ reference)
		{
			if (element?.IsValidObject != true)
				return null;

			var opt = new Options
			{
				ComputeReferences = true,
				IncludeNonVisibleObjects = true
			};

			if (element.get_Geometry(opt) is GeometryElement geoElem &&
				geoElem.OfType<Autodesk.Revit.DB.Point>()?.ToList() is List<Autodesk.Revit.DB.Point> points &&
				points.Count > 0)
			{
				return points?.FirstOrDefault()?.Coord;
			}
			else if (element.Location is LocationPoint locPoint)
			{
				return locPoint.Point;
			}
			else if (element.Location is LocationCurve locCurve)
			{
				var distanceToEndPoint0 = locCurve.Curve?.GetEndPoint(0).DistanceTo(reference);
				var distanceToEndPoint1 = locCurve.Curve?.GetEndPoint(1).DistanceTo(reference);

				// Ties go to end 0. With ends (0,0,0) and (10,0,0) and reference (8,0,0) the
				// distances are 8 and 2, so end 1 is returned. If the curve is null both distances
				// are null, the comparison is false and the null-conditional end-0 call yields
				// null.
				return distanceToEndPoint0 > distanceToEndPoint1
					? locCurve.Curve?.GetEndPoint(1)
					: locCurve.Curve?.GetEndPoint(0);
			}

			return null;
		}

		/// <summary>
		/// Each component outside [-1, 1] is replaced with 0. A NaN component fails both
		/// comparisons, so it also becomes 0.
		/// </summary>
		public static XYZ GetProperFacingOrientation(this FamilyInstance instance)
		{
			var xValue = instance.FacingOrientation.X >= -1 && instance.FacingOrientation.X <= 1
				? instance.FacingOrientation.X
				: 0;
			var yValue = instance.FacingOrientation.Y >= -1 && instance.FacingOrientation.Y <= 1
				? instance.FacingOrientation.Y
				: 0;
			var zValue = instance.FacingOrientation.Z >= -1 && instance.FacingOrientation.Z <= 1
				? instance.FacingOrientation.Z
				: 0;

			return new XYZ(xValue, yValue, zValue);
		}

		#endregion Elements

		#region Plane

		/// <summary>
		/// Treats the line as infinite, starting at end 0 and running along Direction. If the
		/// line's direction is within tolerance of lying in the plane, the start point's distance
		/// to the plane separates Concide from Parallel, and both report a null point and a NaN
		/// parameter.
		/// </summary>
		public static GeometryInteraction Intersect(this Plane p, Line l, double tolerance, out XYZ intersectionPoint, out double parameter)
		{
			double dotProduct = l.Direction.DotProduct(p.Normal);

			// Callers in this file pass tolerance 0, so only a dot product of exactly zero counts
			// as parallel there.
			if (Math.Abs(dotProduct) < tolerance)
			{
				if (Math.Abs(
					(p.Origin - l.GetEndPoint(0))
					.DotProduct(p.Normal))
						< tolerance)
				{
					intersectionPoint = null;
					parameter = double.NaN;
					return GeometryInteraction.Concide;
				}
				else
				{
					intersectionPoint = null;
					parameter = double.NaN;
					return GeometryInteraction.Parallel;
				}
			}

			// Solves (start + t·Direction − Origin)·Normal = 0 for t. For the plane z = 5 with
			// normal (0,0,1) and a line from (0,0,0) with direction (0,0,1), t = 5 / 1 = 5 and the
			// point is (0,0,5).
			parameter = (p.Origin - l.GetEndPoint(0))
				.DotProduct(p.Normal) / dotProduct;

			intersectionPoint = l.GetEndPoint(0) + (parameter * l.Direction);

			return GeometryInteraction.Intersect;
		}

		/// <summary>
		/// Gets the distance of point to plane. If positive the point <br />
		/// is on the side point normal is pointing to, if negative it is on the other side.
		/// </summary>
		/// <param name="plane">A plane</param>
		/// <param name="point">A point</param>
		/// <returns>Signed distance</returns>
		public static double SignedDistanceTo(this Plane plane, XYZ point)
		{
			XYZ v = point - plane.Origin;
			return plane.Normal.DotProduct(v);
		}

		/// <summary>
		/// Projects a point onto a plane.
		/// </summary>
		/// <param name="plane">A plane.</param>
		/// <param name="point">A point</param>
		/// <returns>Projection</returns>
		public static XYZ ProjectOnto(this Plane plane, XYZ point)
		{
			double distance = SignedDistanceTo(plane, point);
			return point - (distance * plane.Normal);
		}

		/// <summary>
		/// Returns the point's coordinates in the plane's own XVec/YVec frame. For a plane with
		/// origin (1,1,0) and axes X and Y, point (3,4,7) projects to (3,4,0) and gives UV (2,3).
		/// </summary>
		public static UV ProjectInto(this Plane plane, XYZ point)
		{
			XYZ projection = ProjectOnto(plane, point);
			XYZ vec = projection - plane.Origin;

            double u = vec.DotProduct(plane.XVec);
            double v = vec.DotProduct(plane.YVec);

            return new UV(u, v);
		}

		#endregion Plane

		#region Face

		/// <summary>
		/// Returns the centroid of the first triangle of the face's triangulation, not a centre of
		/// the whole face. If the mesh has no triangles the result is the origin (0,0,0).
		/// </summary>
		public static XYZ PointOnFace(this Face face)
		{
			var center = new XYZ(0, 0, 0);
			var mesh = face.Triangulate();

			for (int i = 0; i < mesh.NumTriangles; i++)
			{
				var triangle = mesh.get_Triangle(i);

				center += triangle.get_Vertex(0);
				center += triangle.get_Vertex(1);
				center += triangle.get_Vertex(2);

				// Dividing by three is only valid because center started at zero, so it now holds
				// exactly one triangle's vertex sum. For vertices (0,0,0), (3,0,0) and (0,3,0) the
				// result is (1,1,0).
				center *= 1.0 / 3.0;

				// The loop exits after the first triangle.
				break;
			}

			return center;
		}

		#endregion Face

		#region Curve

		public static XYZ GetMidPoint(this Curve curve)
		{
			if (curve is Line l)
			{
				// An unbound line is evaluated at raw parameter 0.5 rather than a normalized one,
				// because it has no end parameters to normalize against.
				return l.IsBound ? curve.Evaluate(0.5, true) : curve.Evaluate(0.5, false);
			}
			else
			{
				return curve.Evaluate(0.5, true);
			}
		}

		/// <summary>
		/// Drops Z from both line directions and compares the normalized plan vectors in both
		/// senses, so opposite lines share an axis. Any pair that is not Line and Line returns
		/// false.
		/// </summary>
		public static bool HasSameAxisInPlanView(this Curve curve1, Curve curve2, double tolerance = 0.1)
		{
			if (curve1 is Line l)
			{
				if (curve2 is Line line)
				{
					var vectorOnPlane1 = new XYZ(l.Direction.X, l.Direction.Y, 0);
					var vectorOnPlane2 = new XYZ(line.Direction.X, line.Direction.Y, 0);

					return vectorOnPlane1.Normalize().IsAlmostEqualTo(vectorOnPlane2.Normalize(), tolerance)
						|| vectorOnPlane1.Normalize().IsAlmostEqualTo(vectorOnPlane2.Normalize().Negate(), tolerance);
				}
			}

			return false;
		}

		public static bool IsPerpendicularAtPlane(this XYZ vector1, XYZ vector2, XYZ normalOfPlane)
		{
			// AngleOnPlaneTo gives 0 to 2π. The two accepted windows are about 0.0175 radians wide
			// and centred near π/2 (1.5708) and 3π/2 (4.7124); any angle outside both returns
			// false.
			var angle = Math.Abs(vector1.AngleOnPlaneTo(vector2, normalOfPlane));

			//90 270
			if ((angle < 1.56207 || angle > 1.579523) &&
				(angle < 4.7036623 || angle > 4.7211156))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Smallest of the four end-to-end distances between the two curves.
		/// </summary>
		public static double GetMinDistanceBetweenCurvesEnds(this Curve curve1, Curve curve2)
		{
			var start1 = curve1.GetEndPoint(0);
			var end1 = curve1.GetEndPoint(1);
			var start2 = curve2.GetEndPoint(0);
			var end2 = curve2.GetEndPoint(1);

			var distStart1Start2 = start1.DistanceTo(start2);
			var distStart1End2 = start1.DistanceTo(end2);
			var distEnd1Start2 = end1.DistanceTo(start2);
			var distEnd1End2 = end1.DistanceTo(end2);

			var minStart1 = Math.Min(distStart1Start2, distStart1End2);
			var minEnd1 = Math.Min(distEnd1Start2, distEnd1End2);

			return Math.Min(minStart1, minEnd1);
		}

		/// <summary>
		/// Like GetMinDistanceBetweenCurvesEnds, but also reports which end of each curve is
		/// involved (0 = start, 1 = end). Ties favour curve2's end 1 within a pair and curve1's end
		/// 1 across pairs. For curve1 (0,0)-(10,0) and curve2 (12,0)-(20,0) the distances are 12,
		/// 20, 2 and 10, so the result is (1, 0, 2).
		/// </summary>
		public static (int Curve1EndIndex, int Curve2EndIndex, double MinDistance) GetClosesEndsBetweenCurves(this Curve curve1, Curve curve2)
		{
			var start1 = curve1.GetEndPoint(0);
			var end1 = curve1.GetEndPoint(1);
			var start2 = curve2.GetEndPoint(0);
			var end2 = curve2.GetEndPoint(1);

			var distStart1Start2 = start1.DistanceTo(start2);
			var distStart1End2 = start1.DistanceTo(end2);
			var distEnd1Start2 = end1.DistanceTo(start2);
			var distEnd1End2 = end1.DistanceTo(end2);

			//(Curve1EndIndex, Curve2EndIndex, MinDistance)
			var minStart1 = distStart1Start2 < distStart1End2
				? (0, 0, distStart1Start2)
				: (0, 1, distStart1End2);

			var minEnd1 = distEnd1Start2 < distEnd1End2
				? (1, 0, distEnd1Start2)
				: (1, 1, distEnd1End2);

			return minStart1.Item3 < minEnd1.Item3
				? minStart1
				: minEnd1;
		}

		/// <summary>
		/// Builds a line spanning the two curve ends that are farthest apart, and reports the
		/// smallest end-to-end distance through minDistance. Matches are tested in order
		/// start1-start2, end1-start2, end1-end2, then start1-end2 as the fallback. For curve1
		/// (0,0)-(10,0) and curve2 (12,0)-(20,0) the maximum is 20 (start1-end2), giving a line
		/// from (0,0) to (20,0) with minDistance 2.
		/// </summary>
		public static Curve GetLineOutOfCurves(this Curve curve1, Curve curve2, out double minDistance)
		{
			var start1 = curve1.GetEndPoint(0);
			var end1 = curve1.GetEndPoint(1);
			var start2 = curve2.GetEndPoint(0);
			var end2 = curve2.GetEndPoint(1);

			var distStart1Start2 = start1.DistanceTo(start2);
			var distStart1End2 = start1.DistanceTo(end2);
			var distEnd1Start2 = end1.DistanceTo(start2);
			var distEnd1End2 = end1.DistanceTo(end2);

			var maxStart1 = Math.Max(distStart1Start2, distStart1End2);
			var maxEnd1 = Math.Max(distEnd1Start2, distEnd1End2);

			var minStart1 = Math.Min(distStart1Start2, distStart1End2);
			var minEnd1 = Math.Min(distEnd1Start2, distEnd1End2);

			var maxValue = Math.Max(maxStart1, maxEnd1);

			minDistance = Math.Min(minStart1, minEnd1);

			if (maxValue == distStart1Start2)
			{
				return Line.CreateBound(start1, start2);
			}
			else if (maxValue == distEnd1Start2)
			{
				return Line.CreateBound(start2, end1);
			}
			else if (maxValue == distEnd1End2)
			{
				// Reversing makes the line run from end2 to end1.
				return Line.CreateBound(end1, end2).CreateReversed();
			}

			return Line.CreateBound(start1, end2);
		}

		#endregion Curve

		#region XYZ

		/// <summary>
		/// Samples the normal at UV (0.5, 0.5) in the face's parameter space and returns true when
		/// it points straight up or down, using the default IsAlmostEqualTo tolerance.
		/// </summary>
		public static bool IsVerticallyFaced(this Face face)
		{
			var normal = face.ComputeNormal(new UV(0.5, 0.5));

			return normal.IsAlmostEqualTo(XYZ.BasisZ) || normal.Negate().IsAlmostEqualTo(XYZ.BasisZ);
		}

		/// <summary>
		/// Compares the line direction with the axis in both senses, so lines running either way
		/// along it match.
		/// </summary>
		public static bool IsVertical(this Line line)
		{
			return line.Direction.IsAlmostEqualTo(XYZ.BasisZ) || line.Direction.IsAlmostEqualTo(-XYZ.BasisZ);
		}

		public static bool IsBasisXAligned(this Line line)
		{
			return line.Direction.IsAlmostEqualTo(XYZ.BasisX) || line.Direction.IsAlmostEqualTo(-XYZ.BasisX);
		}

		public static bool IsBasisYAligned(this Line line)
		{
			return line.Direction.IsAlmostEqualTo(XYZ.BasisY) || line.Direction.IsAlmostEqualTo(-XYZ.BasisY);
		}

		public static XYZ WithNewZValue(this XYZ point, double zValue = 0)
		{
			return new XYZ(point.X, point.Y, zValue);
		}

		public static XYZ Clone(this XYZ point)
		{
			return new XYZ(point.X, point.Y, point.Z);
		}

		#endregion XYZ

		#region Placing Elements

		/// <summary>
		/// Looks up the first FamilySymbol whose name is FamilyNames.CheckPointPreName followed by
		/// checkFamilyNumber. If none exists it returns without touching the model. Any failure
		/// while placing is swallowed, and the transaction is still committed when one was opened
		/// here.
		/// </summary>
		public static void PlaceCheckFamilyOnPoint(this Document document, XYZ point, string checkFamilyNumber, bool callTransaction = false)
		{
			var fType = document.GetElementsOfClass<FamilySymbol>()
				.FirstOrDefault(x => x.Name == FamilyNames.CheckPointPreName + checkFamilyNumber);

			if (fType is null)
				return;

			if (callTransaction)
			{
				using var transaction = new Transaction(document, "CheckPoint Family");
				_ = transaction.Start();

				try
				{
					// The symbol is activated before placement, because Revit cannot place an
					// instance of an inactive symbol.
					if (!fType.IsActive)
						fType.Activate();

					_ = document.Create.NewFamilyInstance(point, fType, StructuralType.NonStructural);
				}
				catch { }

				_ = transaction.Commit();
			}
			else
			{
				try
				{
					if (!fType.IsActive)
						fType.Activate();

					_ = document.Create.NewFamilyInstance(point, fType, StructuralType.NonStructural);
				}
				catch { }
			}
		}

		/// <summary>
		/// Creates detail curves in the document's active view and returns those that were made.
		/// </summary>
		public static List<DetailCurve> CreateDetailCurves(this Document document, IEnumerable<Curve> curves, bool callTransaction = false)
		{
			var detailCurves = new List<DetailCurve>();
			if (callTransaction)
			{
				using var transaction = new Transaction(document, "Create Detail Curves");
				_ = transaction.Start();

				foreach (var curve in curves)
				{
					try
					{
						// Each curve gets its own SubTransaction, so a curve that throws is
						// skipped and the remaining curves are still attempted.
						using var subTransaction = new SubTransaction(document);
						_ = subTransaction.Start();
						var detailCurve = document.Create.NewDetailCurve(document.ActiveView, curve);
						detailCurves.Add(detailCurve);
						_ = subTransaction.Commit();
					}
					catch { }
				}
				_ = transaction.Commit();
			}
			else
			{
				// Without a transaction the first failing curve ends the loop; curves created
				// before it stay in the returned list.
				try
				{
					foreach (var curve in curves)
					{
						var detailCurve = document.Create.NewDetailCurve(document.ActiveView, curve);
						detailCurves.Add(detailCurve);
					}
				}
				catch { }
			}

			return detailCurves;
		}

		/// <summary>
		/// Creates all detail curves in one call in the active view; the created array is
		/// discarded. Failures are swallowed.
		/// </summary>
		public static void CreateDetailCurveArray(this Document document, CurveArray curveArray, bool callTransaction = false)
		{
			if (callTransaction)
			{
				using var transaction = new Transaction(document, "Create Detail Curves");
				_ = transaction.Start();
				try
				{
					_ = document.Create.NewDetailCurveArray(document.ActiveView, curveArray);
				}
				catch { }
				_ = transaction.Commit();
			}
			else
			{
				try
				{
					_ = document.Create.NewDetailCurveArray(document.ActiveView, curveArray);
				}
				catch { }
			}
		}

		/// <summary>
		/// Components are rounded to 4 decimals. Returns true when both vectors have a non-zero X
		/// or Y part, or when both have a non-zero Z part. (1,0,0) with (0,0,1) gives false, while
		/// (1,0,1) with (0,0,1) gives true through the Z test.
		/// </summary>
		public static bool IsAtTheSamePlane(this XYZ vector1, XYZ vector2)
		{
			if ((Math.Round(vector1.X, 4) != 0 || Math.Round(vector1.Y, 4) != 0) &&
				(Math.Round(vector2.X, 4) != 0 || Math.Round(vector2.Y, 4) != 0))
			{
				return true;
			}
			else if (Math.Round(vector1.Z, 4) != 0 && Math.Round(vector2.Z, 4) != 0)
			{
				return true;
			}

			return false;
		}

		#endregion Placing Elements

		#region BoundingBoxes

		/// <summary>
		/// Grows the box by the given offset on both sides of each axis, in the box's own
		/// coordinates; its Transform is left unchanged. A box from (0,0,0) to (1,1,1) with all
		/// offsets 1 becomes (-1,-1,-1) to (2,2,2).
		/// </summary>
		public static void Expand(this BoundingBoxXYZ boundingBox, double zOffset = 1.9685039370078738, double xOffset = 1.9685039370078738, double yOffset = 1.9685039370078738)
		{
			boundingBox.Min = boundingBox.Min.Add(XYZ.BasisY.Negate().Multiply(yOffset)).Add(XYZ.BasisZ.Negate().Multiply(zOffset)).Add(XYZ.BasisX.Negate().Multiply(xOffset));
			boundingBox.Max = boundingBox.Max.Add(XYZ.BasisY.Multiply(yOffset)).Add(XYZ.BasisZ.Multiply(zOffset)).Add(XYZ.BasisX.Multiply(xOffset));
		}

		/// <summary>
		/// The point must be given in the box's local coordinates, because Min and Max are compared
		/// directly without applying Transform.
		/// </summary>
		public static void ExpandToContain(this BoundingBoxXYZ boundingBox, XYZ point)
		{
			boundingBox.Min = new XYZ(Math.Min(boundingBox.Min.X, point.X), Math.Min(boundingBox.Min.Y, point.Y), Math.Min(boundingBox.Min.Z, point.Z));
			boundingBox.Max = new XYZ(Math.Max(boundingBox.Max.X, point.X), Math.Max(boundingBox.Max.Y, point.Y), Math.Max(boundingBox.Max.Z, point.Z));
		}

		public static void ExpandToContain(this BoundingBoxXYZ boundingBox, BoundingBoxXYZ otherBoundingBox)
		{
			// The other box's corners are carried over by adding its Transform origin and
			// subtracting this box's origin; only the translation parts of the two transforms are
			// used, and only the two stored corners are added.
			boundingBox.ExpandToContain(otherBoundingBox.Transform.Origin.Add(otherBoundingBox.Min).Subtract(boundingBox.Transform.Origin));
			boundingBox.ExpandToContain(otherBoundingBox.Transform.Origin.Add(otherBoundingBox.Max).Subtract(boundingBox.Transform.Origin));
		}

		public static BoundingBoxXYZ ExpandToContainInNew(this BoundingBoxXYZ boundingBox, BoundingBoxXYZ otherBoundingBox)
		{
			if (otherBoundingBox is null)
				return null;

			// A new box is filled so the caller's box keeps its corners, since ExpandToContain
			// assigns new XYZ values only to the new box.
			var newBbbox = new BoundingBoxXYZ
			{
				Min = boundingBox.Min,
				Max = boundingBox.Max,
				Transform = boundingBox.Transform,
				Enabled = boundingBox.Enabled
			};

			newBbbox.ExpandToContain(otherBoundingBox.Transform.Origin.Add(otherBoundingBox.Min).Subtract(newBbbox.Transform.Origin));
			newBbbox.ExpandToContain(otherBoundingBox.Transform.Origin.Add(otherBoundingBox.Max).Subtract(newBbbox.Transform.Origin));

			return newBbbox;
		}

		public static Solid SolidFromBoundingBox(this BoundingBoxXYZ boundingBox)
		{
			var p1 = new XYZ(boundingBox.Min.X, boundingBox.Min.Y, boundingBox.Min.Z);
			var p2 = new XYZ(boundingBox.Max.X, boundingBox.Min.Y, boundingBox.Min.Z);
			var p3 = new XYZ(boundingBox.Max.X, boundingBox.Max.Y, boundingBox.Min.Z);
			var p4 = new XYZ(boundingBox.Min.X, boundingBox.Max.Y, boundingBox.Min.Z);

			var line1 = Line.CreateBound(p1, p2);
			var line2 = Line.CreateBound(p2, p3);
			var line3 = Line.CreateBound(p3, p4);
			var line4 = Line.CreateBound(p4, p1);

			var lines = new List<Curve>
			{
				line1,
				line2,
				line3,
				line4
			};

			var height = boundingBox.Max.Z - boundingBox.Min.Z;

			var curveLoop = CurveLoop.Create(lines);
			// Extrudes the bottom rectangle at Min.Z upward by the box height; the corners run p1
			// to p4 counter-clockwise seen from +Z.
			var geoCreationUtilities = GeometryCreationUtilities.CreateExtrusionGeometry(new List<CurveLoop>() { curveLoop }, XYZ.BasisZ, height);
			// The extrusion is built in box-local coordinates, so applying the box Transform puts
			// the solid in model coordinates.
			return SolidUtils.CreateTransformed(geoCreationUtilities, boundingBox.Transform);
		}

		public static BoundingBoxXYZ GetSortedMinMax(this BoundingBoxXYZ boundingBox, Transform transform, bool inverseTransform = false)
		{
			// Transforms only the two stored corners, either forward or by the inverse, then
			// re-sorts each axis so Min is not greater than Max. The caller's box is modified and
			// returned. Under a 180° turn about Z, min (0,0,0) and max (2,1,1) map to (0,0,0) and
			// (-2,-1,1), giving Min (-2,-1,0) and Max (0,0,1).
			var minPoint = inverseTransform ? transform.Inverse.OfPoint(boundingBox.Min) : transform.OfPoint(boundingBox.Min);
			var maxPoint = inverseTransform ? transform.Inverse.OfPoint(boundingBox.Max) : transform.OfPoint(boundingBox.Max);

			var x1 = minPoint.X;
			var y1 = minPoint.Y;
			var z1 = minPoint.Z;

			var x2 = maxPoint.X;
			var y2 = maxPoint.Y;
			var z2 = maxPoint.Z;

			var minX = Math.Min(x1, x2);
			var minY = Math.Min(y1, y2);
			var minZ = Math.Min(z1, z2);

			var maxX = Math.Max(x1, x2);
			var maxY = Math.Max(y1, y2);
			var maxZ = Math.Max(z1, z2);

			boundingBox.Min = new XYZ(minX, minY, minZ);
			boundingBox.Max = new XYZ(maxX, maxY, maxZ);

			return boundingBox;
		}

		public static BoundingBoxXYZ GetBoundingBox(this Curve curve, double verticalOffset = 0.65616797900262469, double horizontalOffset = 0.65616797900262469, double extension = 0.65616797900262469)
		{
			// The box is the union of small boxes around the start, midpoint and end. The point
			// overload takes (zOffset, xOffset, yOffset), so verticalOffset pads Z,
			// horizontalOffset pads X and extension pads Y.
			var boundBox = curve.GetEndPoint(0).GetBoundingBox(verticalOffset, horizontalOffset, extension);

			var curveMidPoint = curve.GetMidPoint().GetBoundingBox(verticalOffset, horizontalOffset, extension);

			boundBox.ExpandToContain(curveMidPoint);

			var curveEndPoint1 = curve.GetEndPoint(1).GetBoundingBox(verticalOffset, horizontalOffset, extension);

			boundBox.ExpandToContain(curveEndPoint1);

			return boundBox;
		}

		/// <summary>
		/// Box centred on the point, padded by each offset on both sides, with the default identity
		/// Transform.
		/// </summary>
		public static BoundingBoxXYZ GetBoundingBox(this XYZ point, double zOffset = 0.65616797900262469, double xOffset = 0.65616797900262469, double yOffset = 0.65616797900262469)
		{
			var lowestPoint = point.Add(XYZ.BasisY.Negate().Multiply(yOffset)).Add(XYZ.BasisZ.Negate().Multiply(zOffset)).Add(XYZ.BasisX.Negate().Multiply(xOffset));
			var highestPoint = point.Add(XYZ.BasisY.Multiply(yOffset)).Add(XYZ.BasisZ.Multiply(zOffset)).Add(XYZ.BasisX.Multiply(xOffset));

			return new BoundingBoxXYZ()
			{
				Min = lowestPoint,
				Max = highestPoint
			};
		}

		/// <summary>
		/// Returns the other curves, by different Id, whose start, end or midpoint lies strictly
		/// inside a padded box around this curve. A curve that crosses the box while all three of
		/// those points stay outside is not returned.
		/// </summary>
		public static List<T> GetSurroundingCurves<T>(this T curveData, ICollection<T> allCurvesData, double verticalOffset = 3.2808398950131235, double horizontalOffset = 3.2808398950131235, double extension = 3.2808398950131235) where T : CurveData
		{
			var surroundingCurves = new List<T>();
			var boundingBox = curveData.Curve.GetBoundingBox(verticalOffset, horizontalOffset, extension);
			foreach (var curveData2 in allCurvesData)
			{
				if (curveData2.Id == curveData.Id)
					continue;

				if (boundingBox.IsPointInside(curveData2.Curve.GetEndPoint(0)) ||
					boundingBox.IsPointInside(curveData2.Curve.GetEndPoint(1)) ||
					boundingBox.IsPointInside(curveData2.Curve.GetMidPoint()))
				{
					surroundingCurves.Add(curveData2);
				}
			}
			return surroundingCurves;
		}

		/// <summary>
		/// Without the flag, points on the box boundary count as outside. A point whose X equals
		/// Min.X is inside only when inlcudeIfIntersecting is true. No Transform is applied.
		/// </summary>
		public static bool IsPointInside(this BoundingBoxXYZ bBox, XYZ point, bool inlcudeIfIntersecting = false)
		{
			if (inlcudeIfIntersecting)
			{
				if (point.X >= bBox.Min.X && point.X <= bBox.Max.X &&
					point.Y >= bBox.Min.Y && point.Y <= bBox.Max.Y &&
					point.Z >= bBox.Min.Z && point.Z <= bBox.Max.Z)
				return true;
			}
			else
			{
				if (point.X > bBox.Min.X && point.X < bBox.Max.X &&
					point.Y > bBox.Min.Y && point.Y < bBox.Max.Y &&
					point.Z > bBox.Min.Z && point.Z < bBox.Max.Z)
					return true;
			}

			return false;
		}

		#endregion BoundingBoxes

		#region Generic Element Data Interaction

		/// <summary>
		/// Converts a reference in a linked model into a host reference by rewriting its stable
		/// representation string and parsing it back. If the parse or any step throws, the plain
		/// link reference from CreateLinkReference is returned instead. Null input, or a conversion
		/// that yields null, gives null.
		/// </summary>
		public static Reference GetStableReferenceFromLink(this Document document, RevitLinkInstance linkInstance, Reference reference)
		{
			var linkedElementReference = reference?.CreateLinkReference(linkInstance);

			var linkStableRepresentation = linkedElementReference?.ConvertToStableRepresentation(document);

			if (linkStableRepresentation is null)
				return null;

			Reference elementReference = null;

			try
			{
				// The stable string is split into its colon-separated tokens and rejoined with
				// colons after each token containing RVTLINK has been rewritten.
				var representationArray = linkStableRepresentation.Split(':');

				var firstloop = true;
				var referenceString = string.Empty;

				for (int i = 0; i < representationArray.Length; i++)
				{
					var referencedStableRepresentation = representationArray[i];
					if (representationArray[i].Contains("RVTLINK"))
					{
						if (i < representationArray.Length - 1)
						{
							// A RVTLINK token followed by "0" is reduced to plain RVTLINK;
							// otherwise, or when it is the last token, it becomes "0:RVTLINK".
							// Tokens a, RVTLINK, 0, b rejoin as a:RVTLINK:0:b, while a, RVTLINK, 5
							// become a:0:RVTLINK:5.
							if (representationArray[i + 1] == "0")
								referencedStableRepresentation = "RVTLINK";
							else
								referencedStableRepresentation = "0:RVTLINK";
						}
						else
						{
							referencedStableRepresentation = "0:RVTLINK";
						}
					}

					if (!firstloop)
					{
						referenceString = referenceString + ":" + referencedStableRepresentation;
					}
					else
					{
						referenceString = referencedStableRepresentation;
						firstloop = false;
					}
				}

				elementReference = Reference.ParseFromStableRepresentation(document, referenceString);
			}
			catch { }

			return elementReference ?? linkedElementReference;
		}

		/// <summary>
		/// Collects every solid with positive surface area and volume from the element, or from the
		/// list that GetParentElement().AddNestedFamilies() returns when excludeElementChain is
		/// false. Only top-level geometry objects are examined; solids inside GeometryInstance
		/// objects are not unpacked. A null or invalid element gives an empty list.
		/// </summary>
		public static List<Solid> GetAllSolids(this Element element, bool excludeElementChain = false, bool computeReferences = false)
		{
			var solids = new List<Solid>();

			if (element?.IsValidObject != true)
				return solids;

			var elements = excludeElementChain
				? new List<Element>(1) { element }
				: element?.GetParentElement()?.AddNestedFamilies();

			var opt = new Options
			{
				DetailLevel = ViewDetailLevel.Fine
			};

			if (computeReferences)
				opt.ComputeReferences = true;

			if (elements?.Count > 0)
			{
				foreach (var elem in elements)
				{
					var geometryObjects = elem.get_Geometry(opt);

					// Without references, a family instance's geometry is read from its original
					// (symbol) geometry and moved by the instance transform instead of using
					// get_Geometry.
					if (!computeReferences && elem is FamilyInstance instance)
					{
						geometryObjects = instance.GetOriginalGeometry(opt);

						var transform = instance.GetTransform();

						if (!transform.IsIdentity)
							geometryObjects = geometryObjects.GetTransformed(transform);

						foreach (var geomObj in geometryObjects)
						{
							// Zero-area and zero-volume solids, such as empty placeholders, are
							// dropped.
							if (geomObj is Solid sol && sol.SurfaceArea > 0 && sol.Volume > 0)
							{
								solids.Add(sol);
							}
						}
					}
					else
					{
						foreach (var geomObj in geometryObjects)
						{
							if (geomObj is Solid sol && sol.SurfaceArea > 0 && sol.Volume > 0)
							{
								solids.Add(sol);
							}
						}
					}
				}
			}

			return solids;
		}

		/// <summary>
		/// Same selection rules as GetAllSolids, but each solid is mapped to the element in the
		/// chain it came from.
		/// </summary>
		public static Dictionary<Solid,Element> GetSolidsforElement(this Element element, bool excludeElementChain = false, bool computeReferences = false)
		{
			var solids = new Dictionary<Solid, Element>();

			if (element?.IsValidObject != true)
				return solids;

			var elements = excludeElementChain
				? new List<Element>(1) { element }
				: element?.GetParentElement()?.AddNestedFamilies();

			var opt = new Options
			{
				DetailLevel = ViewDetailLevel.Fine
			};

			if (computeReferences)
				opt.ComputeReferences = true;
			
			if (elements?.Count > 0)
			{
				foreach (var elem in elements)
				{
					var geometryObjects = elem.get_Geometry(opt);

					if (!computeReferences && elem is FamilyInstance instance)
					{
						geometryObjects = instance.GetOriginalGeometry(opt);

						var transform = instance.GetTransform();

						if (!transform.IsIdentity)
							geometryObjects = geometryObjects.GetTransformed(transform);

						foreach (var geomObj in geometryObjects)
						{
							if (geomObj is Solid sol && sol.SurfaceArea > 0 && sol.Volume > 0)
							{
								solids.Add(sol, elem);
							}
						}
					}
					else
					{
						foreach (var geomObj in geometryObjects)
						{
							if (geomObj is Solid sol && sol.SurfaceArea > 0 && sol.Volume > 0)
							{
								solids.Add(sol, elem);
							}
						}
					}
				}
			}

			return solids;
		}

		public static Solid GetBiggestSolid(this Element element, bool excludeElementChain = false, bool computeReferences = false)
		{
			var solids = element?.GetAllSolids(excludeElementChain, computeReferences);

			// Picks the solid with the largest Volume; null when there is no solid or no element.
			return solids?.OrderByDescending(a => a.Volume)?.FirstOrDefault();
		}

		/// <summary>
		/// Returns the first top-level solid with positive area and volume, using the caller's
		/// Options; family instances use their transformed original geometry, like GetAllSolids
		/// without references.
		/// </summary>
		public static Solid GetFirstSolidFromElement(this Element element, in Options gOptions)
		{
			if (element?.IsValidObject != true)
				return null;

			var geometryObjects = element.get_Geometry(gOptions);

			if (element is FamilyInstance instance)
			{
				geometryObjects = instance.GetOriginalGeometry(gOptions);

				var transform = instance.GetTransform();

				if (!transform.IsIdentity)
					geometryObjects = geometryObjects.GetTransformed(transform);

				foreach (var geomObj in geometryObjects)
				{
					if (geomObj is Solid sol && sol.SurfaceArea > 0 && sol.Volume > 0)
						return sol;
				}
			}
			else
			{
				foreach (var geomObj in geometryObjects)
				{
					if (geomObj is Solid sol && sol.SurfaceArea > 0 && sol.Volume > 0)
						return sol;
				}
			}

			return null;
		}

		/// <summary>
		/// The element's first solid, moved into the host model when the element is linked.
		/// </summary>
		public static Solid GetFirstSolidFromElement<T>(this ElementData<T> elementData, in Options gOptions) where T : Element
		{
			var solid = elementData?.Element.GetFirstSolidFromElement(gOptions);

			return solid is not null && elementData.Transform is not null
				? SolidUtils.CreateTransformed(solid, elementData.Transform)
				: solid;
		}

		/// <summary>
		/// The element's biggest solid, moved into the host model when the element is linked.
		/// </summary>
		public static Solid GetBiggestSolidFromElement<T>(this ElementData<T> elementData) where T : Element
		{
			var solid = elementData?.Element.GetBiggestSolid();

			return solid is not null && elementData.Transform is not null
				? SolidUtils.CreateTransformed(solid, elementData.Transform)
				: solid;
		}

		/// <summary>
		/// Unions, in iteration order, every top-level solid with at least one face from the
		/// element chain; the first such solid is used as-is. Unlike GetAllSolids it neither
		/// switches to original geometry nor filters by volume. A Boolean failure is not caught
		/// here.
		/// </summary>
		public static Solid GetSolidsUnion(this Element element, bool excludeElementChain = false)
		{
			Solid mainSolid = null;

			if (element?.IsValidObject != true)
				return mainSolid;

			var elements = excludeElementChain
				? new List<Element>(1) { element }
				: element?.GetParentElement()?.AddNestedFamilies();

			var opt = new Options
			{
				DetailLevel = ViewDetailLevel.Fine
			};

			if (elements?.Count > 0)
			{
				foreach (var elem in elements)
				{
					var geometryObjects = elem.get_Geometry(opt);

					foreach (var geomObj in geometryObjects)
					{
						if (geomObj is Solid sol && sol.Faces.Size > 0)
						{
							if (mainSolid is null)
								mainSolid = sol;
							else
								mainSolid = BooleanOperationsUtils.ExecuteBooleanOperation(mainSolid, sol, BooleanOperationsType.Union);
						}
					}
				}
			}

			return mainSolid;
		}

		#region Solid

		/// <summary>
		/// Finds the planar face of a cut through the element that faces back along -planeNormal;
		/// reverse reports that the cut direction was flipped. When elevation lies outside the
		/// solid's vertical extent, no cut is made and the top or bottom face is chosen instead.
		/// Returns null for a null document, a missing solid, or when no matching face exists.
		/// </summary>
		private static Face GetCrossSectionFace<T>(this ElementData<T> elementData, Document document, out bool reverse, double? elevation = null, XYZ planeNormal = null, XYZ referencePoint = null, bool isSlanted = false) where T : Element
		{
			reverse = false;

			if (document is null)
				return null;

			var activeView = document.ActiveView;
			var gOptions = new Options
			{
				View = activeView
			};

			Solid solid;

			// Walls and parts use the first solid under options tied to the active view; every
			// other element uses its biggest solid, without view options.
			if ((elementData?.Element is Wall) ||
				(elementData?.Element is Part))
			{
				solid = elementData.GetFirstSolidFromElement(gOptions);
			}
			else
			{
				solid = elementData?.GetBiggestSolidFromElement();
			}

			if (solid is null)
				return null;

			bool? reversedDefault = null;

			if (elevation.HasValue)
			{
				// The elevation is compared with the face heights sampled by PointOnFace; outside
				// the lowest or highest one, by more than the small margin below, reversedDefault
				// is set and the solid is kept whole.
				if (planeNormal == XYZ.BasisZ || planeNormal is null)
				{
					var faceElevations = solid.Faces.OfType<Face>()
						.Select(f => f.PointOnFace().Z)
						.OrderBy(h => h);

					var firstElevation = faceElevations.FirstOrDefault();
					var lastElevation = faceElevations.LastOrDefault();

					// Below the lowest face, reversedDefault is true; above the highest face it is
					// false; in between it stays null and a cut follows.
					if (elevation < (firstElevation - 0.00328083989501312335958005249344))
					{
						reversedDefault = true;
					}
					else if (elevation > (lastElevation + 0.00328083989501312335958005249344))
					{
						reversedDefault = false;
					}
				}
			}

			// For slanted walls outside the height range, the wall's WALL_KEY_REF_PARAM is set to
			// 0, the document regenerated and the solid re-read. This needs a transaction open on
			// the caller's side. If Set or Regenerate throws, the old solid is kept; if the
			// re-read throws, solid stays null and no face is found.
			if (reversedDefault.HasValue && isSlanted)
			{
				if (elementData?.Element is Wall wall)
				{
					try
					{
						wall.get_Parameter(BuiltInParameter.WALL_KEY_REF_PARAM)?.Set(0d);

						document.Regenerate();

						solid = null;
						solid = elementData.GetFirstSolidFromElement(gOptions);
					}
					catch { }
				}
			}

			if (reversedDefault is null)
			{
				planeNormal ??= XYZ.BasisZ;

				// With no elevation given, the lowest sampled face height is used, then the
				// centroid height as a last resort.
				elevation ??= solid?.Faces?.OfType<Face>()
					.Select(f => f.PointOnFace()?.Z)
					.OrderBy(h => h).FirstOrDefault();

				elevation ??= solid?.ComputeCentroid().Z;

				var refPoint = new XYZ(
						referencePoint is not null ? referencePoint.X : 0,
						referencePoint is not null ? referencePoint.Y : 0,
						elevation.GetValueOrDefault());

				Solid sol2 = null;
				try
				{
					var plane2 = Plane.CreateByNormalAndOrigin(planeNormal, refPoint);
					// CutWithHalfSpace keeps the part of the solid on the side the plane normal
					// points to, so the new cap face has normal -planeNormal, which is what the
					// final search looks for.
					sol2 = BooleanOperationsUtils.CutWithHalfSpace(solid, plane2);
				}
				catch { }

				// An empty cut, null or thrown, is retried with the normal flipped; success there
				// sets reverse. If both sides fail the method returns null.
				if (sol2 is null)
				{
					planeNormal = planeNormal.Negate();

					try
					{
						var plane3 = Plane.CreateByNormalAndOrigin(planeNormal, refPoint);
						sol2 = BooleanOperationsUtils.CutWithHalfSpace(solid, plane3);
					}
					catch { }

					if (sol2 is null)
						return null;

					reverse = true;
				}

				solid = sol2;
			}
			else if (planeNormal is null)
			{
				// With the whole solid kept and no normal given: above the solid the normal
				// becomes -Z, so the +Z top face is sought and reverse is set; below it the normal
				// becomes +Z, so the -Z bottom face is sought. A normal supplied by the caller is
				// used unchanged.
				if (reversedDefault == false)
				{
					planeNormal = -XYZ.BasisZ;

					reverse = true;
				}
				else
				{
					planeNormal = XYZ.BasisZ;
				}
			}

			Face faceToReturn = null;
			if (solid?.Faces?.Size > 0)
			{
				try
				{
					foreach (Face face in solid.Faces)
					{
						// The normal is sampled at UV (0, 0); the first planar face matching
						// -planeNormal wins.
						if (face is PlanarFace pf &&
							null != pf &&
							pf.ComputeNormal(new UV()).IsAlmostEqualTo(-planeNormal))
						{
							faceToReturn = pf;
							break;
						}
					}
				}
				catch {}
			}

			return faceToReturn;
		}

		/// <summary>
		/// Same cut-and-find logic as the element overload, but on a given solid, without the
		/// slanted-wall re-read. Here reverse is set only by the flipped-cut retry, not when an
		/// elevation above the solid selects the top face.
		/// </summary>
		public static Face GetCrossSectionFace(this Solid solid, out bool reverse, double? elevation = null, XYZ planeNormal = null, XYZ referencePoint = null)
		{
			reverse = false;

			if (solid is null)
				return null;

			bool? reversedDefault = null;

			if (elevation.HasValue)
			{
				if (planeNormal == XYZ.BasisZ || planeNormal is null)
				{
					var faceElevations = solid.Faces.OfType<Face>()
						.Select(f => f.PointOnFace().Z)
						.OrderBy(h => h);

					var firstElevation = faceElevations.FirstOrDefault();
					var lastElevation = faceElevations.LastOrDefault();

					if (elevation < (firstElevation - 0.00328083989501312335958005249344))
					{
						reversedDefault = true;
					}
					else if (elevation > (lastElevation + 0.00328083989501312335958005249344))
					{
						reversedDefault = false;
					}
				}
			}

			if (reversedDefault is null)
			{
				planeNormal ??= XYZ.BasisZ;

				elevation ??= solid?.Faces.OfType<Face>()
					.Select(f => f.PointOnFace().Z)
					.OrderBy(h => h).FirstOrDefault();

				elevation ??= solid?.ComputeCentroid().Z;

				var refPoint = new XYZ(
						referencePoint is not null ? referencePoint.X : 0,
						referencePoint is not null ? referencePoint.Y : 0,
						elevation.Value);

				Solid sol2 = null;
				try
				{
					var plane2 = Plane.CreateByNormalAndOrigin(planeNormal, refPoint);
					sol2 = BooleanOperationsUtils.CutWithHalfSpace(solid, plane2);
				}
				catch { }

				if (sol2 is null)
				{
					planeNormal = planeNormal.Negate();

					try
					{
						var plane3 = Plane.CreateByNormalAndOrigin(planeNormal, refPoint);
						sol2 = BooleanOperationsUtils.CutWithHalfSpace(solid, plane3);
					}
					catch { }

					if (sol2 is null)
						return null;

					reverse = true;
				}

				solid = sol2;
			}
			else if (planeNormal is null)
			{
				if (reversedDefault == false)
				{
					planeNormal = -XYZ.BasisZ;
				}
				else
				{
					planeNormal = XYZ.BasisZ;
				}
			}

			Face faceToReturn = null;
			try
			{
				foreach (Face face in solid.Faces)
				{
					if (face is PlanarFace pf &&
						null != pf &&
						pf.ComputeNormal(new UV()).IsAlmostEqualTo(-planeNormal))
					{
						faceToReturn = pf;
						break;
					}
				}
			}
			catch { }

			return faceToReturn;
		}

		/// <summary>
		/// All edge curves of the cross-section face; null when the face is missing or has fewer
		/// than two edges.
		/// </summary>
		public static List<Curve> GetCrossSectionCurves<T>(this ElementData<T> elementData, Document document, out bool reverse, double? elevation = null, XYZ planeNormal = null, XYZ referencePoint = null, bool isSlanted = false) where T : Element
		{
			var face = elementData.GetCrossSectionFace(document, out reverse, elevation, planeNormal, referencePoint, isSlanted);

			if (face is null)
				return null;

			return face.GetAllCurvesInFace();
		}

		public static List<Curve> GetCrossSectionCurves(this Solid solid, out bool reverse, double? elevation = null, XYZ planeNormal = null, XYZ referencePoint = null)
		{
			var face = solid.GetCrossSectionFace(out reverse, elevation, planeNormal, referencePoint);

			if (face is null)
				return null;

			return face.GetAllCurvesInFace();
		}

		#endregion Solid

		/// <summary>
		/// Derives a curve running along the element from the two longest edges of its
		/// cross-section face. With a reference point it picks the nearer of the two edges by
		/// projection distance, or the farther one with takeOpposite. Without one it builds a
		/// centreline between them.
		/// </summary>
		public static Curve GetLongitudinalCurve<T>(this ElementData<T> elementData, Document document, double? elevation = null, XYZ planeNormal = null, XYZ referencePoint = null, bool takeOpposite = false, bool isSlanted = false) where T : Element
		{
			Curve curve = null;
			var reverse = false;

			var face = elementData?.GetCrossSectionFace(document, out reverse, elevation, planeNormal, referencePoint, isSlanted);

			try
			{
				// Any exception in this block, such as indexing a null edge list when there is no
				// reference point, is caught and leaves curve null.
				var faceCurves = face?.FindLongestCurvesInFace(2);
				if (referencePoint is not null)
				{
					if (takeOpposite)
					{
						// When reverse is set, the farther edge is reversed here and reversed
						// again at the end, so the two reversals cancel.
						curve = reverse
							? faceCurves?.OrderBy(c => c.Project(referencePoint).Distance)?.LastOrDefault()?.CreateReversed()
							: faceCurves?.OrderBy(c => c.Project(referencePoint).Distance)?.LastOrDefault();
					}
					else
					{
						curve = faceCurves?.OrderBy(c => c.Project(referencePoint).Distance)?.FirstOrDefault();
					}
				}
				else
				{
					// create transformation that translate by half of midpoint distance towards direction
					var crv1 = faceCurves[0];
					// Centreline example: edges along y = 0 and y = 0.3 with midpoints (5,0,z) and
					// (5,0.3,z) give a connecting line with midpoint (5,0.15,z). The first edge is
					// shifted 0.15 along +Y to y = 0.15.
					var crv2 = faceCurves[1];
					var midpoint1 = crv1.GetMidPoint();
					var line = Line.CreateBound(midpoint1, crv2.GetMidPoint());
					var midPointLine = line.GetMidPoint();
					var distance = midpoint1.DistanceTo(midPointLine);

					var transform = Autodesk.Revit.DB.Transform.CreateTranslation(line.Direction.Normalize().Multiply(distance));
					curve = crv1.CreateTransformed(transform);
				}
			}
			catch { }

			// A flipped cut reverses the result so its direction stays consistent with the cut
			// orientation reported by the face search.
			return reverse
				? curve?.CreateReversed()
				: curve;
		}

		/// <summary>
		/// Replaces the longitudinal curve with the straight line through its two ends; an arc
		/// becomes its chord.
		/// </summary>
		public static Line GetLongitudinalLine<T>(this ElementData<T> elementData, Document document, double? elevation = null, XYZ referencePoint = null) where T : Element
		{
			var curve = elementData?.GetLongitudinalCurve(document, elevation: elevation, referencePoint: referencePoint);

			if (curve is null)
				return null;

			return Line.CreateBound(curve.GetEndPoint(0), curve.GetEndPoint(1));
		}

		/// <summary>
		/// Flattens every edge loop into one list in loop order; fewer than two edges gives null.
		/// </summary>
		public static List<Curve> GetAllCurvesInFace(this Face face)
		{
			if (face is null)
				return null;

			var curves = new List<Curve>();
			foreach (EdgeArray eArr in face.EdgeLoops.OfType<EdgeArray>())
			{
				foreach (Edge edge in eArr.OfType<Edge>())
				{
					curves.Add(edge.AsCurve());
				}
			}

			if (curves.Count < 2)
			{
				return null;
			}

			return [.. curves];
		}

		/// <summary>
		/// Sorts all edges of all loops by length and takes up to numberOfCurves; when fewer exist,
		/// all are returned. Fewer than two edges gives null.
		/// </summary>
		public static List<Curve> FindLongestCurvesInFace(this Face face, int numberOfCurves)
		{
			if (face is null)
				return null;

			var curves = new List<Curve>();
			foreach (EdgeArray eArr in face.EdgeLoops.OfType<EdgeArray>())
			{
				foreach (Edge edge in eArr.OfType<Edge>())
				{
					curves.Add(edge.AsCurve());
				}
			}

			if (curves.Count < 2)
			{
				return null;
			}

			return [.. curves.OrderByDescending(x => x.Length).Take(numberOfCurves)];
		}

		public static List<Curve> FindShortestCurvesInFace(this Face face, int numberOfCurves)
		{
			if (face is null)
				return null;

			var curves = new List<Curve>();
			foreach (EdgeArray eArr in face.EdgeLoops.OfType<EdgeArray>())
			{
				foreach (Edge edge in eArr.OfType<Edge>())
				{
					curves.Add(edge.AsCurve());
				}
			}

			if (curves.Count < 2)
			{
				return null;
			}

			return [.. curves.OrderBy(x => x.Length).Take(numberOfCurves)];
		}

		/// <summary>
		/// Returns the host's location curve. In straight-line mode it is always the cross-section
		/// chord; otherwise a wall's LocationCurve is used directly and other hosts fall back to
		/// GetLongitudinalCurve.
		/// </summary>
		public static Curve GetLocationCurve(this ElementData<HostObject> hostData, Document document, bool getStraightLine = false, bool secureObjectVisibility = false)
		{
			var currentPartsVisibility = PartsVisibility.Unset;

			if (secureObjectVisibility)
			{
				// Parts visibility of the active view is switched to show parts and original in a
				// transaction of its own and restored in a second one afterwards. Both use
				// Transaction, so the method cannot run while the caller has a transaction open.
				currentPartsVisibility = document.ActiveView.PartsVisibility;

				using var transaction = new Transaction(document, TransactionStrings.GetLocationCurve);

				_ = transaction.Start();

				document.ActiveView.PartsVisibility = PartsVisibility.ShowPartsAndOriginal;

				transaction.Commit();
			}

			Curve locationCurve;
			if (getStraightLine)
			{
				locationCurve = hostData?.GetLongitudinalLine(document);
			}
			else
			{
				if (hostData?.Element is Wall wall && wall.Location is LocationCurve lCurve)
				{
					locationCurve = lCurve.Curve;
				}
				else
				{
					locationCurve = hostData?.GetLongitudinalCurve(document);
				}
			}

			if (secureObjectVisibility)
			{
				using var transaction = new Transaction(document, TransactionStrings.GetLocationCurve);

				_ = transaction.Start();

				document.ActiveView.PartsVisibility = currentPartsVisibility;

				transaction.Commit();
			}

			return locationCurve;
		}

		public static Face GetHighestFace(this Element element, bool computeReferences = false)
		{
			if (element is null)
				return null;

			var solid = element.GetBiggestSolid(excludeElementChain: false, computeReferences);

			if (solid is null)
				return null;

			return solid.GetHighestFace(computeReferences);
		}

		public static Face GetHighestFace(this Solid solid, bool computeReferences = false)
		{
			var faces = solid.Faces.OfType<Face>();

			// Prefers a face whose normal at UV (0, 0) is +Z; with computeReferences only faces
			// carrying a Reference are considered.
			Face downFace = !computeReferences
				? faces?.Where(f => f.ComputeNormal(new UV()).IsAlmostEqualTo(XYZ.BasisZ))?.FirstOrDefault()
				: faces?.Where(f => f.Reference is not null && f.ComputeNormal(new UV()).IsAlmostEqualTo(XYZ.BasisZ))?.FirstOrDefault();

			// Fallback: the face whose normal lies closest to +Z by straight-line distance. For
			// normals (0, 0.6, 0.8) and (1, 0, 0) the distances are about 0.632 and 1.414, so the
			// first face wins.
			if (downFace is null)
				downFace = computeReferences
					? faces?.Where(f => f.Reference is not null).OrderBy(f => XYZ.BasisZ.DistanceTo(f.ComputeNormal(new UV())))?.FirstOrDefault()
					: faces?.OrderBy(f => XYZ.BasisZ.DistanceTo(f.ComputeNormal(new UV())))?.FirstOrDefault();

			return downFace;
		}

		public static Face GetLowestFace(this Element element, bool computeReferences = false)
		{
			if (element is null)
				return null;

			var solid = element.GetBiggestSolid(excludeElementChain: false, computeReferences);

			if (solid is null)
				return null;

			return solid.GetLowestFace(computeReferences);
		}

		/// <summary>
		/// Mirror of GetHighestFace for -Z: an exact -Z normal first, otherwise the fallback below.
		/// </summary>
		public static Face GetLowestFace(this Solid solid, bool computeReferences = false)
		{
			var faces = solid.Faces.OfType<Face>();

			Face downFace = !computeReferences
				? faces?.Where(f => f.ComputeNormal(new UV()).IsAlmostEqualTo(-XYZ.BasisZ))?.FirstOrDefault()
				: faces?.Where(f => f.Reference is not null && f.ComputeNormal(new UV()).IsAlmostEqualTo(-XYZ.BasisZ))?.FirstOrDefault();

			// The key negates the distance to +Z, so the ordering favours the face farthest from
			// pointing up, that is the one nearest to pointing down.
			if (downFace is null)
				downFace = computeReferences
					? faces?.Where(f => f.Reference is not null).OrderBy(f => -XYZ.BasisZ.DistanceTo(f.ComputeNormal(new UV())))?.FirstOrDefault()
					: faces?.OrderBy(f => -XYZ.BasisZ.DistanceTo(f.ComputeNormal(new UV())))?.FirstOrDefault();

			return downFace;
		}

		public static List<Face> GetSideFaces(this Element element, bool computeReferences = false)
		{
			if (element is null)
				return null;

			var solid = element.GetBiggestSolid(excludeElementChain: false, computeReferences);

			if (solid is null)
				return null;

			return solid.GetSideFaces(computeReferences);
		}

		public static List<Face> GetSideFaces(this Solid solid, bool computeReferences = false)
		{
			var faces = solid.Faces.OfType<Face>();

			// Side faces are all faces whose normal at UV (0, 0) is neither +Z nor -Z, so sloped
			// faces are included.
			return !computeReferences
				? faces?.Where(f => !f.ComputeNormal(new UV()).IsAlmostEqualTo(XYZ.BasisZ) && !f.ComputeNormal(new UV()).IsAlmostEqualTo(-XYZ.BasisZ))?.ToList()
				: faces?.Where(f => f.Reference is not null && !f.ComputeNormal(new UV()).IsAlmostEqualTo(XYZ.BasisZ) && !f.ComputeNormal(new UV()).IsAlmostEqualTo(-XYZ.BasisZ))?.ToList();
		}

		public static Curve GetHighestCurve(this Element element)
		{
			if (element is null)
				return null;

			var face = element.GetHighestFace(false);

			if (face is null)
				return null;

			// From the highest face, takes the edge whose curve midpoint has the smallest Z.
			// OrderBy is stable, so on a level face, where every midpoint has the same Z, the
			// first edge in loop order is returned.
			return face?.EdgeLoops?.OfType<EdgeArray>()?
				.SelectMany(a => a.OfType<Edge>())?
				.OrderBy(e => e.AsCurve().GetMidPoint().Z)?
				.FirstOrDefault()?
				.AsCurve();
		}

		public static Curve GetHighestCurve(this Solid solid)
		{
			if (solid is null)
				return null;

			var face = solid.GetHighestFace(false);

			if (face is null)
				return null;

			return face?.EdgeLoops?.OfType<EdgeArray>()?
				.SelectMany(a => a.OfType<Edge>())?
				.OrderBy(e => e.AsCurve().GetMidPoint().Z)?
				.FirstOrDefault()?
				.AsCurve();
		}

		public static Curve GetHighestCurve(this Face face)
		{
			if (face is null)
				return null;

			return face?.EdgeLoops?.OfType<EdgeArray>()?
				.SelectMany(a => a.OfType<Edge>())?
				.OrderBy(e => e.AsCurve().GetMidPoint().Z)?
				.FirstOrDefault()?
				.AsCurve();
		}

		public static Curve GetLowestCurve(this Element element)
		{
			if (element is null)
				return null;

			var face = element.GetLowestFace(false);

			if (face is null)
				return null;

			// From the lowest face, takes the edge whose curve midpoint has the smallest Z; ties
			// keep loop order.
			return face?.EdgeLoops?.OfType<EdgeArray>()?
				.SelectMany(a => a.OfType<Edge>())?
				.OrderBy(e => e.AsCurve().GetMidPoint().Z)?
				.FirstOrDefault()?
				.AsCurve();
		}

		public static Curve GetLowestCurve(this Solid solid)
		{
			if (solid is null)
				return null;

			var face = solid.GetLowestFace(false);

			if (face is null)
				return null;

			return face?.EdgeLoops?.OfType<EdgeArray>()?
				.SelectMany(a => a.OfType<Edge>())?
				.OrderBy(e => e.AsCurve().GetMidPoint().Z)?
				.FirstOrDefault()?
				.AsCurve();
		}

		public static Curve GetLowestCurve(this Face face)
		{
			if (face is null)
				return null;

			return face?.EdgeLoops?.OfType<EdgeArray>()?
				.SelectMany(a => a.OfType<Edge>())?
				.OrderBy(e => e.AsCurve().GetMidPoint().Z)?
				.FirstOrDefault()?
				.AsCurve();
		}

		/// <summary>
		/// Planar faces return FaceNormal. Other faces are triangulated and the normal is taken at
		/// one mesh vertex projected onto the face. It is flipped when the face orientation does
		/// not match the surface orientation, then normalized. A null face gives null.
		/// </summary>
		public static XYZ GetNormal(this Face face, XYZ referenceNormalVector = null)
		{
			if (face is PlanarFace pf)
			{
				return pf.FaceNormal;
			}
			else if (face is not null)
			{
				var faceMesh = face.Triangulate();

				var pointOnFace = referenceNormalVector is null ? face.PointOnFace() : null;

				// Without a reference vector, the vertex nearest the first triangle's centroid
				// (PointOnFace) is used. With one, the vertex whose unit normal differs least in
				// length from the reference vector is used.
				var facePoint = referenceNormalVector is null
					? faceMesh?.Vertices?.OrderBy(v => face.Project(v).XYZPoint.DistanceTo(pointOnFace))?.FirstOrDefault()
					: faceMesh?.Vertices?
					.OrderBy(v => face.ComputeNormal(face.Project(v).UVPoint).Normalize().Subtract(referenceNormalVector).DistanceTo(new XYZ(0, 0, 0)))?
					.FirstOrDefault();

				var intersectionResult = face.Project(facePoint);
				var normalFinal = face.ComputeNormal(intersectionResult?.UVPoint);

				return !face.OrientationMatchesSurfaceOrientation
					? normalFinal?.Negate()?.Normalize()
					: normalFinal?.Normalize();
			}

			return null;
		}

		/// <summary>
		/// Centroid of the biggest solid across the element chain; null when there is no solid.
		/// </summary>
		public static XYZ GetBiggestSolidCentroid(this Element element)
		{
			if (element is null)
				return null;

			var solid = element.GetBiggestSolid(excludeElementChain: false);
			return solid?.ComputeCentroid();
		}

		/// <summary>
		/// Non-planar faces take the normal at the reference point's projection; the projected
		/// point is projected once more to obtain its UV. A failed projection gives null.
		/// </summary>
		public static XYZ GetNormalByReferencePoint(this Face face, XYZ referencePoint)
		{
			if (face is PlanarFace pf)
			{
				return pf.FaceNormal;
			}
			else if (face is not null)
			{
				var pointOnFaceB = face.Project(referencePoint)?.XYZPoint;

				if (pointOnFaceB is not null)
				{
					var faceResult = face.Project(pointOnFaceB);
					var faceNormal = face.ComputeNormal(faceResult?.UVPoint);

					return !face.OrientationMatchesSurfaceOrientation
						? faceNormal?.Negate()?.Normalize()
						: faceNormal?.Normalize();
				}
			}

			return null;
		}

		/// <summary>
		/// Projects the biggest solid's centroid onto the face and also returns the centroid; null
		/// when there is no centroid or the projection fails.
		/// </summary>
		public static XYZ GetCenterPointOnFace(this Element element, Face face, out XYZ centroid)
		{
			centroid = element?.GetBiggestSolidCentroid();

			if (centroid is not null)
				return face?.Project(centroid)?.XYZPoint;

			return null;
		}

		#endregion Generic Element Data Interaction

		/// <summary>
		/// A curve counts as connected at an end when that end lies on it anywhere, because the
		/// projected point equals the end point. The same curve can appear in both lists, and
		/// entries with the same Id are skipped.
		/// </summary>
		public static (List<CurveData> InitialCurvesData, List<CurveData> FinalCurvesData) GetConnectedCurves(this CurveData curveData, List<CurveData> allCurvesData)
		{
			var curveStart = curveData.Curve.GetEndPoint(0);
			var curveEnd = curveData.Curve.GetEndPoint(1);

			var initialCurvesData = new List<CurveData>();
			var finalCurvesData = new List<CurveData>();
			foreach (var curveData2 in allCurvesData)
			{
				if (curveData.Id == curveData2.Id)
					continue;

				if (curveData2.Curve.Project(curveStart)?.XYZPoint?.IsAlmostEqualTo(curveStart) ?? false)
					initialCurvesData.Add(curveData2);

				if (curveData2.Curve.Project(curveEnd)?.XYZPoint?.IsAlmostEqualTo(curveEnd) ?? false)
					finalCurvesData.Add(curveData2);
			}

			return (initialCurvesData, finalCurvesData);
		}

		/// <summary>
		/// Shortens the chosen end of the in-memory curve by a length converted to a parameter span
		/// in proportion to the curve's parameter range. endToReduce values other than 0 or 1 leave
		/// the shape as it was. An exception leaves curveData.Curve untouched.
		/// </summary>
		public static void ReduceAtEnd(this CurveData curveData, int endToReduce, double reduction = 0.65616797900262469, double shortCurveTolerance = 0.03280839895013123)
		{
			var curve = curveData.Curve.Clone();
			var curveLength = curve.Length;

			// The reduction is capped so that 1.01 times shortCurveTolerance remains. For length
			// 0.6, a reduction of about 0.656 and a tolerance of about 0.0328, it becomes about
			// 0.567, leaving about 0.0331.
			if ((curveLength - reduction) <= shortCurveTolerance)
			{
				reduction = curveLength - (shortCurveTolerance * 1.01);
			}

			try
			{
				var updatedCurve = curve.Clone();
				var param1 = curve.GetEndParameter(0);
				var param2 = curve.GetEndParameter(1);
				// A length of reduction is scaled to the parameter range. For a line with
				// parameters 0 to 10 and length 10, a reduction of 2 trims 2 parameter units.
				var paramReduction = reduction * (param2 - param1) / curveLength;

				if (endToReduce == 0 && (param1 + paramReduction) < param2)
				{
					updatedCurve.MakeBound(param1 + paramReduction, param2);
				}
				else if (endToReduce == 1 && (param1 < (param2 - paramReduction)))
				{
					updatedCurve.MakeBound(param1, param2 - paramReduction);
				}

				curveData.Curve = updatedCurve;
			}
			catch { }
		}

		public static CurveData SplitCurveAtPoint(this List<CurveData> possibleCurvesData, XYZ referencePoint, out CurveData intersectedCurveData)
		{
			// The first curve the point lies on is chosen. Projecting onto a bounded curve stops
			// at its ends, so a point beyond an end does not match.
			intersectedCurveData = possibleCurvesData.Where(c => c.Curve.Project(referencePoint).XYZPoint.IsAlmostEqualTo(referencePoint)).FirstOrDefault();

			if (intersectedCurveData is null)
				return null;

			return P_SplitCurveAtPoint(intersectedCurveData, referencePoint);
		}

		/// <summary>
		/// Moves the chosen end of the in-memory curve to the projection of referencePoint. This
		/// can both lengthen and shorten the curve, while the other end keeps its parameter. With
		/// performPreviousReduction the end is first pulled back by a fixed length, capped as in
		/// ReduceAtEnd. Any failure restores the curve as it was on entry.
		/// </summary>
		public static void ExtendEndToPoint(this CurveData curveData, XYZ referencePoint, int endToExtend, bool performPreviousReduction = false, double shortCurveTolerance = 0.03280839895013123)
		{
			var curve = curveData.Curve.Clone();
			double shortenLength = 0.6561679790026247;
			var curveLength = curve.Length;

			if ((curveLength - shortenLength) <= shortCurveTolerance)
			{
				shortenLength = curveLength - (shortCurveTolerance * 1.01);
			}

			try
			{
				if (performPreviousReduction)
				{
					var updatedCurve = curve.Clone();
					var param1 = curve.GetEndParameter(0);
					var param2 = curve.GetEndParameter(1);
					var paramShorten = shortenLength * (param2 - param1) / curveLength;

					if (endToExtend == 0 && (param1 + paramShorten) < param2)
					{
						updatedCurve.MakeBound(param1 + paramShorten, param2);
					}
					else if (endToExtend == 1 && (param1 < (param2 - paramShorten)))
					{
						updatedCurve.MakeBound(param1, param2 - paramShorten);
					}

					curveData.Curve = updatedCurve;
				}

				var anotherEnd = 0;
				if (endToExtend == 0)
					anotherEnd = 1;

				var curveCopy = curveData.Curve.Clone();

				// Non-arc curves are made unbound so a point beyond the current end still projects
				// onto the extension; arcs stay bound and project onto the existing arc.
				if (curveCopy is not Arc)
					curveCopy.MakeUnbound();

				var intersectionResult = curveCopy.Project(referencePoint);
				var finalCurve = curveCopy.Clone();
				if (endToExtend == 0)
				{
					finalCurve.MakeBound(intersectionResult.Parameter, curveData.Curve.GetEndParameter(anotherEnd));
				}
				else
				{
					finalCurve.MakeBound(curveData.Curve.GetEndParameter(anotherEnd), intersectionResult.Parameter);
				}

				curveData.Curve = finalCurve;
			}
			catch
			{
				curveData.Curve = curve;
			}
		}

		/// <summary>
		/// Recursively chains curves end to start. It starts with currentCurve, reversed if asked,
		/// finds the first remaining curve touching its end within distanceTolerance, and reverses
		/// that curve when it touches at its own end. Curves never reached are left out. The passed
		/// list is mutated: every curve placed in the chain is removed from it.
		/// </summary>
		public static List<Curve> OrderCurvesInLoop(this Curve currentCurve, List<Curve> curves, bool reverseCurrent = false, double distanceTolerance = 0.0032808398950131234)
		{
			var curveToUse = reverseCurrent ? currentCurve.CreateReversed() : currentCurve;

			var orderedCurves = new List<Curve>() { curveToUse };

			curves.Remove(currentCurve);

			if (curves?.Count > 0)
			{
				var endPoint = curveToUse.GetEndPoint(1);

				foreach (var curve in curves)
				{
					var eP1 = curve.GetEndPoint(0);
					var eP2 = curve.GetEndPoint(1);

					// Example: A (0→1), B (2→1), C (2→3). After A the end is 1 and matches B's
					// end, so B is added reversed (1→2); then C's start matches at 2, giving [A,
					// reversed B, C].
					if (endPoint.DistanceTo(eP2) < distanceTolerance)
					{
						orderedCurves.AddRange(curve.OrderCurvesInLoop(curves, true, distanceTolerance));
						// Breaking right away is required because the recursion has removed items
						// from the list being enumerated, and continuing the foreach would throw.
						break;
					}
					else if (endPoint.DistanceTo(eP1) < distanceTolerance)
					{
						orderedCurves.AddRange(curve.OrderCurvesInLoop(curves, false, distanceTolerance));
						break;
					}
				}
			}

			return orderedCurves;
		}

		public static double GetSumOfAllLengths(this ICollection<Curve> curves)
		{
			// Aggregate without a seed throws on an empty collection.
			return curves.Select(c => c.Length).Aggregate((a, b) => a + b);
		}

		/// <summary>
		/// Returns the centre of the UV bounding rectangle of the tessellated edge loops, not an
		/// area centroid. U from 0 to 4 and V from 1 to 3 give (2, 2).
		/// </summary>
		public static UV GetFaceCenterUV(this Face face)
		{
			double minU = double.MaxValue, maxU = double.MinValue;
			double minV = double.MaxValue, maxV = double.MinValue;

			foreach (EdgeArray loop in face.EdgeLoops.OfType<EdgeArray>())
			{
				// Process each EdgeArray
				foreach (Edge edge in loop.OfType<Edge>())
				{
					// Process each Edge
					foreach (UV uv in edge.TessellateOnFace(face))
					{
						minU = Math.Min(minU, uv.U);
						maxU = Math.Max(maxU, uv.U);
						minV = Math.Min(minV, uv.V);
						maxV = Math.Max(maxV, uv.V);
					}
				}
			}

			// Calculate the middle point of the face
			return new UV((maxU + minU) / 2, (maxV + minV) / 2);
		}

		/// <summary>
		/// Picks the loop that reaches the smallest U of any tessellated edge point projected onto
		/// the face; on ties the first loop is kept.
		/// </summary>
		public static EdgeArray GetOuterLoop(this Face face)
		{
			EdgeArray outerLoop = null;
			var edgeLoops = face.EdgeLoops;
			var lowerPosition = double.MaxValue;

			foreach (EdgeArray loop in edgeLoops.OfType<EdgeArray>())
			{
				var currentHighestPosition = double.MaxValue;
				foreach (Edge argE in loop.OfType<Edge>())
				{
					var u = MinU(argE.AsCurve(), face);

					if (u < currentHighestPosition)
						currentHighestPosition = u;
				}

				if (currentHighestPosition < lowerPosition)
				{
					lowerPosition = currentHighestPosition;
					outerLoop = loop;
				}
			}

			return outerLoop;
		}

		public static EdgeArray GetOuterLoop(this PlanarFace planarFace)
		{
			if (planarFace is null)
				return null;

			// A transform is built from the face's normal, X and Y vectors and origin; its inverse
			// maps edge points into the face's local frame, where the loop reaching the smallest X
			// is chosen.
			var tInv = Transform.Identity;

			tInv.BasisZ = planarFace.FaceNormal;
			tInv.BasisX = planarFace.XVector;
			tInv.BasisY = planarFace.YVector;
			tInv.Origin = planarFace.Origin;
			var t = tInv.Inverse;

			EdgeArray outerLoop = null;
			var edgeLoops = planarFace.EdgeLoops;
			var lowerPosition = double.MaxValue;

			foreach (EdgeArray loop in edgeLoops.OfType<EdgeArray>())
			{
				var currentHighestPosition = double.MaxValue;
				foreach (Edge e in loop.OfType<Edge>())
				{
					var u = MinX(e.AsCurve(), t);

					if (u < currentHighestPosition)
						currentHighestPosition = u;
				}

				if (currentHighestPosition < lowerPosition)
				{
					lowerPosition = currentHighestPosition;
					outerLoop = loop;
				}
			}

			return outerLoop;
		}

		#region Wall

		public static XYZ GetEndPoint(this Wall wall, int endPointParameter)
		{
			if (wall?.Location is not LocationCurve lC)
				return null;

			return lC.Curve.GetEndPoint(endPointParameter);
		}

		public static Wall GetClosestWall(this HostObject wall, List<Wall> joinedWalls, Line wallLine, View3D workView, bool? isInteriorFacingExternal, bool isEndZero, out XYZ facePoint, out XYZ internalPoint)
		{
			facePoint = null;
			internalPoint = null;

			if (wall?.IsValidObject != true)
				return null;

			// Offset used to push the probe point off the wall face, derived from 100 through the
			// document's two conversion helpers.
			var offset = wall.Document.ConvertLenghtToRevitUnits(wall.Document.MillimeterToProjectUnits(100));

			var exludeWallsIds = joinedWalls?.Count > 0
				? joinedWalls.Select(w => w.Id.GetValue()).ToList()
				: [];

			Wall closestWall = null;
			Face face1 = null;
			Face face2 = null;
			Face face = null;

			// First Exterior and first Interior side faces; the starting face is the Exterior one
			// when isInteriorFacingExternal is true and the Interior one otherwise, and a second
			// pass tries the other face.
			face2 = HostObjectUtils.GetSideFaces(wall, ShellLayerType.Exterior).Select(r => wall.GetGeometryObjectFromReference(r) as Face).FirstOrDefault();
			face1 = HostObjectUtils.GetSideFaces(wall, ShellLayerType.Interior).Select(r => wall.GetGeometryObjectFromReference(r) as Face).FirstOrDefault();

			face = isInteriorFacingExternal.GetValueOrDefault() ? face2 : face1;

			var loopCount = 1;
			Wall fallbackWall = null;
			// Up to two passes, one per side face. Each pass casts a ray from just off the face
			// along the wall line and returns the first hit that belongs to joinedWalls.
			while (loopCount <= 2)
			{
				try
				{
					facePoint = wall.GetCenterPointOnFace(face, out _);
				}
				catch { }

				if (facePoint is null)
				{
					// When the centroid projection gives nothing, the wall line's midpoint,
					// lowered or raised to the face's height at UV (0.5, 0.5), is projected
					// instead.
					facePoint = face?.Project(wallLine.GetMidPoint().WithNewZValue(face.Evaluate(new UV(0.5, 0.5)).Z)).XYZPoint;
				}

				if (facePoint is not null)
				{
					internalPoint = facePoint.Add(face?.ComputeNormal(new UV(0.5, 0.5))?.Multiply(offset));

					// isEndZero points the ray back toward end 0 of the wall line; otherwise it
					// runs toward end 1.
					var zdirection = isEndZero ? wallLine.Direction.Negate() : wallLine.Direction;
					// ReferenceIntersector needs a 3D view, so workView must be one; hits are
					// limited to walls and sorted by proximity.
					var refInter = new ReferenceIntersector(new ElementClassFilter(typeof(Wall)), FindReferenceTarget.Element, workView);
					var refs = refInter?.Find(internalPoint, zdirection)?.OrderBy(c => c.Proximity)?.ToList();

					if (refs is not null)
					{
						var count = 1;
						foreach (var reference in refs)
						{
							// At most five non-null hits are examined per pass.
							if (count > 5)
								break;

							if (reference is null)
								continue;

							try
							{
								var reference2 = reference.GetReference();

								if (wall.Document?.GetElement(reference2) is Wall possibleWall)
								{
									// The first wall hit is remembered and returned after both
									// passes when no joined wall is hit; if nothing is hit at all
									// the result is null.
									fallbackWall ??= possibleWall;

									if (exludeWallsIds.Contains(possibleWall.Id.GetValue()))
									{
										closestWall = possibleWall;
										break;
									}
								}
							}
							catch { }

							count++;
						}
					}
				}

				if (closestWall is not null)
				{
					break;
				}
				else
				{
					face = isInteriorFacingExternal.GetValueOrDefault() ? face1 : face2;
					loopCount++;
				}
			}

			closestWall ??= fallbackWall;

			return closestWall;
		}

		/// <summary>
		/// Returns a point on the wall line at normalized parameter ratio + longitudinalOffset /
		/// lineLength, raised by relativeElevation. Without isFromWallEndPoints the base ratio is
		/// 0.5. With it, measuring starts at the face of the wall joined at the chosen end, inset
		/// by half the frame width.
		/// </summary>
		public static XYZ GetPointByOffset(this ElementData<HostObject> wallData, Document document, double relativeElevation, double longitudinalOffset, bool isFromWallEndPoints, View3D workView, FamilySymbol frameType = null, bool? isInteriorFacingExternal = null)
		{
			if (wallData?.Element?.IsValidObject != true)
				return null;

			var frameWidth = frameType?.get_Parameter(BuiltInParameter.GENERIC_WIDTH).AsDouble() ?? 0;

			var locationCurve = wallData.Element.Location as LocationCurve;

			// Face walls have no usable location curve, so their line and length come from the
			// cross-section chord.
			var wallLine = wallData.Element is FaceWall
				? wallData.GetLongitudinalLine(document)
				: locationCurve?.Curve;

			var lineLength = wallData.Element is FaceWall
				? wallLine?.Length ?? 0
				: wallData.Element.get_Parameter(BuiltInParameter.CURVE_ELEM_LENGTH).AsDouble();

			var distanceRatio = longitudinalOffset / lineLength;

			var ratio = 0.5;
			if (isFromWallEndPoints)
			{
				if (wallData.Element is Wall startWall)
				{
					// A stacked wall is replaced in wallData by its first member; this changes the
					// caller's ElementData, after the length was already read from the stacked
					// wall.
					if (startWall.WallType?.Kind == WallKind.Stacked)
					{
						if (wallData.Element.Document?.GetElement(startWall.GetStackedWallMemberIds().FirstOrDefault()) is Wall realWall)
						{
							wallData.Element = realWall;
						}
					}
				}

				var halfFrameWidthRatio = (frameWidth / 2) / lineLength;

				if (longitudinalOffset < 0)
				{
					// Negative offsets measure back from end 1. Example: length 10, frame width 1
					// and adjacent face at parameter 0.97 give 0.95 − 0.03 = 0.92; with an offset
					// of −2 (−0.2) the point lands at 0.72, that is 7.2 along.
					ratio = 1 - halfFrameWidthRatio;

					if (wallLine is Line straightWallLine)
					{
						// get Wall from arround
						var distancingWallsArround = (locationCurve is not null
							? locationCurve.get_ElementsAtJoin(1)?.OfType<Wall>()?.Where(w => w.Id.GetValue() != wallData.Element.Id.GetValue())
							: null)?.ToList();

						if (distancingWallsArround?.Count > 0)
						{
							var closestWall = wallData.Element.GetClosestWall(distancingWallsArround, straightWallLine, workView, isInteriorFacingExternal, false, out var facePoint, out var internalPoint);

							var adjacentWallParam = straightWallLine.GetAdjacentWallFaceProjectedParameter(closestWall, facePoint, internalPoint, false);
							ratio = ratio - (1 - adjacentWallParam);
						}
					}
				}
				else
				{
					// Non-negative offsets measure from end 0. Example: length 10, frame width 1
					// and adjacent face at 0.03 give 0.05 + 0.03 = 0.08; with an offset of 2 (0.2)
					// the point lands at 0.28, that is 2.8 along.
					ratio = 0 + halfFrameWidthRatio;

					if (wallLine is Line straightWallLine)
					{
						// get Wall from arround
						var distancingWallsArround = locationCurve?.get_ElementsAtJoin(0)?.OfType<Wall>()?
							.Where(w => w.Id.GetValue() != wallData.Element.Id.GetValue())?.ToList();

						if (distancingWallsArround?.Count > 0)
						{
							var closestWall = wallData.Element.GetClosestWall(distancingWallsArround, straightWallLine, workView, isInteriorFacingExternal, true, out var facePoint, out var internalPoint);

							var adjacentWallParam = straightWallLine.GetAdjacentWallFaceProjectedParameter(closestWall, facePoint, internalPoint, true);
							ratio = ratio + adjacentWallParam;
						}
					}
				}
			}

			var wallPoint = wallLine?.Evaluate(ratio + distanceRatio, true);

			if (wallPoint is not null)
			{
				var zValue = wallPoint.Z + relativeElevation;
				return new XYZ(wallPoint.X, wallPoint.Y, zValue);
			}

			return null;
		}

		/// <summary>
		/// Mirrors a normalized position on the wall across the span between the faces of the walls
		/// joined at its two ends, keeping absoluteElevation as Z. For a wall line that is not
		/// straight the span stays 0 to 1.
		/// </summary>
		public static XYZ GetMirroredPointByParameter(this ElementData<HostObject> wallData, Document document, double absoluteElevation, double frameParameter, View3D workView, bool? isInteriorFacingExternal = null)
		{
			if (wallData?.Element?.IsValidObject != true)
				return null;

			if (wallData.Element is Wall startWall)
			{
				if (startWall.WallType?.Kind == WallKind.Stacked)
				{
					if (wallData.Element.Document.GetElement(startWall.GetStackedWallMemberIds().FirstOrDefault()) is Wall realWall)
					{
						wallData.Element = realWall;
					}
				}
			}

			var locationCurve = wallData.Element.Location as LocationCurve;

			var wallLine = wallData.Element is FaceWall
				? wallData.GetLongitudinalLine(document)
				: locationCurve?.Curve;

			var ratio = 0.0;

			Wall closestEndWall = null;
			XYZ endWallFacePoint = null;
			XYZ endWallInternalPoint = null;
			Wall closestStartWall = null;
			XYZ startWallFacePoint = null;
			XYZ startWallInternalPoint = null;
			var parameter = 0.0;
			var parameter2 = 1.0;

			if (wallLine is Line straightWallLine)
			{
				// get Wall from arround
				var distancingWallsArround = locationCurve?.get_ElementsAtJoin(0)?.OfType<Wall>()?
					.Where(w =>	w.Id.GetValue() != wallData.Element.Id.GetValue())?.ToList();

				if (distancingWallsArround?.Count > 0)
				{
					closestEndWall = wallData.Element.GetClosestWall(distancingWallsArround, straightWallLine, workView, isInteriorFacingExternal, true, out endWallFacePoint, out endWallInternalPoint);
				}

				var distancingWallsArround2 = locationCurve is not null
							? locationCurve.get_ElementsAtJoin(1)?.OfType<Wall>()?.Where(w => w.Id.GetValue() != wallData.Element.Id.GetValue())
							: null;

				if (distancingWallsArround2?.Count() > 0)
				{
					closestStartWall = wallData.Element.GetClosestWall(distancingWallsArround2.ToList(), straightWallLine, workView, isInteriorFacingExternal, false, out startWallFacePoint, out startWallInternalPoint);
				}

				// parameter is the adjacent face position near end 0 and parameter2 the one near
				// end 1, both normalized on the wall line.
				parameter = straightWallLine.GetAdjacentWallFaceProjectedParameter(closestEndWall, endWallFacePoint, endWallInternalPoint, true);
				parameter2 = straightWallLine.GetAdjacentWallFaceProjectedParameter(closestStartWall, startWallFacePoint, startWallInternalPoint, false);
			}

			// Both branches reduce to parameter + parameter2 − frameParameter. With 0.05 and 0.95,
			// a frame at 0.8 maps to 0.2 and a frame at 0.2 maps to 0.8.
			if (frameParameter > 0.5)
			{
				var initialDistance = parameter2 - frameParameter;
				var finalOffset = parameter + initialDistance;
				ratio = finalOffset;
			}
			else
			{
				var initialDistance = frameParameter - parameter;
				var finalOffset = parameter2 - initialDistance;
				ratio = finalOffset;
			}

			var wallPoint = wallLine?.Evaluate(ratio, true);

			if (wallPoint is not null)
				return new XYZ(wallPoint.X, wallPoint.Y, absoluteElevation);

			return null;
		}

		/// <summary>
		/// Finds where the adjacent wall's nearest side face crosses a line through facePoint
		/// parallel to the wall line, and returns that crossing as a normalized parameter on
		/// wallLine. Projection onto the bounded line keeps it within 0 to 1. An invalid wall gives
		/// 0 or 1 depending on isEndZero.
		/// </summary>
		public static double GetAdjacentWallFaceProjectedParameter(this Line wallLine, Wall adjacentWall, XYZ facePoint, XYZ internalPoint, bool isEndZero)
		{
			if (adjacentWall?.IsValidObject != true)
				return isEndZero ? 0.0 : 1.0;

			// With no valid adjacent wall, or with a valid but unsupported wall, the end ratio
			// of 0 or 1 is kept.
			var ratio = isEndZero ? 0.0 : 1.0;

			if (adjacentWall is not null && adjacentWall.WallType is not null &&
				(adjacentWall.WallType?.Kind == WallKind.Basic || adjacentWall.WallType?.Kind == WallKind.Stacked))
			{
				var locationCurve = adjacentWall.Location as LocationCurve;

				if (locationCurve.Curve is Line closestWallLine)
				{
					if (adjacentWall.WallType?.Kind == WallKind.Stacked)
					{
						if (adjacentWall.Document?.GetElement(adjacentWall.GetStackedWallMemberIds().FirstOrDefault()) is Wall realWall)
						{
							adjacentWall = realWall;
						}
					}

					// Among the adjacent wall's interior and exterior side faces, the one whose
					// projection of its own line midpoint is nearest internalPoint is taken.
					var adjacenWallFace = HostObjectUtils.GetSideFaces(adjacentWall, ShellLayerType.Interior)
						?.Union(HostObjectUtils.GetSideFaces(adjacentWall, ShellLayerType.Exterior))
						?.Select(r => adjacentWall.GetGeometryObjectFromReference(r) as Face)
						?.OrderBy(f => f?.Project(closestWallLine.GetMidPoint())?.XYZPoint?.DistanceTo(internalPoint))?.FirstOrDefault();

					Plane adjacenWallPlane = null;

					try
					{
						adjacenWallPlane = Plane.CreateByNormalAndOrigin(adjacenWallFace?.GetNormal(), adjacenWallFace?.PointOnFace());
					}
					catch { }

					// If the plane from GetNormal and PointOnFace cannot be built, the normal at
					// UV (0.5, 0.5) and the midpoint projection are used instead.
					if (adjacenWallPlane is null)
						adjacenWallPlane = Plane.CreateByNormalAndOrigin(adjacenWallFace?.ComputeNormal(new UV(0.5, 0.5)), adjacenWallFace?.Project(closestWallLine.GetMidPoint())?.XYZPoint);

					var lineReference1 = facePoint?.Add(wallLine?.Direction);
					var lineReference2 = facePoint?.Subtract(wallLine?.Direction);

					if (lineReference1 is not null && lineReference2 is not null)
					{
						var lineReference = Line.CreateBound(lineReference1, lineReference2);

						// Tolerance 0 and the infinite-line treatment in Intersect let the
						// crossing lie far outside this short two-unit helper segment.
						adjacenWallPlane.Intersect(lineReference, 0, out var intersectionPointEnd, out var projectedParameter);

						ratio = wallLine is null
							? 0
							: wallLine.ComputeNormalizedParameter(wallLine.Project(intersectionPointEnd)?.Parameter ?? 0);
					}
				}
			}

			return ratio;
		}

		/// <summary>
		/// Extends or trims each wall's nearer end to the crossing of their infinite location
		/// lines, arcs excepted, and commits that in its own transaction. When a join type is
		/// given, it is then applied at the two changed ends in a second transaction. Nothing
		/// happens unless the unbound copies overlap.
		/// </summary>
		public static void JoinShortCrossingWalls(this Wall wall1, Wall wall2, TLJoinType joinType = TLJoinType.Undefined)
		{
			if (wall1 is null || wall2 is null)
				return;

			if (wall1.Location is not LocationCurve locCurve1 ||
				wall2.Location is not LocationCurve locCurve2)
				return;

			var curve1 = locCurve1.Curve;
			var curve2 = locCurve2.Curve;

			if (curve1 is null || curve2 is null)
				return;

			var c1Copy = curve1.Clone();
			var c2Copy = curve2.Clone();

			if (c1Copy is not Arc)
				c1Copy.MakeUnbound();

			if (c2Copy is not Arc)
				c2Copy.MakeUnbound();

			if (c1Copy.Intersect(c2Copy, out var intersections) == SetComparisonResult.Overlap)
			{
				try
				{
					foreach (IntersectionResult intersection in intersections)
					{
						var startParam = curve1.GetEndParameter(0);
						var lastParam = curve1.GetEndParameter(1);

						// sign handles a parameter range that decreases. startDistance is compared
						// with half the parameter span to decide which end lies nearer the
						// crossing; a crossing exactly at the middle chooses end 0.
						var sign = lastParam > startParam ? 1 : -1;

						var length = lastParam - startParam;

						var intersectionPoint = intersection?.XYZPoint;
						var item = c1Copy.Project(intersectionPoint);
						var startDistance = item.Parameter - startParam;

						int intersectWall1Index = 0;
						int intersectWall2Index = 0;

						// Example: parameters 0 to 10 with a crossing at 12 give a comparison
						// result of 1, equal to sign, so end 1 moves and the curve becomes [0,
						// 12]. A crossing at 3 moves end 0, giving [3, 10].
						if (startDistance.CompareTo(length / 2) == sign)
						{
							intersectWall1Index = 1;
						}

						// Each crossing opens its own Transaction, so the caller must not have one
						// open.
						using var transaction = new Transaction(wall1?.Document, TransactionStrings.JoinWalls);
						transaction.Start();

						if (intersectWall1Index == 0)
						{
							WallUtils.AllowWallJoinAtEnd(wall1, 0);
							var extendedCurve = curve1.Clone();
							extendedCurve.MakeBound(item.Parameter, curve1.GetEndParameter(1));
							locCurve1.Curve = extendedCurve;
						}
						else
						{
							WallUtils.AllowWallJoinAtEnd(wall1, 1);
							var extendedCurve = curve1.Clone();
							extendedCurve.MakeBound(curve1.GetEndParameter(0), item.Parameter);
							locCurve1.Curve = extendedCurve;
						}

						startParam = curve2.GetEndParameter(0);
						lastParam = curve2.GetEndParameter(1);

						sign = lastParam > startParam ? 1 : -1;

						length = lastParam - startParam;

						item = c2Copy.Project(intersectionPoint);
						startDistance = item.Parameter - startParam;

						if (startDistance.CompareTo(length / 2) == sign)
						{
							intersectWall2Index = 1;
						}

						if (intersectWall2Index == 0)
						{
							WallUtils.AllowWallJoinAtEnd(wall2, 0);
							var extendedCurve = curve2.Clone();
							extendedCurve.MakeBound(item.Parameter, curve2.GetEndParameter(1));
							locCurve2.Curve = extendedCurve;
						}
						else
						{
							WallUtils.AllowWallJoinAtEnd(wall2, 1);
							var extendedCurve = curve2.Clone();
							extendedCurve.MakeBound(curve2.GetEndParameter(0), item.Parameter);
							locCurve2.Curve = extendedCurve;
						}

						transaction.Commit();

						// Without a join type the loop goes on to later crossings. Each one is
						// measured against the curves captured before the loop, so the last
						// crossing processed decides the final ends.
						if (joinType != TLJoinType.Undefined)
						{
							using var transaction2 = new Transaction(wall1?.Document, TransactionStrings.ChangeWallsJoinType);
							transaction2.Start();
							locCurve1.set_JoinType(intersectWall1Index, (JoinType)joinType);
							locCurve2.set_JoinType(intersectWall2Index, (JoinType)joinType);

							transaction2.Commit();

							break;
						}
					}
				}
				catch { }
			}
		}

		/// <summary>
		/// Wraps P_ExtendWallEndToPoint, optionally in its own transaction; invalid walls are
		/// ignored.
		/// </summary>
		public static void ExtendEndToPoint(this Wall wall, XYZ referencePoint, int endToExtend, bool performPreviousReduction = false, bool callTransaction = true)
		{
			if (wall?.IsValidObject != true)
				return;

			if (callTransaction)
			{
				using var transaction = new Transaction(wall.Document, "Extend Wall End");
				transaction.Start();

				P_ExtendWallEndToPoint(wall, referencePoint, endToExtend, performPreviousReduction);

				transaction.Commit();
			}
			else
			{
				P_ExtendWallEndToPoint(wall, referencePoint, endToExtend, performPreviousReduction);
			}
		}

		/// <summary>
		/// Wraps P_ReduceAtEnd, optionally in its own transaction; invalid walls are ignored.
		/// </summary>
		public static void ReduceAtEnd(this Wall wall, int endToReduce, double reduction = 0.65616797900262469, bool callTransaction = true)
		{
			if (wall?.IsValidObject != true)
				return;

			if (callTransaction)
			{
				using var transaction = new Transaction(wall.Document, "Reduce Wall End");
				transaction.Start();

				P_ReduceAtEnd(wall, endToReduce, reduction);

				transaction.Commit();
			}
			else
			{
				P_ReduceAtEnd(wall, endToReduce, reduction);
			}
		}

		/// <summary>
		/// Wraps P_SplitWallAtPoint; it returns the new wall for the end-0 side, or null.
		/// </summary>
		public static Wall SplitWallAtPoint(this Wall wall, XYZ referencePoint, bool callTransaction = true)
		{
			Wall extraWall = null;

			if (wall?.IsValidObject != true)
				return extraWall;

			if (callTransaction)
			{
				using var transaction = new Transaction(wall.Document, "Split Wall");
				transaction.Start();

				extraWall = P_SplitWallAtPoint(wall, referencePoint);

				transaction.Commit();
			}
			else
			{
				extraWall = P_SplitWallAtPoint(wall, referencePoint);
			}

			return extraWall;
		}

		/// <summary>
		/// Splits the first listed wall whose bounding box touches the point. When this method
		/// opens the transaction, the given handler is installed as its failures preprocessor.
		/// </summary>
		public static Wall SplitWallAtPoint(this List<Wall> possibleWalls, XYZ referencePoint, out Wall intersectedWall, FailureHandler failureHandler = null, bool callTransaction = true)
		{
			Wall extraWall = null;
			intersectedWall = null;

			if (!(possibleWalls?.Count > 0))
				return extraWall;

			if (callTransaction)
			{
				using var transaction = new Transaction(possibleWalls.FirstOrDefault()?.Document, "Split Wall");
				transaction.Start();

				var failHandlOpt = transaction.GetFailureHandlingOptions();

				failHandlOpt.SetFailuresPreprocessor(failureHandler);

				transaction.SetFailureHandlingOptions(failHandlOpt);

				extraWall = P_SplitWallAtPoint(possibleWalls, referencePoint, out intersectedWall);

				transaction.Commit();
			}
			else
			{
				extraWall = P_SplitWallAtPoint(possibleWalls, referencePoint, out intersectedWall);
			}

			return extraWall;
		}

		public static (List<Wall> InitialWalls, List<Wall> FinalWalls) GetConnectedWalls(this Wall wall, bool excludeSelf = true)
		{
			var initialWalls = new List<Wall>();
			var finalWalls = new List<Wall>();
			var locationCurve = wall.Location as LocationCurve;
			var initialConnections = locationCurve?.get_ElementsAtJoin(0);
			var finalConnections = locationCurve?.get_ElementsAtJoin(1);
			// An end whose join array holds fewer than two elements is skipped, so a single
			// element joined there yields nothing even when excludeSelf is false.
			var skipInitialConnections = initialConnections is null || (initialConnections is not null && initialConnections.Size < 2);
			var skipFinalConnections = finalConnections is null || (finalConnections is not null && finalConnections.Size < 2);
			IEnumerable<Wall> intialConnectedWalls;
			IEnumerable<Wall> finalConnectedWalls;

			if (!skipInitialConnections)
			{
				intialConnectedWalls = excludeSelf
					? initialConnections?.OfType<Wall>()?.Where(w => w.Id.GetValue() != wall.Id.GetValue())
					: initialConnections?.OfType<Wall>();

				if (intialConnectedWalls is not null)
					initialWalls.AddRange(intialConnectedWalls);
			}

			if (!skipFinalConnections)
			{
				finalConnectedWalls = excludeSelf
					? finalConnections?.OfType<Wall>()?.Where(w => w.Id.GetValue() != wall.Id.GetValue())
					: finalConnections?.OfType<Wall>();

				if (finalConnectedWalls is not null)
					finalWalls.AddRange(finalConnectedWalls);
			}

			return (initialWalls, finalWalls);
		}

		public static bool IsReversed(this HostObject hostObject, Curve innerCurve)
		{
			var isReversed = false;

			// exterioFace holds the first Interior side face and interiorFace the first Exterior
			// side face. The result is true when the curve midpoint lies nearer the Exterior side
			// face.
			var exterioFace = HostObjectUtils.GetSideFaces(hostObject, ShellLayerType.Interior)
				?.Select(r => hostObject.GetGeometryObjectFromReference(r) as Face)?.FirstOrDefault();

			var interiorFace = HostObjectUtils.GetSideFaces(hostObject, ShellLayerType.Exterior)
				?.Select(r => hostObject.GetGeometryObjectFromReference(r) as Face)?.FirstOrDefault();

			var midPoint = innerCurve?.GetMidPoint();

			var distance1 = exterioFace?.Project(midPoint)?.Distance;
			var distance2 = interiorFace?.Project(midPoint)?.Distance;

			if (distance1 is not null && distance2 is not null)
			{
				isReversed = distance2 < distance1;
			}
			else
			{
				if (hostObject.Location is LocationCurve locationCurve)
				{
					var pointOnCurve = locationCurve?.Curve?.Project(midPoint)?.XYZPoint;

					// When a face projection fails, points 2 units out from the location curve
					// along each face's horizontal normal are compared instead; true again means
					// the midpoint is nearer the point on the Exterior face's side.
					var possibleOutsideWallPoint = pointOnCurve?.Add(exterioFace?.ComputeNormal(new UV(0.5, 0.5))?.WithNewZValue(0)?.Multiply(2));
					var possibleInsideWallPoint = pointOnCurve?.Add(interiorFace?.ComputeNormal(new UV(0.5, 0.5))?.WithNewZValue(0)?.Multiply(2));

					distance1 = midPoint?.DistanceTo(possibleInsideWallPoint);
					distance2 = midPoint?.DistanceTo(possibleOutsideWallPoint);

					isReversed = distance1 < distance2;
				}
			}

			return isReversed;
		}

		public static bool IsGenerallyReversed(this Element element, Curve innerCurve)
		{
			var isReversed = false;

			// Uses the two largest side faces of the biggest solid; true when the midpoint is
			// nearer the second. Fewer than two side faces give false.
			var faces = element.GetSideFaces()?.OrderByDescending(f => f.Area).Take(2).ToList();

			if (!(faces?.Count > 1))
				return false;

			var face1 = faces[0];
			var face2 = faces[1];

			var midPoint = innerCurve?.GetMidPoint();

			var distance1 = face1?.Project(midPoint)?.Distance;
			var distance2 = face2?.Project(midPoint)?.Distance;

			if (distance1 is not null && distance2 is not null)
			{
				isReversed = distance2 < distance1;
			}
			else
			{
				if (element.Location is LocationCurve locationCurve)
				{
					var pointOnCurve = locationCurve?.Curve?.Project(midPoint)?.XYZPoint;

					var possibleOutsideWallPoint = pointOnCurve?.Add(face1?.ComputeNormal(new UV(0.5, 0.5))?.WithNewZValue(0)?.Multiply(2));
					var possibleInsideWallPoint = pointOnCurve?.Add(face2?.ComputeNormal(new UV(0.5, 0.5))?.WithNewZValue(0)?.Multiply(2));

					distance1 = midPoint?.DistanceTo(possibleInsideWallPoint);
					distance2 = midPoint?.DistanceTo(possibleOutsideWallPoint);

					isReversed = distance1 < distance2;
				}
			}

			return isReversed;
		}

		/// <summary>
		/// Walks the import's geometry and returns its lines and curves, with polylines split into
		/// segments. Nested instances are followed recursively, and each result is moved by the
		/// import transform and every enclosing instance transform. allowedLayerNames, when
		/// non-empty, keeps only curves on those layers. A null element gives an empty list.
		/// </summary>
		public static List<Curve> GetAllImportInstanceCurves(this ElementData<ImportInstance> importInstanceData, List<string> allowedLayerNames = null)
		{
			var graphicsStyles = new List<GraphicsStyle>();
			var curves = new List<Curve>();
			var options = new Options();

			var importInstance = importInstanceData?.Element;

			if (importInstance is null)
				return curves;

			var instanceTransform = importInstanceData?.Transform;

			foreach (var geoObj in importInstance.get_Geometry(options))
			{
				var objectCurves = new List<Curve>();

				// A fresh transform list is made for each top-level object, so a GeometryInstance
				// transform added below does not leak into later objects.
				var transforms = instanceTransform is not null
					? new List<Transform> { instanceTransform }
					: null;

				if (geoObj is PolyLine || geoObj is Curve)
				{
					objectCurves = GetCurvesFromGeometryObject(importInstance.Document, graphicsStyles, geoObj, transforms, allowedLayerNames);
				}

				if (geoObj is GeometryInstance geoInstance)
				{
					if (geoInstance.Transform is not null)
					{
						transforms ??= new List<Transform>();
						transforms.Add(geoInstance.Transform);
					}

					objectCurves = GetCurvesFromGeometryInstance(importInstance.Document, graphicsStyles, geoInstance, transforms, allowedLayerNames);
				}

				if (objectCurves?.Count > 0)
					curves.AddRange(objectCurves);
			}

			return curves;
		}

		/// <summary>
		/// Smallest U among the curve's tessellated points projected onto the face.
		/// </summary>
		private static double MinU(this Curve c, Face f)
		{
			return c.Tessellate().Select(p => f.Project(p))
				.Min(ir => ir.UVPoint.U);
		}

		/// <summary>
		/// Smallest X among the curve's tessellated points after mapping them by tInv.
		/// </summary>
		private static double MinX(this Curve c, Transform tInv)
		{
			return c.Tessellate().Select(p => tInv.OfPoint(p))
				.Min(p => p.X);
		}

		private static List<Curve> GetCurvesFromGeometryInstance(Document document, List<GraphicsStyle> graphicsStyles, GeometryInstance inst, List<Transform> parentTransforms, List<string> allowedLayerNames = null)
		{
			var curves = new List<Curve>();

			if (inst is null || !(inst.SymbolGeometry?.Count() > 0))
				return curves;

			foreach (var geoObj in inst.SymbolGeometry)
			{
				var objectCurves = new List<Curve>();

				if (geoObj is PolyLine || geoObj is Curve)
				{
					objectCurves = GetCurvesFromGeometryObject(document, graphicsStyles, geoObj, parentTransforms, allowedLayerNames);
				}

				if (geoObj is GeometryInstance nestedInstance)
				{
					// The parent list is copied so a nested instance's transform reaches its own
					// subtree but not its siblings.
					var transforms = parentTransforms?.ToList();

					if (nestedInstance.Transform is not null)
					{
						transforms ??= new List<Transform>();
						transforms.Add(nestedInstance.Transform);
					}

					objectCurves = GetCurvesFromGeometryInstance(document, graphicsStyles, nestedInstance, transforms, allowedLayerNames);
				}

				if (objectCurves?.Count > 0)
					curves.AddRange(objectCurves);
			}

			return curves;
		}

		private static List<Curve> GetCurvesFromGeometryObject(Document document, List<GraphicsStyle> graphicsStyles, GeometryObject geoObj, List<Transform> transforms, List<string> allowedLayerNames = null)
		{
			var curves = new List<Curve>();

			if (document is null)
				return curves;

			// Layer filtering applies only when a filter list is given and the object has a
			// graphics style id other than -1; objects with id -1 pass unfiltered. A style that
			// cannot be found, or has no category name, drops the object.
			if (allowedLayerNames?.Count > 0 && geoObj?.GraphicsStyleId?.GetValue() != -1)
			{
				var graphicsStyle = document.GetElement(geoObj?.GraphicsStyleId) as GraphicsStyle;
				var layerName = graphicsStyle?.GraphicsStyleCategory?.Name;

				if (graphicsStyle is null || layerName is null)
					return curves;

				// graphicsStyles collects one style per layer name seen during the walk.
				if (graphicsStyles?.Any(g => g?.GraphicsStyleCategory?.Name == layerName) != true)
					graphicsStyles?.Add(graphicsStyle);

				if (!allowedLayerNames.Contains(layerName))
					return curves;
			}

			if (geoObj is PolyLine polyLine)
			{
				var coordinates = polyLine.GetCoordinates();

				if (coordinates?.Count > 0)
				{
					// A polyline with n points yields n − 1 line segments.
					for (int i = 0; i < coordinates.Count - 1; i++)
					{
						var line = Line.CreateBound(coordinates[i], coordinates[i + 1]);

						if (transforms?.Count > 0)
						{
							// The transforms are applied in reverse list order, starting with the
							// innermost nested instance transform and ending with the import's
							// own transform.
							foreach (var transform in Enumerable.Reverse(transforms))
								line = line?.CreateTransformed(transform) as Line;
						}

						if (line is not null)
							curves.Add(line);
					}
				}
			}
			else if (geoObj is Curve curve)
			{
				if (transforms?.Count > 0)
				{
					foreach (var transform in Enumerable.Reverse(transforms))
						curve = curve.CreateTransformed(transform);
				}

				if (curve is not null)
					curves.Add(curve);
			}

			return curves;
		}

		/// <summary>
		/// Same extend logic as the CurveData overload, applied to the wall's location curve. The
		/// pre-shortening is capped at 49% of the length, so a 1-unit wall is shortened by 0.49
		/// instead of about 0.656. Runs inside the caller's transaction.
		/// </summary>
		private static void P_ExtendWallEndToPoint(Wall wall, XYZ referencePoint, int endToExtend, bool performPreviousReduction = false)
		{
			if (wall?.Location is not LocationCurve wallLocCurve)
				return;

			var originalCurve = wallLocCurve.Curve.Clone();

			if (originalCurve is null)
				return;

			double shortenLength = 0.6561679790026247;
			var curveLength = originalCurve.Length;

			if (shortenLength > curveLength * 0.49)
				shortenLength = curveLength * 0.49;

			try
			{
				if (performPreviousReduction)
				{
					var updatedCurve = originalCurve.Clone();
					var param1 = originalCurve.GetEndParameter(0);
					var param2 = originalCurve.GetEndParameter(1);
					var paramShorten = shortenLength * (param2 - param1) / curveLength;

					if (endToExtend == 0 && (param1 + paramShorten) < param2)
					{
						updatedCurve.MakeBound(param1 + paramShorten, param2);
					}
					else if (endToExtend == 1 && (param1 < (param2 - paramShorten)))
					{
						updatedCurve.MakeBound(param1, param2 - paramShorten);
					}

					wallLocCurve.Curve = updatedCurve;
				}

				var anotherEnd = 0;
				if (endToExtend == 0)
					anotherEnd = 1;

				var curveCopy = wallLocCurve.Curve.Clone();

				if (curveCopy is not Arc)
					curveCopy.MakeUnbound();

				var intersectionResult = curveCopy.Project(referencePoint);

				// Joins at the moved end are disallowed while the curve changes and allowed again
				// once it is set.
				WallUtils.DisallowWallJoinAtEnd(wall, endToExtend);

				var finalCurve = curveCopy.Clone();
				if (endToExtend == 0)
				{
					finalCurve.MakeBound(intersectionResult.Parameter, wallLocCurve.Curve.GetEndParameter(anotherEnd));
				}
				else
				{
					finalCurve.MakeBound(wallLocCurve.Curve.GetEndParameter(anotherEnd), intersectionResult.Parameter);
				}

				wallLocCurve.Curve = finalCurve;

				WallUtils.AllowWallJoinAtEnd(wall, endToExtend);
			}
			catch
			{
				// On failure the original curve is restored and the end is left with joins
				// disallowed.
				wallLocCurve.Curve = originalCurve;

				WallUtils.DisallowWallJoinAtEnd(wall, endToExtend);
			}
		}

		private static void P_ReduceAtEnd(Wall wall, int endToReduce, double reduction = 0.65616797900262469)
		{
			if (wall?.Location is not LocationCurve wallLocCurve)
				return;

			var originalCurve = wallLocCurve.Curve?.Clone();

			if (originalCurve is null)
				return;

			// The cap uses the application's ShortCurveTolerance instead of a passed value.
			var shortCurveTolerance = wall.Document.Application.ShortCurveTolerance;
			var curveLength = originalCurve.Length;

			if ((curveLength - reduction) <= shortCurveTolerance)
			{
				reduction = curveLength - (shortCurveTolerance * 1.01);
			}

			try
			{
				// Joins at the reduced end are disallowed and not allowed again afterwards.
				WallUtils.DisallowWallJoinAtEnd(wall, endToReduce);

				var updatedCurve = originalCurve.Clone();
				var param1 = originalCurve.GetEndParameter(0);
				var param2 = originalCurve.GetEndParameter(1);
				var paramReduction = reduction * (param2 - param1) / curveLength;

				if (endToReduce == 0 && (param1 + paramReduction) < param2)
				{
					updatedCurve.MakeBound(param1 + paramReduction, param2);
				}
				else if (endToReduce == 1 && (param1 < (param2 - paramReduction)))
				{
					updatedCurve.MakeBound(param1, param2 - paramReduction);
				}

				wallLocCurve.Curve = updatedCurve;
			}
			catch
			{
				wallLocCurve.Curve = originalCurve;
			}
		}

		private static Wall P_SplitWallAtPoint(List<Wall> possibleWalls, XYZ referencePoint, out Wall intersectedWall)
		{
			// A tiny box of ±0.01 around the point selects the first wall whose bounding box
			// touches it.
			var bbox = referencePoint.GetBoundingBox(0.01, 0.01, 0.01);
			var outline = new Outline(bbox.Min, bbox.Max);
			var bBoxFilter = new BoundingBoxIntersectsFilter(outline);

			intersectedWall = possibleWalls.Where(e => bBoxFilter.PassesFilter(e)).FirstOrDefault();

			if (intersectedWall is null)
				return null;

			return P_SplitWallAtPoint(intersectedWall, referencePoint);
		}

		/// <summary>
		/// Splits a wall at the point by copying it in place. The original is trimmed to run from
		/// the point to its end 1, and the copy from its end 0 to the point. Inserts outside each
		/// new span are handled by DeleteInsertsOutOfNewWalCurve. It needs an open transaction for
		/// its SubTransactions and location changes, and returns the copy or null.
		/// </summary>
		private static Wall P_SplitWallAtPoint(Wall wall, XYZ referencePoint)
		{
			if (wall?.IsValidObject != true)
				return null;

			var wallLocCurve = wall.Location as LocationCurve;

			var wall2Curve = wallLocCurve?.Curve.Clone();

			Wall newWall = null;

			using (var subTransaction = new SubTransaction(wall.Document))
			{
				subTransaction.Start();
				try
				{
					// Copying with a zero offset gives a second wall exactly on top of the
					// original.
					newWall = wall.Document.GetElement(ElementTransformUtils.CopyElement(wall.Document, wall.Id, XYZ.Zero).FirstOrDefault()) as Wall;
				}
				catch { }
				subTransaction.Commit();
			}

			if (newWall is null || wall2Curve is null)
				return null;

			// set intersected point for original wall
			try
			{
				var wall2CurveCopy = wall2Curve.Clone();

				// Only arcs are made unbound before projecting; a line stays bound, so the point
				// is projected onto the existing wall span.
				if (wall2CurveCopy is Arc)
					wall2CurveCopy.MakeUnbound();

				var intersectionResult = wall2CurveCopy.Project(referencePoint);

				WallUtils.DisallowWallJoinAtEnd(wall, 0);
				var newCurve = wall2CurveCopy.Clone();
				newCurve.MakeBound(intersectionResult.Parameter, wall2Curve.GetEndParameter(1));

				DeleteInsertsOutOfNewWalCurve(wall, newCurve, newWall);

				wallLocCurve = wall.Location as LocationCurve;

				if (wallLocCurve is not null)
				{
					wallLocCurve.Curve = newCurve;
					WallUtils.AllowWallJoinAtEnd(wall, 0);
				}
			}
			catch
			{
				if (wallLocCurve is not null)
					wallLocCurve.Curve = wall2Curve;

				// If trimming the original fails, its curve is restored and the copy is deleted,
				// so no duplicate wall is left behind.
				WallUtils.DisallowWallJoinAtEnd(wall, 0);

				wall.Document.DeleteElementsById(new List<ElementId> { newWall.Id });

				return null;
			}

			// set not intersected point for new wall
			try
			{
				var wall1Curve = wall2Curve.Clone();
				var wall1CurveCopy = wall1Curve.Clone();

				if (wall1CurveCopy is Arc)
					wall1CurveCopy.MakeUnbound();

				// The copy's trim has its own catch; if it fails, the copy keeps the full length
				// while the original is already trimmed.
				var intersectionResult = wall1CurveCopy.Project(referencePoint);

				if (intersectionResult is not null)
				{
					WallUtils.DisallowWallJoinAtEnd(newWall, 1);

					var newCurve = wall1CurveCopy.Clone();
					newCurve.MakeBound(wall1Curve.GetEndParameter(0), intersectionResult.Parameter);

					DeleteInsertsOutOfNewWalCurve(newWall, newCurve, wall);

					var wall1LocCurve = newWall.Location as LocationCurve;
					
					if (wall1LocCurve is not null)
					{
						wall1LocCurve.Curve = newCurve;
						WallUtils.AllowWallJoinAtEnd(newWall, 1);
					}
				}
			}
			catch { }


			return newWall;
		}

		/// <summary>
		/// Examines each insert of wall: openings, shadows, embedded walls and shared embedded
		/// inserts. Inserts lying beyond the span of newWallCurve are deleted, or for embedded
		/// walls re-cut against anotherWall.
		/// </summary>
		private static void DeleteInsertsOutOfNewWalCurve(Wall wall, Curve newWallCurve, Wall anotherWall)
		{
			var firstWallInserts = wall.FindInserts(true, true, true, true);
			var secondWallInsertPoints = anotherWall.FindInserts(true, true, true, true).Select(id => wall.Document.GetElement(id))
				?.Select(e => e.GetElementLocationPoint()).ToList();

			var wallsToDelete = new List<ElementId>();
			foreach (var elemId in firstWallInserts)
			{
				var element = wall.Document.GetElement(elemId);
				var insertLocationPoint = element.GetElementLocationPoint();

				// An insert counts as a duplicate when anotherWall has an insert at the same
				// location point.
				var toDelete = secondWallInsertPoints?.Any(p => p?.IsAlmostEqualTo(insertLocationPoint) == true) == true;

				var line = Line.CreateBound(newWallCurve.GetEndPoint(0), newWallCurve.GetEndPoint(1));

				// A plane through the insert, perpendicular to the new chord, gives the insert's
				// position along the chord. For a chord from (0,0,0) to (10,0,0), an insert at
				// (12,1,0) sits at parameter 12, outside 0 to 10.
				Plane.CreateByNormalAndOrigin(line.Direction, insertLocationPoint).Intersect(
					line,
					0, out var intersectionPoint, out var paramEnd);

				var param1 = line.GetEndParameter(0);
				var param2 = line.GetEndParameter(1);

				if (paramEnd < param1 || paramEnd > param2)
				{
					if (element is Wall anWall)
					{
						// Embedded walls outside the span are deleted if duplicated. Curtain walls
						// with panels instead get their type's
						// SYMBOL_CURTAIN_WALL_SYSPANEL_PLUMBCHECK set to 1. Any other embedded
						// wall has its cut moved from this wall to anotherWall.
						if (toDelete)
						{
							wallsToDelete.Add(elemId);
						}
						else if (anWall.CurtainGrid?.GetPanelIds()?.Count > 0)
						{
							anWall.WallType?.get_Parameter(BuiltInParameter.SYMBOL_CURTAIN_WALL_SYSPANEL_PLUMBCHECK)?.Set(1);

							var symbolCurtainParam = anWall.WallType?.get_Parameter(BuiltInParameter.SYMBOL_CURTAIN_WALL_SYSPANEL_PLUMBCHECK);

							if (symbolCurtainParam is not null && symbolCurtainParam.IsReadOnly is false)
								_ = symbolCurtainParam.Set(1);
						}
						else
						{
							using (var subTransaction = new SubTransaction(wall.Document))
							{
								subTransaction.Start();
								try
								{
									SolidSolidCutUtils.RemoveCutBetweenSolids(wall.Document, wall, anWall);
								}
								catch { }

								subTransaction.Commit();
							}

							using (var subTransaction = new SubTransaction(wall.Document))
							{
								subTransaction.Start();
								try
								{
									SolidSolidCutUtils.AddCutBetweenSolids(wall.Document, anotherWall, anWall, false);
								}
								catch { }

								subTransaction.Commit();
							}
						}
					}
					else
					{
						wallsToDelete.Add(elemId);
					}
				}
			}

			// All deletions run together in one SubTransaction, with failures swallowed.
			if (wallsToDelete.Count > 0)
			{
				using var subTransaction = new SubTransaction(wall.Document);
				_ = subTransaction.Start();

				try
				{
					_ = wall.Document.Delete(wallsToDelete);
				}
				catch { }

				_ = subTransaction.Commit();
			}
		}

		#endregion Wall

		#region Curves

		/// <summary>
		/// In-memory version of the wall split. curveData is trimmed to run from the point to its
		/// end 1, and a new CurveData from end 0 to the point is returned. A failure in either step
		/// restores curveData's original curve and returns null.
		/// </summary>
		private static CurveData P_SplitCurveAtPoint(CurveData curveData, XYZ referencePoint)
		{
			if (curveData is null)
				return null;

			var curve = curveData.Curve?.Clone();

			if (curve is null)
				return null;

			try
			{
				var curveCopy = curve.Clone();
				var copyOfCurve = curveCopy.Clone();

				// As in the wall split, only arcs are unbound before projecting.
				if (copyOfCurve is Arc)
					copyOfCurve.MakeUnbound();

				var intersectionResult = copyOfCurve.Project(referencePoint);

				var finalCurve = copyOfCurve.Clone();
				finalCurve.MakeBound(intersectionResult.Parameter, curveCopy.GetEndParameter(1));

				curveData.Curve = finalCurve;
			}
			catch
			{
				curveData.Curve = curve;

				return null;
			}

			CurveData newWallCurveData = null;
			try
			{
				var wall1Curve = curve.Clone();
				var wall1CurveCopy = wall1Curve.Clone();

				if (wall1CurveCopy is Arc)
					wall1CurveCopy.MakeUnbound();

				var intersectionResult = wall1CurveCopy.Project(referencePoint);

				if (intersectionResult is not null)
				{
					var newCurve = wall1CurveCopy.Clone();
					newCurve.MakeBound(wall1Curve.GetEndParameter(0), intersectionResult.Parameter);

					newWallCurveData = new CurveData(newCurve);
				}
			}
			catch
			{
				curveData.Curve = curve;
			}

			return newWallCurveData;
		}

		#endregion Curves
	}
}
