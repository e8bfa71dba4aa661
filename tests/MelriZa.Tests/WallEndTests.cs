/*
 * Tests the covers made for loose wall ends, and the shortening of an arc wall. AddLAndFinishType
 * builds an L of two 200 mm walls whose outer ends stay unjoined, plus a 20 mm wall type for the
 * covers, and CoversOf later finds the covers by that type. One test covers the loose ends of the
 * listed walls and checks each cover's bounding box in millimetres. Another cancels the picking
 * mode and expects no cover and an unchanged view, and the last trims 500 mm off an arc wall's
 * end.
 */
using Autodesk.Revit.DB;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Extensions;
using MelriZa.Model.Tree.Items;
using Xunit;

namespace MelriZa.Tests;

public class WallEndTests
{
    private const double Mm = 1 / 304.8;

    /// <summary>Two walls meeting in an L (loose at (0,0) and at (4 m, 3 m)) and a 20 mm finish wall type.</summary>
    private static (List<Wall> walls, WallType finishType) AddLAndFinishType(TestModel model)
    {
        using var transaction = new Transaction(model.Document, "L");
        transaction.Start();
        // b is the shared corner, so the loose ends are a and c.
        XYZ a = XYZ.Zero, b = new XYZ(4000 * Mm, 0, 0), c = new XYZ(4000 * Mm, 3000 * Mm, 0);
        var walls = new[] { (a, b), (b, c) }
            .Select(p => Wall.Create(model.Document, Line.CreateBound(p.Item1, p.Item2), model.WallType.Id, model.Level.Id, 3000 * Mm, 0, false, false)).ToList();
        var finishType = new WallType(model.Document, "Finish 20", WallKind.Basic, 20 * Mm);
        transaction.Commit();
        return (walls, finishType);
    }

    private static List<Wall> CoversOf(TestModel model, WallType finishType) =>
        new FilteredElementCollector(model.Document).OfClass(typeof(Wall)).Cast<Wall>().Where(w => w.WallType.Id == finishType.Id).ToList();

    [Fact]
    public void CoversCloseTheLooseEndsOfTheCheckedWalls()
    {
        var model = new TestModel();
        var (walls, finishType) = AddLAndFinishType(model);
        var items = walls.Select(w => w.CreateItem<ElementItem>()).ToList();

        // CreateFinishInWallEndsFunction, filtering: the operation comes from the loose-walls listing service.
        var operation = model.App.OperationInitializer.InitializeHostOperation<IWallEndOperation<ElementItem>, ElementItem>();
        // The cover type is named as the listing shows it, family name then type name.
        operation.CreateCoverWallByFiltering(items, "Basic Wall / Finish 20", false, null);

        List<Wall> covers = CoversOf(model, finishType);
        Assert.Equal(2, covers.Count);
        // Each cover spans the 200 mm end face, its 20 mm body set into the wall behind that face, as high as the wall.
        var boxes = covers.Select(w => w.get_BoundingBox(null)).OrderBy(b => b.Min.X).ToList();
        // The first wall runs along X from the origin and is 200 mm wide, so its end face spans Y
        // −100 to 100, and the cover reaches 20 mm into the wall, X 0 to 20.
        AssertBox(boxes[0], new XYZ(0, -100, 0), new XYZ(20, 100, 3000));
        // The second wall ends at (4000, 3000), with its end face spanning X 3900 to 4100; its
        // cover fills Y 2980 to 3000.
        AssertBox(boxes[1], new XYZ(3900, 2980, 0), new XYZ(4100, 3000, 3000));
    }

    [Fact]
    public void CancellingThePickCreatesNoCoverAndRestoresTheView()
    {
        var model = new TestModel();
        var (_, finishType) = AddLAndFinishType(model);
        View view = model.Document.ActiveView;
        ElementId walls = Category.GetCategory(model.Document, BuiltInCategory.OST_Walls).Id;
        PartsVisibility partsBefore = view.PartsVisibility;

        // Picking mode; the user presses Esc instead of picking end faces.
        var operation = model.App.OperationInitializer.InitializeHostOperation<IWallEndOperation<ElementItem>, ElementItem>();
        operation.CreateCoverWallByPicking("Basic Wall / Finish 20", null);

        Assert.Empty(CoversOf(model, finishType));
        // Exactly one request to focus the viewport, made for the pick.
        Assert.Equal(1, ((TestStateManager)model.App.StateManager).FocusRequests);
        // Parts visibility and the walls' transparency match their values before the operation, so
        // the view changes made for picking were undone.
        Assert.Equal(partsBefore, view.PartsVisibility);
        Assert.Equal(0, view.GetCategoryOverrides(walls).Transparency);
    }

    private static void AssertBox(BoundingBoxXYZ box, XYZ minMm, XYZ maxMm)
    {
        // On failure, the message gives the actual corner converted back to millimetres.
        Assert.True(box.Min.IsAlmostEqualTo(minMm.Multiply(Mm)), $"min {box.Min.Multiply(304.8)}");
        Assert.True(box.Max.IsAlmostEqualTo(maxMm.Multiply(Mm)), $"max {box.Max.Multiply(304.8)}");
    }

    [Fact]
    public void ReducingAnArcWallTrimsTheGivenLength()
    {
        var model = new TestModel();
        Wall wall;
        using (var t = new Transaction(model.Document, "Arc wall"))
        {
            t.Start();
            // A quarter arc of 5000 mm radius, length 2π × 5000 / 4 ≈ 7854 mm.
            wall = Wall.Create(model.Document, Arc.Create(XYZ.Zero, 5000 * Mm, 0, Math.PI / 2, XYZ.BasisX, XYZ.BasisY), model.WallType.Id, model.Level.Id, 3000 * Mm, 0, false, false);
            t.Commit();
        }
        double before = ((LocationCurve)wall.Location).Curve.Length;

        // Trims end 1, so the expected length is about 7854 − 500 = 7354 mm, checked to six
        // places.
        MelriZa.Utils.GeometryUtils.ReduceAtEnd(wall, 1, 500 * Mm);

        Assert.Equal(before - 500 * Mm, ((LocationCurve)wall.Location).Curve.Length, 6);
    }
}
