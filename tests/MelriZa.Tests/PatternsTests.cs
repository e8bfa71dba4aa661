/*
 * Checks that aligning surface patterns shifts the tile grids of the listed walls so that their
 * lines meet those of a picked face. The test gives a wall type a finish layer with a 300 mm
 * square tile pattern. It places four walls whose grids start out of line and queues a pick of the
 * first wall's exterior face. It then runs the patterns operation over the first three walls and
 * measures each wall's grid lines against the picked face. The fourth wall is left out to show
 * that unlisted walls keep their tiles, and no reference planes may remain afterwards.
 */
using Autodesk.Revit.DB;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Extensions;
using MelriZa.Model.Tree.Items;
using Xunit;

namespace MelriZa.Tests;

public class PatternsTests
{
    /// <summary>
    /// Millimetres in feet, the document's length unit: 300 * Mm is one tile edge, about 0.984 ft.
    /// </summary>
    private const double Mm = 1 / 304.8;

    [Fact]
    public void AlignsTheTilesOfTheListedWallsToThoseOfThePickedFace()
    {
        var model = new TestModel();
        Document doc = model.Document;
        using (var t = new Transaction(doc, "Tiles"))
        {
            t.Start();
            // 300 mm square tiles on the exterior layer.
            var grids = new[] { 0.0, Math.PI / 2 }.Select(a => new FillGrid { Angle = a, Offset = 300 * Mm }).ToList();
            var tiles = new Material(doc, "Tiles") { SurfaceForegroundPatternId = new FillPatternElement(doc, "Tile 300", new FillPattern(FillPatternTarget.Model, grids)).Id };
            model.WallType.SetCompoundStructure(new CompoundStructure(new List<CompoundStructureLayer>
            {
                new(20 * Mm, MaterialFunctionAssignment.Finish1, tiles.Id),
                new(180 * Mm, MaterialFunctionAssignment.Structure, new Material(doc, "Brick").Id),
            }, 1));
            t.Commit();
        }
        // Four walls in a row, their exterior faces towards +Y, 4150 mm apart and each 70 mm higher than the last
        // (neither a whole number of tiles).
        List<Wall> walls = Enumerable.Range(0, 4).SelectMany(i => model.AddWalls(new XYZ(i * 4150 * Mm, 0, 0), new XYZ((i * 4150 + 3000) * Mm, 0, 0)).Take(1)).ToList();
        using (var t = new Transaction(doc, "Offsets"))
        {
            t.Start();
            for (int i = 1; i < 4; i++) walls[i].get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).Set(i * 70 * Mm);
            t.Commit();
        }
        Reference Exterior(Wall w) => HostObjectUtils.GetSideFaces(w, ShellLayerType.Exterior).First();
        // How far the lines of each grid (level ones, then upright ones) lie from the picked wall's, across them, in tiles.
        double[] Misfit(Wall w) => new[] { (1, XYZ.BasisZ), (2, XYZ.BasisX) }.Select(((int n, XYZ across) grid) =>
        {
            // The suffix picks grid n of the face's pattern, so GlobalPoint is a point on one of
            // that grid's lines on this wall; the same suffix is added to the picked wall's face
            // below.
            Reference mine = Reference.ParseFromStableRepresentation(doc, Exterior(w).ConvertToStableRepresentation(doc) + $"/{grid.n}");
            Reference theirs = Reference.ParseFromStableRepresentation(doc, Exterior(walls[0]).ConvertToStableRepresentation(doc) + $"/{grid.n}");
            double tiles = mine.GlobalPoint.Subtract(theirs.GlobalPoint).DotProduct(grid.across) / (300 * Mm);
            // Distance to the nearest whole tile, so 13.833 gives 0.167 and any whole number of
            // tiles gives 0. Rounding to six places absorbs floating error, so the exact 0.0
            // comparisons below work.
            return Math.Round(Math.Abs(tiles - Math.Round(tiles)), 6);
        }).ToArray();
        // Precondition: before the operation no compared wall lines up on either grid, so later
        // zeros can only come from AlignPatterns.
        Assert.All(walls.Skip(1), w => Assert.DoesNotContain(0.0, Misfit(w)));

        // Queues the answer to the face pick that the operation asks the user for.
        model.App.GetUIDocument().Selection.Picks.Enqueue(new[] { Exterior(walls[0]) });
        var operation = model.App.OperationInitializer.InitializeHostOperation<IPatternsOperation<ElementItem>, ElementItem>();
        // Lists the first three walls, including the picked one, whose misfit against itself is
        // zero.
        operation.AlignPatterns(walls.Take(3).Select(w => w.CreateItem<ElementItem>()).ToList(), null);

        Assert.Equal(new[] { 0.0, 0.0 }, Misfit(walls[1]));
        Assert.Equal(new[] { 0.0, 0.0 }, Misfit(walls[2]));
        // The unlisted fourth wall keeps its misfit on both grids.
        Assert.DoesNotContain(0.0, Misfit(walls[3]));
        // Any reference planes made during the alignment must be gone once it ends.
        Assert.Empty(new FilteredElementCollector(doc).OfClass(typeof(ReferencePlane)).Cast<Element>());
    }
}
