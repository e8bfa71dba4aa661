using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Extensions;
using MelriZa.Filters;
using MelriZa.Model.Data;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;
using MelriZa.Services.Lists;
using MelriZa.Utils;
using IdExtensions = MelriZa.Extensions.IdExtensions;

namespace MelriZa.Services.Operations;

public class PatternsOperation<T> : IPatternsOperation<T>
    where T : BimListItem<T>, IListItem<T>, new()
{
    private readonly IRevitApp app;

    public PatternsOperation(IRevitApp app)
    {
        this.app = app;
    }

    public void AlignPatterns(ICollection<T> items, ListControlCoreService<T> listService)
        => P_AlignPatterns(items, listService);

    private void P_AlignPatterns(ICollection<T> items, ListControlCoreService<T> listService)
    {
        var uiDoc = app.GetUIDocument();
        var doc = uiDoc.Document;

        Reference? referenceFaceSelected = null;

        // INFO: Try to pick a face to align the patterns.

        try
        {
            app.StateManager?.FocusOnHostViewport(MessageStrings.SelectAFaceToAlign);
            referenceFaceSelected = uiDoc.Selection
                .PickObject(
                    ObjectType.Face,
                    new FaceSelectionFilter(uiDoc.Document, BuiltInCategory.INVALID),
                    MessageStrings.SelectAFaceToAlign);
        }
        catch { }
        // Focus is restored whether the pick succeeded, was cancelled or threw.
        app.StateManager?.RestoreMainContainerFocus();

        // INFO: User cancelled the operation.

        if (referenceFaceSelected == null) 
            return;

        var elementBasedOnReferenceFace = doc.GetElement(referenceFaceSelected);

        // INFO: If one element is not a ceiling or a floor, return.

        if (elementBasedOnReferenceFace is not HostObject and not Part)
            return;

        var referenceFace = elementBasedOnReferenceFace.GetGeometryObjectFromReference(referenceFaceSelected) as Face;

        // INFO: If one element doesn't have at least one face, return.

        if (elementBasedOnReferenceFace == null || referenceFace == null)
            return;

        // All per-step transactions are grouped and assimilated into one undoable operation. An
        // early return leaves the group to be disposed without assimilating.
        using var tg = new TransactionGroup(doc, TransactionStrings.AlignPatterns);

        tg.Start();

        var centroid = elementBasedOnReferenceFace.GetBiggestSolidCentroid();
        var firstFaceNormal = GeometryUtils.GetNormalByReferencePoint(referenceFace, centroid);

        var firstFaceHatchGroups = GetHatchData(
            doc, 
            firstFaceNormal,
            referenceFace.MaterialElementId, 
            referenceFaceSelected);
        
        // GetHatchData never returns null. A picked face without a usable pattern gives an empty
        // list, so every element is skipped with no change.
        if (firstFaceHatchGroups == null)
            return;

        // NOTE: This loop is used to rotate the other roofs and floors to be the same as the first one.

        foreach (var item in items)
        {
            var transformed = false;

            var element = item.GetElement(doc);

            if (element?.IsValidObject != true)
                continue;
            
            if (element is not HostObject and not Part)
                continue;
            
            // The picked element itself is skipped, and only elements of exactly the same runtime
            // type as it are aligned.
            if (IdExtensions.GetValue(element.Id) == IdExtensions.GetValue(elementBasedOnReferenceFace.Id))
                continue;

            if (element.GetType() != elementBasedOnReferenceFace.GetType())
                continue;

            // NOTE: The variables from this foreach loop are used to store the fase that's gonna be used for the transformation.

            Face? transformationFace = null;
            XYZ? transformationNormal = null;
            Reference? transformationReference = null;
            
            // NOTE: This dictionary stores the top and bottom faces of the floor and the roof.

            var firstAndLastFacesDictionary = new Dictionary<Reference, Face?>();

            var centroids = element.GetBiggestSolidCentroid();

            switch (element)
            {
                case HostObject floor when floor is CeilingAndFloor or RoofBase:

                    // INFO: Get the first and last face of a floor or roof.

                    var tfRef = HostObjectUtils.GetTopFaces(floor).FirstOrDefault();
                    var bfRef = HostObjectUtils.GetBottomFaces(floor).FirstOrDefault();
                    var tfFace = floor.GetGeometryObjectFromReference(tfRef) as Face;
                    var bfFace =  floor.GetGeometryObjectFromReference(bfRef) as Face;
                    
                    // INFO: Add the first and last face of a floor or roof to the dictionary.

                    firstAndLastFacesDictionary.Add(tfRef, tfFace);
                    firstAndLastFacesDictionary.Add(bfRef, bfFace);
                    break;

                case Wall wall:

                    // INFO: Get the interior and exterior faces of a wall.

                    var side1Reference = HostObjectUtils.GetSideFaces(wall, ShellLayerType.Exterior).FirstOrDefault();
                    var side2Reference = HostObjectUtils.GetSideFaces(wall, ShellLayerType.Interior).FirstOrDefault();
                    var side1Face = wall.GetGeometryObjectFromReference(side1Reference) as Face;
                    var side2Face = wall.GetGeometryObjectFromReference(side2Reference) as Face;

                    // INFO: Add the interior and exterior faces of a wall to the dictionary.

                    firstAndLastFacesDictionary.Add(side1Reference, side1Face);
                    firstAndLastFacesDictionary.Add(side2Reference, side2Face);
                    break;

                case Part part:

                    var options = new Options
                        { DetailLevel = ViewDetailLevel.Fine, ComputeReferences = true };
                    var geometryElement = part.get_Geometry(options);

                    var distance = double.MaxValue;

                    var breakFlag = false;
                    
                    foreach (var geoObj in geometryElement)
                    {
                        if (geoObj is not Solid solid)
                            continue;

                        // INFO: Order the faces by the area (descending).

                        foreach (var face in solid.Faces.OfType<Face>().OrderByDescending(f => f.Area).Take(2))
                        {
                            var normal = GeometryUtils.GetNormalByReferencePoint(face, centroids);
                            // A normal that matches the picked face's normal within 0.0001 ends
                            // the search across all solids of the part.
                            var flag = (normal?.IsAlmostEqualTo(firstFaceNormal, 0.0001)) == true;

                            if (flag)
                            {
                                transformationFace = face;
                                transformationNormal = normal;
                                transformationReference = face.Reference;
                                breakFlag = true;
                                break;
                            }

                            // When there is no exact match, the face whose normal is closest to
                            // the picked normal is kept. A null normal counts as distance 0 and so
                            // wins over any real distance.
                            var dTemp = normal?.Subtract(firstFaceNormal).DistanceTo(new XYZ(0, 0, 0)) ?? 0;
                        
                            if (!(dTemp < distance))
                                continue;

                            distance = dTemp;
                            transformationFace = face;
                            transformationNormal = normal;
                            transformationReference = face.Reference;
                        }

                        if (breakFlag)
                            break;
                    }

                    break;
            }

            if (firstAndLastFacesDictionary.Count > 0)
            {
                // INFO: Gets the face which direction is like the first one.
            
                var face = firstAndLastFacesDictionary
                    .OrderBy(d => d.Value == null
                        ? null
                        : GeometryUtils.GetNormalByReferencePoint(d.Value, centroids)
                            ?.Subtract(firstFaceNormal)
                            ?.DistanceTo(new XYZ(0d, 0d, 0d))).FirstOrDefault();

                transformationFace = face.Value;
                transformationNormal = GeometryUtils.GetNormalByReferencePoint(transformationFace, centroids);
                transformationReference = face.Key;
            }

            if (transformationFace == null || transformationReference == null || transformationNormal == null)
                continue;
            
            // Rounding to 4 decimals removes tiny noise from the normal before it is used to build
            // the sketch plane and the reference plane.
            var x = Math.Round(transformationNormal.X, 4);
            var y = Math.Round(transformationNormal.Y, 4);
            var z = Math.Round(transformationNormal.Z, 4);

            transformationNormal = new XYZ(x, y, z);

            // NOTE: Get the hatch lines of the face of this roof or floor.

            var hatchGroups = GetHatchData(
                doc,
                transformationNormal, 
                transformationFace.MaterialElementId, 
                transformationReference);

            var refPlanesIds = new HashSet<ElementId>();

            XYZ? moveDirection = null;

            // INFO: Create an RefPlane and Move it to the perpendicular hatch line.

            foreach (var hatchLine in hatchGroups)
            {
                if (hatchLine.Direction.IsAlmostEqualTo(XYZ.Zero))
                    continue;

                // First tries a pattern line of the picked face that runs parallel or
                // anti-parallel to this hatch line. Failing that, it falls back to any line lying
                // in the same plane.
                var perpendicularLine = firstFaceHatchGroups.Where(h =>
                    h.Direction.IsAlmostEqualTo(hatchLine.Direction) 
                    || h.Direction.Negate().IsAlmostEqualTo(hatchLine.Direction)).FirstOrDefault();

                perpendicularLine ??= firstFaceHatchGroups.Where(h =>
                    h.Direction.IsAtTheSamePlane(hatchLine.Direction)).FirstOrDefault();

                if (perpendicularLine == null)
                    continue;
                
                try
                {
                    // INFO: Create an Reference Plane to use as an placeholder to get the reference.

                    ReferencePlane? refPlane = null;
                    using (var t = new Transaction(doc, "Create RefPlane"))
                    {
                        t.Start();
                        // The reference plane is built through the hatch line point along the
                        // hatch direction, with the face normal as its cut vector. Its face can
                        // then be aligned to the hatch line.
                        refPlane = doc.Create
                            .NewReferencePlane(hatchLine.Point.Add(hatchLine.Direction.Multiply(3)), hatchLine.Point, transformationNormal.Multiply(3), doc.ActiveView);
                        refPlane.Name = $"{"ref"}_{Guid.NewGuid()}";
                        refPlanesIds.Add(refPlane.Id);
                        t.Commit();
                    }
                    
                    // A stable representation of the form "<uniqueId>:0:SURFACE" resolves to the
                    // plane's surface reference. NewAlignment needs that reference rather than the
                    // element.
                    var referenceString = $"{refPlane.UniqueId}:0:{"SURFACE"}";
                    var reference = Reference.ParseFromStableRepresentation(doc, referenceString);

                    // INFO: Align the placeholder to the peprendicular line direction, so in the next interation we have the right reference.
                    // NOTE: Revit native Align function only accepts a reference that represents to a line or plane, so this is a strategy to make this work.
                    using (var tr = new Transaction(doc, "align2RefPlane"))
                    {
                        tr.Start();
                        // Locks the placeholder plane to the hatch line so the move below carries
                        // the pattern.
                        doc.Create.NewAlignment(doc.ActiveView, reference, hatchLine.Reference);
                        tr.Commit();
                    }
                    
                    // INFO: Move the line to the direction of the first face.

                    using (var tr = new Transaction(doc, "Move Plane"))
                    {
                        tr.Start();
                        // Moving the plane, which is aligned to the hatch line, drags the hatch
                        // pattern with it. The move offset is the gap between the matching line
                        // points of the picked face and this face.
                        moveDirection = perpendicularLine.Point.Subtract(hatchLine.Point);
                        ElementTransformUtils.MoveElement(doc, refPlane.Id, moveDirection);
                        tr.Commit();

                        // Set only after a successful move. A failure on any line is logged and
                        // the loop goes on with the next hatch line.
                        transformed = true;
                    }
                }
                catch (Exception e)
                {
                    app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty,"Align Patterns", e.Message, e.StackTrace));
                }
            }

            // Each element counts at most once, however many of its hatch grids were moved.
            if (transformed)
                listService?.OperationsCountIncrement(1);

            // The placeholder planes are removed once per element after its moves.
            if (refPlanesIds.Count > 0) 
                GeometryUtils.DeleteElementsById(doc, refPlanesIds, true, false);
        }

        tg.Assimilate();
    }
    
    private static List<HatchLineGroup> GetHatchData(Document document, XYZ faceNormal, ElementId materialId, Reference faceReference)
    {
        var hatchGroups = new List<HatchLineGroup>();
        
        // NOTE: Get the material element, the fill pattern element of the surface foreground and the fill pattern of the material.

        var material = document.GetElement(materialId) as Material;
        var patternElement = material == null ? null : document.GetElement(material.SurfaceForegroundPatternId) as FillPatternElement;

        if (patternElement == null)
            return hatchGroups;

        var pattern = patternElement.GetFillPattern();

        // NOTE: If the pattern is a solid fill or the target of the pattern fill is 0 (the target of a fill pattern can be set to either the model or drafting), return the empty list. 

        if (pattern.IsSolidFill || pattern.Target == FillPatternTarget.Drafting)
            return hatchGroups;

        // NOTE: We need to differentiate from two patterns that could have the same major (starts with 0 at zAxis) and minor (starts with 1 at zAxis) axis direction.

        var gridCount = pattern.GridCount;

        var hatchBaseReference = faceReference.ConvertToStableRepresentation(document);

        using var transaction = new Transaction(document, "Extract Hatch Data");
        
        // When called inside an open transaction the document is already modifiable, so a second
        // transaction is not started. The sub-transactions below then run inside the caller's
        // transaction.
        if (!document.IsModifiable) 
            transaction.Start();

        for (var i = 0; i < gridCount; i++)
        {
            // NOTE: Array to store the major (0), minor (1) or both hatch lines.

            var refs = new ReferenceArray(); 

            for (var j = 0; j < 2; j++)
            {
                // Stable hatch references are suffixed with an index; for grid i the two
                // candidates are i+1 and i+1+2*gridCount. With gridCount 2 and i 0, that gives
                // "/1" and "/5".
                var localNormId = i + 1 + j * gridCount * 2;
                var hatchRef = hatchBaseReference + $"/{localNormId}";

                Reference? hatchLineReference = null;

                try
                {
                    hatchLineReference = Reference.ParseFromStableRepresentation(document, hatchRef);
                }
                catch { }
                
                if (hatchLineReference != null)
                    refs.Append(hatchLineReference);
            }

            // A dimension needs at least two references, so a grid with fewer than two parsed
            // hatch lines yields no group.
            if (refs.Size <= 1)
                continue;

            // Everything created for this grid (sketch plane, dimension, move) lives in this
            // sub-transaction and is rolled back below. Only the references, point and direction
            // read from it are kept.
            using var st = new SubTransaction(document);
            
            st.Start();

            // NOTE: Create the plane based on the normal and origin of the view.
            
            var plane = Plane.CreateByNormalAndOrigin(faceNormal, document.ActiveView.Origin);
            var sketchPlane = SketchPlane.Create(document, plane);

            // NOTE: Set the plane to the sketch plane of the current view.
            
            document.ActiveView.SketchPlane = sketchPlane;

            // NOTE: The dimension must be perpendicular to their originaal hatch line:
            // NOTE: If it's aligned to Y, calculate the cross product of the faceNormal and BasisX.
            // NOTE: If it's aligned to -Y, calculate the negative cross product of the faceNormal and BasisX.
            // NOTE: If it's aligned to a custom direction, calculate the cross product of the faceNormal and BasisY.

            XYZ lineDirection;
            
            // Crossing a normal with itself or its negation gives a zero vector. So for a normal
            // along ±Y the cross is taken with BasisX instead of BasisY.
            if (faceNormal.IsAlmostEqualTo(XYZ.BasisY))
            {
                lineDirection = faceNormal.CrossProduct(XYZ.BasisX);
            }
            else if (faceNormal.IsAlmostEqualTo(XYZ.BasisY.Negate()))
            {
                lineDirection = faceNormal.CrossProduct(XYZ.BasisX).Negate();
            }
            else
            {
                lineDirection = faceNormal.CrossProduct(XYZ.BasisY);
            }

            // NOTE: Creating dimensions to calculate the direction of the hatch lines, could bring us some problems like:
            // NOTE: 1) It does not work with non-glued roofs or floors (Revit native elements) because it creates the dimensions based on the vertical projection of the faceNormal.
            // NOTE: 2) It could be that this strategy could be the one the brings performance issues in the future, but for now it looks good.
            
            var dimension = document.Create.NewDimension(
                document.ActiveView,
                Line.CreateBound(XYZ.Zero, (XYZ.Zero.Add(lineDirection)).Multiply(10)), 
                refs);
            
            // NOTE: The dimension is created in the world coordinate system, so we need to match it to be in the same place of the hatch lines.

            ElementTransformUtils.MoveElement(document, dimension.Id, new XYZ(0.1, 0.1, 0.1));
            
            // NOTE: If the first reference could be used to align, so we don't need to return the second one.

            var firstReference = dimension.References[0];
            
            var dimensionDirection = (dimension.Curve as Line)?.Direction;
            // The dimension runs across the hatch lines. Crossing its direction with the face
            // normal therefore gives the direction of the hatch lines themselves, in the face
            // plane.
            var dimensionDirectionNormalized = dimensionDirection?.CrossProduct(faceNormal)?.Normalize();
            // The dimension origin sits at the middle of its line, so stepping back half the
            // measured value along its direction gives the point where the dimension starts.
            var dimensionHalfPoint = dimension.Origin.Subtract(dimensionDirection?.Multiply(dimension.Value!.Value / 2));

            hatchGroups.Add(new HatchLineGroup(i, firstReference, dimensionHalfPoint, dimensionDirectionNormalized));

            st.RollBack();
        }

        return hatchGroups;
    }
}
