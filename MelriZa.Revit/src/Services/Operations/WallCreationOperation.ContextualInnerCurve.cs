/*
 * Trims a boundary curve back to where rays cast from its midpoint meet neighbouring boundary
 * elements. It casts along the curve's chord in both directions through a 3D view, and counts only
 * hits on other elements whose bounding boxes intersect the given boundary's box. For each such
 * hit it moves the start or end of a copy to the hit point projected onto the curve.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using System.Collections.Generic;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Model.Tree;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Model.Tree.Items;
using MelriZa.Extensions;
using MelriZa.Model;
using MelriZa.Model.Data;
using MelriZa.Model.Data.Operation;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Utils;

namespace MelriZa.Services.Operations;

partial class WallCreationOperation<T> where T : BimListItem<T>, IListItem<T>, new()
{
	#region Private Methods

	private Curve GetContextualInnerCurve(Curve originalCurve, Element boundary, List<Element> allExistingBoundaryElements)
	{
		Curve innerCurve = null;

		Document doc = app.GetDocument();

		BoundingBoxXYZ roomBounds = boundary.get_BoundingBox(null);

		XYZ start = originalCurve.GetEndPoint(0);
		XYZ end = originalCurve.GetEndPoint(1);
		XYZ centerMid = GeometryUtils.GetMidPoint(originalCurve);
		// The direction is the chord from start to end, so for an arc the rays run straight
		// between the endpoints, not along the tangent at the midpoint.
		XYZ directionForInner = Line.CreateBound(start, end).Direction;

		ReferenceIntersector intersector = new ReferenceIntersector(
			new ElementMulticategoryFilter(boundaryCategories),
			FindReferenceTarget.Element,
			app.Get3DView());

		ReferenceWithContext innerContext = intersector.FindNearest(centerMid, directionForInner);
		// The backward hit trims the start and the forward hit trims the end.
		ReferenceWithContext outerContext = intersector.FindNearest(centerMid, directionForInner.Negate());

		Reference innerRef = innerContext?.GetReference();
		Element intersectedBoundary1 = innerRef != null ? boundary.Document.GetElement(innerRef) : null;

		Reference outerRef = outerContext?.GetReference();
		Element intersectedBoundary0 = outerRef is not null ? boundary.Document.GetElement(outerRef) : null;

		Outline outline = new(roomBounds.Min, roomBounds.Max);
		BoundingBoxIntersectsFilter bBoxFilter = new(outline);

		// If the list is null this stays null, the lookups below return null, and no trimming
		// happens.
		IEnumerable<Element> boundariesInProximity = allExistingBoundaryElements?.Where(e => bBoxFilter.PassesFilter(e));

		// A ray that hits only the boundary's own element leaves the start untouched.
		if (intersectedBoundary0 is not null && intersectedBoundary0?.Id?.GetValue() != boundary?.Id?.GetValue())
		{
			var spacingInStart = boundariesInProximity?.FirstOrDefault(w => w.Id.GetValue() == intersectedBoundary0.Id.GetValue());

			if (spacingInStart is not null)
			{
				innerCurve = originalCurve.Clone();
				IntersectionResult projectionStart = innerCurve.Project(outerRef.GlobalPoint);

				// Only the start moves; a hit projecting 2 units along a 10-unit line keeps the
				// part from 2 to 10.
				innerCurve.MakeBound(projectionStart.Parameter, innerCurve.GetEndParameter(1));
			}
		}

		if (intersectedBoundary1 is not null && intersectedBoundary1?.Id?.GetValue() != boundary?.Id?.GetValue())
		{
			var spacingInEnd = boundariesInProximity?.FirstOrDefault(w => w.Id.GetValue() == intersectedBoundary1.Id.GetValue());

			if (spacingInEnd is not null)
			{
				// This reuses the start-trimmed copy, so both ends can be cut, and reads its start
				// parameter after the first trim.
				innerCurve = innerCurve ?? originalCurve.Clone();
				IntersectionResult projectionEnd = innerCurve.Project(innerRef.GlobalPoint);

				innerCurve.MakeBound(innerCurve.GetEndParameter(0), projectionEnd.Parameter);
			}
		}

		if (innerCurve is null)
		{
			// With no qualifying neighbour the original instance is returned, not a copy.
			innerCurve = originalCurve;
		}

		return innerCurve;
	}

	#endregion
}
