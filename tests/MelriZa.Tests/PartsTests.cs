/*
 * Tests of the parts operations on wall parts: dividing and excluding by a ceiling, by an offset
 * and by picked faces, raising top faces, merging pieces, and listing part materials.
 * ModelWithWallParts gives every wall three layered parts, Data fills the component's settings,
 * and Operation takes the host operation from the app. Picked faces are queued on the UI
 * document's selection before a picking operation runs, and an empty queue reads as a cancelled
 * pick. The walls are 3000 mm high, so the divisions come out in the heights asserted below.
 */
using Autodesk.Revit.DB;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Enums.MainStructure;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Factory;
using MelriZa.Model.Dtos.Features.EditionOperation;
using MelriZa.Model.Tree.Items;
using MelriZa.Resources.Strings;
using Xunit;

namespace MelriZa.Tests;

public class PartsTests
{
    private const double Mm = 1 / 304.8;

    /// <summary>Four walls of plaster, brick and plaster (20, 160, 20 mm) drawn clockwise round a 5 m by 4 m room, with their parts.</summary>
    private static (TestModel model, List<Wall> walls) ModelWithWallParts()
    {
        var model = new TestModel();
        Document doc = model.Document;
        using (var t = new Transaction(doc, "Types"))
        {
            t.Start();
            var plaster = new Material(doc, "Plaster");
            var brick = new Material(doc, "Brick");
            // The layers add up to 20 + 160 + 20 = 200 mm, the thickness that the 100 mm
            // half-widths elsewhere rely on.
            var structure = new CompoundStructure(new List<CompoundStructureLayer>
            {
                new(20 * Mm, MaterialFunctionAssignment.Finish1, plaster.Id),
                new(160 * Mm, MaterialFunctionAssignment.Structure, brick.Id),
                new(20 * Mm, MaterialFunctionAssignment.Finish1, plaster.Id),
            }, 1, 1);
            // The compound structure is set on the shared wall type before the walls are drawn, so
            // every wall uses it.
            model.WallType.SetCompoundStructure(structure);
            t.Commit();
        }
        // Four corner points give the four walls of the loop, with their centre lines on the
        // rectangle's edges.
        List<Wall> walls = model.AddWalls(new XYZ(0, 0, 0), new XYZ(0, 4000 * Mm, 0), new XYZ(5000 * Mm, 4000 * Mm, 0), new XYZ(5000 * Mm, 0, 0));
        using (var t = new Transaction(doc, "Parts"))
        {
            t.Start();
            // One call makes the parts of all four walls, one per layer.
            PartUtils.CreateParts(doc, walls.Select(w => w.Id).ToList());
            t.Commit();
        }
        return (model, walls);
    }

    /// <summary>The parts component's data as SetInitialValues and SetCollections leave it, with the offset typed in millimetres.</summary>
    private static PartsEditionData Data(TestModel model, Edition edition, double offsetMm = 0)
    {
        // Local materials are refreshed first so that ReplacementMaterialName below can read their
        // names.
        model.App.Retriever.UpdateLocalMaterials();
        return new PartsEditionData
        {
            Edition = edition,
            DividingEdgeMode = DividingEdgeMode.InferiorAbove,
            OperationMode = PartsOperationMode.Exclusion,
            SelectionMode = RetrievalMode.Filtering,
            LocationMode = LocationMode.Top,
            OffsetParam = ParamsFactory.CreateMillimeterParam(model.App.Retriever, offsetMm),
            PartMaterialName = GeneralStrings.Material_AllMaterials,
            ReplacementMaterialName = model.App.Retriever.GetLocalMaterialNames().FirstOrDefault(),
        };
    }

    private static IPartsOperation<ElementItem> Operation(TestModel model) =>
        model.App.OperationInitializer.InitializeHostOperation<IPartsOperation<ElementItem>, ElementItem>();

    private static List<Part> Parts(Document doc) => new FilteredElementCollector(doc).OfClass(typeof(Part)).Cast<Part>().ToList();

    [Fact]
    public void ExcludesTheFinishPartsAboveACeiling()
    {
        var (model, walls) = ModelWithWallParts();
        Document doc = model.Document;
        Ceiling ceiling;
        using (var t = new Transaction(doc, "Ceiling"))
        {
            t.Start();
            // The ceiling reaches into the inner plaster: its edges lie 90 mm inside the wall centre lines.
            double a = 90 * Mm, x = 5000 * Mm - a, y = 4000 * Mm - a;
            var corners = new[] { new XYZ(a, a, 0), new XYZ(x, a, 0), new XYZ(x, y, 0), new XYZ(a, y, 0) };
            var loop = CurveLoop.Create(corners.Select((p, i) => (Curve)Line.CreateBound(p, corners[(i + 1) % 4])).ToList());
            ceiling = Ceiling.Create(doc, new List<CurveLoop> { loop }, new CeilingType(doc, "Ceiling 20", 20 * Mm).Id, model.Level.Id);
            // At 2700 mm with the 20 mm type, the ceiling's underside is at 2680, where the kept
            // pieces end.
            ceiling.get_Parameter(BuiltInParameter.CEILING_HEIGHTABOVELEVEL_PARAM).Set(2700 * Mm);
            t.Commit();
        }
        var operation = Operation(model);
        var data = Data(model, Edition.EditByDividingElements);

        // One listed item for the ceiling, with the parts it cuts as its children.
        var listed = operation.SetDivisionGroupsForDividingElements(false, new[] { ceiling.CreateItem<ElementItem>() }, data, null);
        // Every child is checked, so the division applies to all of them.
        listed.SelectMany(i => i.Children).ToList().ForEach(c => c.IsChecked = true);
        var result = operation.DivideAndExcludePartsByDividingElements(listed, data, out bool hasFailed, null);

        Assert.False(hasFailed);
        Assert.Equal(4, listed.Single().Children.Count);
        List<Part> excluded = Parts(doc).Where(p => p.Excluded).ToList();
        // With LocationMode.Top and Exclusion, one piece of each of the four inner plaster parts
        // is excluded.
        Assert.Equal(4, excluded.Count);
        // What stays of each divided part is its piece under the ceiling, whose underside is at 2680 mm.
        var kept = Parts(doc).Where(p => !p.Excluded && excluded.Any(e => e.GetSourceElementIds().Single().HostElementId == p.GetSourceElementIds().Single().HostElementId)).ToList();
        Assert.Equal(4, kept.Count);
        Assert.All(kept, p => Assert.Equal(2680 * Mm, p.get_BoundingBox(null).Max.Z, 6));
        // Sorted on both sides, because only the set of ids is checked.
        Assert.Equal(kept.Select(p => p.Id.Value).Order(), result.Single().Children.Select(c => c.IdValue).Order());
    }

    /// <summary>The inner plaster part of each wall (the last layer's part).</summary>
    private static List<Part> InnerParts(Document doc, IEnumerable<Wall> walls) =>
        walls.Select(w => doc.GetElement(PartUtils.GetAssociatedParts(doc, w.Id, false, false).Last()) as Part).ToList();

    [Fact]
    public void DividesTheCheckedPartsAtAnOffsetFromTheirBase()
    {
        var (model, walls) = ModelWithWallParts();
        Document doc = model.Document;
        List<Part> parts = InnerParts(doc, walls.Take(2));
        var data = Data(model, Edition.EditByMaterial, 1000);
        // Division mode cuts without excluding anything.
        data.OperationMode = PartsOperationMode.Division;

        var result = Operation(model).DivideAndExcludePartsByOffset(parts.Select(p => p.CreateItem<ElementItem>()).ToList(), data, out bool hasFailed, null);

        Assert.False(hasFailed);
        Assert.DoesNotContain(Parts(doc), p => p.Excluded);
        // Two parts, each cut in two: 4 pieces.
        Assert.Equal(4, result.Count);
        var pieces = result.Select(i => (Part)doc.GetElement(new ElementId(i.IdValue))).ToList();
        Assert.All(parts, p => Assert.Equal(2, pieces.Count(n => n.GetSourceElementIds().Single().HostElementId == p.Id)));
        // The cut lies 1000 mm above the base of the 3000 mm parts, so each part gives a 0–1000
        // piece and a 1000–3000 piece.
        Assert.Equal(new[] { 0.0, 0.0, 1000.0, 1000.0 }, pieces.Select(n => Math.Round(n.get_BoundingBox(null).Min.Z / Mm)).Order());
        Assert.Equal(new[] { 1000.0, 1000.0, 3000.0, 3000.0 }, pieces.Select(n => Math.Round(n.get_BoundingBox(null).Max.Z / Mm)).Order());
    }

    [Fact]
    public void DividesEachPickedPartAtAnOffsetFromThePickedFaceAndExcludesOnePiece()
    {
        var (model, walls) = ModelWithWallParts();
        Document doc = model.Document;
        List<Part> parts = InnerParts(doc, walls.Take(2));
        // The user picks the top face of each part.
        var options = new Options { ComputeReferences = true };
        // ComputeReferences must be on for the face to carry a Reference; Single expects exactly
        // one face pointing up (normal Z above 0.9).
        var tops = parts.Select(p => p.get_Geometry(options).OfType<Solid>().Single().Faces.OfType<PlanarFace>().Single(f => f.FaceNormal.Z > 0.9).Reference).ToList();
        // Both faces go into one queued pick, read by a single PickObjects call.
        model.App.GetUIDocument().Selection.Picks.Enqueue(tops);

        // Measured from the picked top face: 3000 − 1000 = 2000.
        var result = Operation(model).DivideAndExcludePartsByPicking(Data(model, Edition.EditByMaterial, 1000), out bool hasFailed, null);

        Assert.False(hasFailed);
        // One piece excluded for each picked part.
        Assert.Equal(2, Parts(doc).Count(p => p.Excluded));
        Assert.Equal(2, result.Count);
        var kept = result.Select(i => (Part)doc.GetElement(new ElementId(i.IdValue))).ToList();
        Assert.All(kept, k => Assert.False(k.Excluded));
        // The kept pieces come back in the order their parts were picked.
        Assert.Equal(parts.Select(p => p.Id), kept.Select(k => k.GetSourceElementIds().Single().HostElementId));
        // The cut lies 1000 mm under the top, at 2000 mm, whichever piece was kept.
        Assert.All(kept, k => Assert.Contains(2000.0, new[] { Math.Round(k.get_BoundingBox(null).Min.Z / Mm), Math.Round(k.get_BoundingBox(null).Max.Z / Mm) }));
    }

    [Fact]
    public void ExcludesThePiecesUnderTheOffsetWhenLocatedAtTheBase()
    {
        var (model, walls) = ModelWithWallParts();
        Document doc = model.Document;
        List<Part> parts = InnerParts(doc, walls.Take(2));
        var data = Data(model, Edition.EditByMaterial, 1000);
        data.LocationMode = LocationMode.Base;

        var result = Operation(model).DivideAndExcludePartsByOffset(parts.Select(p => p.CreateItem<ElementItem>()).ToList(), data, out _, null);

        Assert.Equal(2, Parts(doc).Count(p => p.Excluded));
        // With LocationMode.Base, the 0–1000 pieces are excluded and each kept piece spans
        // 1000–3000.
        Assert.All(result.Select(i => ((Part)doc.GetElement(new ElementId(i.IdValue))).get_BoundingBox(null)),
            b => Assert.Equal((1000.0, 3000.0), (Math.Round(b.Min.Z / Mm), Math.Round(b.Max.Z / Mm))));
    }

    [Fact]
    public void RaisesTheTopFacesOfTheCheckedPartsAndOfThePickedFaces()
    {
        var (model, walls) = ModelWithWallParts();
        Document doc = model.Document;
        List<Part> parts = InnerParts(doc, walls);
        var operation = Operation(model);
        var options = new Options { ComputeReferences = true };
        PlanarFace Top(Part p) => p.get_Geometry(options).OfType<Solid>().Single().Faces.OfType<PlanarFace>().Single(f => f.FaceNormal.Z > 0.9);
        double TopOf(Part p) => Math.Round(p.get_BoundingBox(null).Max.Z / Mm);

        // The first two parts are raised by 500 mm, so their tops go from 3000 to 3500.
        operation.OffsetPartsFaces(parts.Take(2).Select(p => p.CreateItem<ElementItem>()).ToList(), Data(model, Edition.EditByMaterial, 500), null);
        model.App.GetUIDocument().Selection.Picks.Enqueue(new[] { Top(parts[2]).Reference });
        // The picked third part is raised by 200 to 3200; the fourth is untouched and stays at
        // 3000.
        var picked = operation.OffsetPartsFacesByPicking(Data(model, Edition.EditByMaterial, 200), null);

        Assert.Equal(new[] { 3500.0, 3500.0, 3200.0, 3000.0 }, parts.Select(TopOf));
        Assert.Equal(parts[2].Id.Value, picked.Single().IdValue);
    }

    [Fact]
    public void MergesTheCheckedPiecesAndThePickedOnesButNothingWhenTheUserPicksNothing()
    {
        var (model, walls) = ModelWithWallParts();
        Document doc = model.Document;
        List<Part> parts = InnerParts(doc, walls.Take(2));
        var operation = Operation(model);
        var division = Data(model, Edition.EditByMaterial, 1000);
        division.OperationMode = PartsOperationMode.Division;
        var pieces = operation.DivideAndExcludePartsByOffset(parts.Select(p => p.CreateItem<ElementItem>()).ToList(), division, out _, null);
        // Counts only parts that report a bounding box.
        List<Part> Visible() => Parts(doc).Where(p => p.get_BoundingBox(null) is not null).ToList();
        Assert.Equal(4, Visible().Count(p => parts.Any(o => p.GetSourceElementIds().Single().HostElementId == o.Id)));

        int before = Parts(doc).Count;
        // With nothing queued, the pick is cancelled; the merge reports false and the part count
        // does not change.
        Assert.False(operation.MergePartsByPicking(null));
        Assert.Equal(before, Parts(doc).Count);
        // The test expects the first two pieces returned to belong to one wall and the last two to
        // the other.
        Assert.True(operation.MergePartsByFiltering(pieces.Take(2).ToList(), null));
        var options = new Options { ComputeReferences = true };
        // Any planar face of each remaining piece will do; both go into one pick.
        model.App.GetUIDocument().Selection.Picks.Enqueue(pieces.Skip(2).Select(i => ((Part)doc.GetElement(new ElementId(i.IdValue))).get_Geometry(options).OfType<Solid>().Single().Faces.OfType<PlanarFace>().First().Reference).ToList());
        Assert.True(operation.MergePartsByPicking(null));

        // Each wall's plaster is whole again: one part from 0 to 3000 mm made of its two pieces.
        Assert.Equal(before + 2, Parts(doc).Count);
        // A merged part has two source elements, one for each piece.
        var merged = Visible().Where(p => p.GetSourceElementIds().Count == 2).ToList();
        Assert.Equal(2, merged.Count);
        Assert.All(merged, m => Assert.Equal((0.0, 3000.0), (Math.Round(m.get_BoundingBox(null).Min.Z / Mm), Math.Round(m.get_BoundingBox(null).Max.Z / Mm))));
    }

    [Fact]
    public void APartWithNoMaterialIsSkippedInThePartMaterials()
    {
        var (model, _) = ModelWithWallParts();
        Document doc = model.Document;
        using (var t = new Transaction(doc, "No material"))
        {
            t.Start();
            // Clearing the material id leaves one part with no material.
            Parts(doc).First().get_Parameter(BuiltInParameter.DPART_MATERIAL_ID_PARAM).Set(ElementId.InvalidElementId);
            t.Commit();
        }
        model.App.Retriever.UpdateInstancedLocalPartMaterials();
        // The set comparison ignores order, and the part with no material adds no name.
        Assert.Equal(new HashSet<string> { "Brick", "Plaster" }, model.App.Retriever.GetInstancedPartMaterialNames());
    }
}
