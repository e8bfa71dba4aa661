/*
 * Checks the wall and room creation operations of IWallsOperation on the in-memory model. They
 * cover walls on the axis between paired face lines taken from model lines, a CAD layer or a
 * picked point; walls on room separators or room boundaries; rooms from chosen walls; and model
 * lines converted into room separators. Each test builds geometry with the helpers at the foot of
 * the class, which take millimetres and scale by Mm, then gets the operation from
 * OperationInitializer and asserts on what it leaves in the document. WallsData gives the
 * component's data as its service sets it up, including the 80 to 250 mm width range that decides
 * which line pairs become walls. The last test checks, through CrossingCurvesInfo, that an arc is
 * trimmed by length before it is joined.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Enums;
using MelriZa.Enums.MainStructure;
using MelriZa.Enums.Modes;
using MelriZa.Factory;
using MelriZa.Extensions;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Dtos.Features.EditionOperation;
using MelriZa.Model.Dtos.Features.Listing;
using MelriZa.Model.Tree.Items;
using MelriZa.Resources.Strings;
using Xunit;

namespace MelriZa.Tests;

public class WallsCreationTests
{
    /// <summary>
    /// Feet per millimetre (1 ft = 304.8 mm).
    /// </summary>
    private const double Mm = 1 / 304.8;

    [Fact]
    public void WallsFromModelLinesFollowTheAxisOfEachPairAndBoundARoom()
    {
        var model = new TestModel();
        // The two faces of a 5 m by 4 m ring of 200 mm walls, drawn as model lines.
        AddModelLines(model, Edges(Rectangle(-100, -100, 5100, 4100)));
        // The outer loop (-100 to 5100 by -100 to 4100 mm) and the inner loop (100 to 4900 by 100
        // to 3900 mm) face each other 200 mm apart, inside the 80 to 250 mm width range. Each pair
        // therefore gives an axis on the 0 to 5000 by 0 to 4000 mm rectangle.
        AddModelLines(model, Edges(Rectangle(100, 100, 4900, 3900)));
        var items = model.App.Retriever.ModelLineItemsByFiltering<ElementItem>(GeneralStrings.LinesMode_ModelLines);
        var listing = new LinesListingData { LinesSourceName = GeneralStrings.LinesMode_ModelLines };
        var data = WallsData(model, SourceElements.Lines);
        // Rooms are to be made after the walls, and the type's function is to be adjusted. The
        // type is first set to Interior, so an Exterior result below can only come from that
        // adjustment.
        data.CreateRoomsAfterwards = true;
        data.AdjustWallTypeToFunction = true;
        using (var transaction = new Transaction(model.Document, "Interior type"))
        {
            transaction.Start();
            model.WallType.Function = WallFunction.Interior;
            transaction.Commit();
        }

        // As WallsCreationComponentCoreService.CreateWallsFromLinesFunction runs them.
        var operation = model.App.OperationInitializer.InitializeHostOperation<IWallsOperation<ElementItem>, ElementItem>();
        // The calls run in the component's order: walls, then rooms from those walls, then wall
        // functions from how the walls bound the rooms.
        var walls = operation.CreateObjectsFromLines(items, listing, data, out _, null);
        var rooms = operation.CreateRooms(walls, data, null);
        operation.SetWallFunctionsForRooms(rooms, null, null);

        var created = walls.Select(w => (Wall)model.Document.GetElement(new ElementId(w.IdValue))).ToList();
        Assert.Equal(4, created.Count);
        // The ring walls bound the room from outside: one exterior copy of the chosen type.
        var type = Assert.Single(created.Select(w => w.WallType).Distinct());
        Assert.Equal(WallFunction.Exterior, type.Function);
        Assert.NotEqual(model.WallType.Id, type.Id);
        // The copy keeps the original width, so only its function differs.
        Assert.Equal(model.WallType.Width, type.Width);
        Assert.All(created, w => Assert.Equal(3000 * Mm, w.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble(), 6));
        var room = (Room)model.Document.GetElement(new ElementId(Assert.Single(rooms).IdValue));
        // The room fills the 5000 x 4000 mm axis rectangle, 20 m² given here in square feet as Mm
        // * Mm. It is numbered with the prefix and a two-digit counter.
        Assert.Equal(5000 * Mm * 4000 * Mm, room.Area, 6);
        Assert.Equal(GeneralStrings.Value_Room + " 01", room.get_Parameter(BuiltInParameter.ROOM_NUMBER).AsString());
    }

    [Fact]
    public void WallsFromCheckedRoomLinesStandOnTheLinesAndReplaceThem()
    {
        var model = new TestModel();
        // Two rooms side by side, 3 m and 2 m wide, split by one separation line.
        var lines = AddSeparators(model, Edges(Rectangle(0, 0, 5000, 4000)).Append(Line.CreateBound(new XYZ(3000 * Mm, 0, 0), new XYZ(3000 * Mm, 4000 * Mm, 0))));
        var operation = model.App.OperationInitializer.InitializeHostOperation<IWallsOperation<ElementItem>, ElementItem>();
        // One item comes back per room, with the separators bounding it as children, so the line
        // at x = 3000 is listed under both rooms.
        var rooms = operation.RetrieveRoomSeparators(RoomItems(model), null);
        Assert.Equal(2, rooms.Count);
        var separators = rooms.SelectMany(r => r.Children).ToList();
        var data = WallsData(model, SourceElements.Rooms);
        // Centerline mode with no target side puts each wall's core centre line on its separator.
        data.CreationByRoomLinesMode = CreationByRoomLinesMode.Centerline;
        data.TargetSide = null;

        operation.MatchRoomLinesAndBoundaries(separators);
        var result = operation.CreateWallsFromRoomLines(rooms, data, false, null);

        var walls = result.SelectMany(r => r.Children).Select(w => (Wall)model.Document.GetElement(new ElementId(w.IdValue))).ToList();
        // There are seven walls. The 5000 mm bottom and top lines each split at x = 3000 into a
        // 3000 and a 2000 mm wall, plus the left, right and middle lines. The middle line shared
        // by both rooms yields one wall, not one per room.
        Assert.Equal(7, walls.Count);
        // Every separator a wall now stands on has been deleted.
        Assert.All(lines, l => Assert.False(l.IsValidObject));
        Assert.All(walls, w => Assert.Equal(model.WallType.Id, w.WallType.Id));
        Assert.All(walls, w => Assert.Equal((int)WallLocationLine.CoreCenterline, w.get_Parameter(BuiltInParameter.WALL_KEY_REF_PARAM).AsInteger()));
        // The total length is 2 x (5000 + 4000) + 4000 = 22000 mm: the outline plus the middle
        // line counted once, compared in mm to three decimal places.
        Assert.Equal(2 * (5000 + 4000) + 4000, walls.Sum(w => ((LocationCurve)w.Location).Curve.Length) / Mm, 3);
        Assert.Single(walls, w => IsVerticalAt((LocationCurve)w.Location, 3000));
    }

    [Fact]
    public void WallsOnTheInteriorSideOfRoomsKeepTheirFaceOnTheBoundary()
    {
        var model = new TestModel();
        // Two separate rooms: 0 to 5000 by 0 to 4000 mm, and 0 to 3000 by 6000 to 9000 mm.
        AddSeparators(model, Edges(Rectangle(0, 0, 5000, 4000)).Concat(Edges(Rectangle(0, 6000, 3000, 9000))));
        var operation = model.App.OperationInitializer.InitializeHostOperation<IWallsOperation<ElementItem>, ElementItem>();
        var data = WallsData(model, SourceElements.Rooms);
        data.TargetSide = TargetSide.Interior;

        // One item comes back per room, with that room's walls as children.
        var result = operation.CreateWallsFromRooms(RoomItems(model), data, null);

        Assert.Equal(2, result.Count);
        var walls = result.SelectMany(r => r.Children).Select(w => (Wall)model.Document.GetElement(new ElementId(w.IdValue))).ToList();
        Assert.Equal(8, walls.Count);
        // Each wall's centre line lies half the 200 mm width inside its room.
        Assert.Single(walls, w => IsVerticalAt((LocationCurve)w.Location, 100) && ((LocationCurve)w.Location).Curve.GetEndPoint(0).Y < 5000 * Mm);
        Assert.Single(walls, w => IsVerticalAt((LocationCurve)w.Location, 4900));
        Assert.Single(walls, w => IsVerticalAt((LocationCurve)w.Location, 2900));
    }

    [Fact]
    public void InPickingModeOnlyThePairAroundThePickedPointBecomesAWall()
    {
        var model = new TestModel();
        AddModelLines(model, [Line.CreateBound(XYZ.Zero, new XYZ(5000 * Mm, 0, 0)), Line.CreateBound(new XYZ(0, 200 * Mm, 0), new XYZ(5000 * Mm, 200 * Mm, 0))]);
        AddModelLines(model, [Line.CreateBound(new XYZ(0, 3000 * Mm, 0), new XYZ(5000 * Mm, 3000 * Mm, 0)), Line.CreateBound(new XYZ(0, 3200 * Mm, 0), new XYZ(5000 * Mm, 3200 * Mm, 0))]);
        var items = model.App.Retriever.ModelLineItemsByFiltering<ElementItem>(GeneralStrings.LinesMode_ModelLines);
        var data = WallsData(model, SourceElements.Lines);
        data.CreationByRetrievalMode = CreationByRetrievalMode.Picking;
        // Queues the point the next pick returns, which lies between the second pair.
        model.UIApplication.ActiveUIDocument.Selection.PickedPoints.Enqueue(new XYZ(2500 * Mm, 3100 * Mm, 0));

        var operation = model.App.OperationInitializer.InitializeHostOperation<IWallsOperation<ElementItem>, ElementItem>();
        var walls = operation.CreateObjectsFromLines(items, new LinesListingData { LinesSourceName = GeneralStrings.LinesMode_ModelLines }, data, out _, null);

        var curve = ((LocationCurve)model.Document.GetElement(new ElementId(Assert.Single(walls).IdValue)).Location).Curve;
        // The single wall's axis runs midway in the picked pair, at y = 3100 mm at both ends, and
        // the other pair makes no wall.
        Assert.Equal(3100 * Mm, curve.GetEndPoint(0).Y, 6);
        Assert.Equal(3100 * Mm, curve.GetEndPoint(1).Y, 6);
    }

    [Fact]
    public void WallsFromACadLayerUseOnlyThatLayersLines()
    {
        var model = new TestModel();
        using (var transaction = new Transaction(model.Document, "Import"))
        {
            transaction.Start();
            _ = new ImportInstance(model.Document, "plan.dwg", new Dictionary<string, IList<GeometryObject>>
            {
                ["A-WALL"] = [Line.CreateBound(XYZ.Zero, new XYZ(5000 * Mm, 0, 0)), Line.CreateBound(new XYZ(0, 200 * Mm, 0), new XYZ(5000 * Mm, 200 * Mm, 0))],
                ["A-ANNO"] = [Line.CreateBound(new XYZ(0, 3000 * Mm, 0), new XYZ(5000 * Mm, 3000 * Mm, 0)), Line.CreateBound(new XYZ(0, 3200 * Mm, 0), new XYZ(5000 * Mm, 3200 * Mm, 0))],
            }, Transform.Identity);
            transaction.Commit();
        }
        var layers = model.App.Retriever.GraphicStyleItemsByFiltering<ElementItem>("plan.dwg");
        var listing = new LinesListingData { LinesSourceName = "plan.dwg", IsCADMode = true };

        var operation = model.App.OperationInitializer.InitializeHostOperation<IWallsOperation<ElementItem>, ElementItem>();
        // Only the A-WALL layer item is passed, so the A-ANNO pair must make no wall.
        var walls = operation.CreateObjectsFromLines(layers.Where(l => l.Name == "A-WALL").ToList(), listing, WallsData(model, SourceElements.Lines), out _, null);

        Assert.Equal(2, layers.Count);
        var curve = ((LocationCurve)model.Document.GetElement(new ElementId(Assert.Single(walls).IdValue)).Location).Curve;
        // The wall runs on the A-WALL pair's axis at y = 100 mm over its full 5000 mm.
        Assert.Equal(100 * Mm, curve.GetEndPoint(0).Y, 6);
        Assert.Equal(5000 * Mm, curve.Length, 6);
    }

    [Fact]
    public void LinesFartherApartThanTheLargestWidthMakeNoWallAndAreKept()
    {
        var model = new TestModel();
        // Two faces 300 mm apart, past the 250 mm largest width.
        AddModelLines(model, [Line.CreateBound(XYZ.Zero, new XYZ(5000 * Mm, 0, 0)), Line.CreateBound(new XYZ(0, 300 * Mm, 0), new XYZ(5000 * Mm, 300 * Mm, 0))]);
        var items = model.App.Retriever.ModelLineItemsByFiltering<ElementItem>(GeneralStrings.LinesMode_ModelLines);
        var data = WallsData(model, SourceElements.Lines);
        // Deleting lines is requested, yet the lines are expected to stay because none of them was
        // used.
        data.DeleteLinesAfterWallsCreation = true;

        var operation = model.App.OperationInitializer.InitializeHostOperation<IWallsOperation<ElementItem>, ElementItem>();
        var walls = operation.CreateObjectsFromLines(items, new LinesListingData { LinesSourceName = GeneralStrings.LinesMode_ModelLines }, data, out var usedLineIds, null);

        Assert.Empty(walls);
        Assert.Empty(usedLineIds);
        Assert.Empty(new FilteredElementCollector(model.Document).OfClass(typeof(Wall)));
        // Both model lines are still listed afterwards.
        Assert.Equal(2, model.App.Retriever.ModelLineItemsByFiltering<ElementItem>(GeneralStrings.LinesMode_ModelLines).Count);
    }

    [Fact]
    public void RoomsFromWallsFillTheCircuitsOfTheChosenWallsNumberedFromNorthToSouth()
    {
        var model = new TestModel();
        // Only the south and north rectangles are chosen. The third rectangle, at 7000 to 9000 mm
        // on X, also closes a circuit but its walls are not passed.
        var south = model.AddWalls(Rectangle(0, 0, 5000, 4000));
        var north = model.AddWalls(Rectangle(0, 6000, 3000, 9000));
        model.AddWalls(Rectangle(7000, 0, 9000, 3000));
        var items = south.Concat(north).Select(w => w.CreateItem<ElementItem>()).ToList();

        var operation = model.App.OperationInitializer.InitializeHostOperation<IWallsOperation<ElementItem>, ElementItem>();
        var rooms = operation.CreateRooms(items, new RoomsCreationData { RoomPrefix = "R" }, null)
            .Select(r => (Room)model.Document.GetElement(new ElementId(r.IdValue))).ToList();

        // Rooms are numbered from north to south. The 3000 x 3000 mm north room is R 01 and the
        // 5000 x 4000 mm south room is R 02, with a space between prefix and number.
        Assert.Equal(["R 01", "R 02"], rooms.Select(r => r.get_Parameter(BuiltInParameter.ROOM_NUMBER).AsString()));
        Assert.Equal(3000 * Mm * 3000 * Mm, rooms[0].Area, 6);
        Assert.Equal(5000 * Mm * 4000 * Mm, rooms[1].Area, 6);
        // The room the unchosen walls closed is not kept.
        Assert.Equal(2, new FilteredElementCollector(model.Document).OfClass(typeof(Room)).Count());
    }

    [Fact]
    public void ModelLinesConvertIntoRoomSeparatorsOnTheSameCurves()
    {
        var model = new TestModel();
        // A closed 5000 x 4000 mm loop of four model lines.
        AddModelLines(model, Edges(Rectangle(0, 0, 5000, 4000)));
        var items = model.App.Retriever.ModelLineItemsByFiltering<ElementItem>(GeneralStrings.LinesMode_ModelLines);
        var listing = new LinesListingData { LinesSourceName = GeneralStrings.LinesMode_ModelLines };
        // LinesConversionComponentCoreService.SetLineType: listed model lines convert into room separators.
        var data = new LinesConversionData { SourceElements = SourceElements.Lines, LineType = LineType.RoomSeparator };

        var operation = model.App.OperationInitializer.InitializeHostOperation<IWallsOperation<ElementItem>, ElementItem>();
        var converted = operation.ConvertLines(items, listing, data, null);

        Assert.Equal(4, converted.Count);
        // No model lines remain, and the listed room separators are exactly the converted ones.
        Assert.Empty(model.App.Retriever.ModelLineItemsByFiltering<ElementItem>(GeneralStrings.LinesMode_ModelLines));
        var separators = model.App.Retriever.ModelLineItemsByFiltering<ElementItem>(GeneralStrings.LinesMode_RoomSeparators);
        Assert.Equal(converted.Select(c => c.IdValue).Order(), separators.Select(s => s.IdValue).Order());
        var curves = separators.Select(s => ((ModelCurve)model.Document.GetElement(new ElementId(s.IdValue))).GeometryCurve).ToList();
        // The lengths add up to 18000 mm, and the right edge keeps its start and end points, so
        // the curves carry over in place and direction.
        Assert.Equal(2 * (5000 + 4000), curves.Sum(c => c.Length) / Mm, 6);
        Assert.Contains(curves, c => c.GetEndPoint(0).IsAlmostEqualTo(new XYZ(5000 * Mm, 0, 0)) && c.GetEndPoint(1).IsAlmostEqualTo(new XYZ(5000 * Mm, 4000 * Mm, 0)));
    }

    /// <summary>
    /// True when both end points' X lie within 1e-6 ft of xMm. Y is not checked, so callers filter
    /// by Y when two walls share an X.
    /// </summary>
    private static bool IsVerticalAt(LocationCurve location, double xMm) =>
        Math.Abs(location.Curve.GetEndPoint(0).X - xMm * Mm) < 1e-6 && Math.Abs(location.Curve.GetEndPoint(1).X - xMm * Mm) < 1e-6;

    /// <summary>The rooms the rooms listing gives, after placing one in every closed circuit of the level.</summary>
    private static List<ElementItem> RoomItems(TestModel model)
    {
        using (var transaction = new Transaction(model.Document, "Rooms"))
        {
            transaction.Start();
            // One room is placed in each closed circuit of the level's plan topology. The
            // retriever then lists the rooms on that level by its name.
            foreach (PlanCircuit circuit in model.Document.get_PlanTopology(model.Level).Circuits)
                model.Document.Create.NewRoom(null, circuit);
            transaction.Commit();
        }
        return model.App.Retriever.RoomItemsByFiltering<ElementItem>(model.Level.Name);
    }

    private static List<ModelCurve> AddSeparators(TestModel model, IEnumerable<Line> lines)
    {
        // All lines go into one CurveArray and are made in one call, on a sketch plane at z = 0 in
        // the active view. The created curves are returned so tests can later check whether they
        // still exist.
        var curves = new CurveArray();
        foreach (Line line in lines)
            curves.Append(line);
        using var transaction = new Transaction(model.Document, "Separators");
        transaction.Start();
        var plane = SketchPlane.Create(model.Document, Plane.CreateByNormalAndOrigin(XYZ.BasisZ, XYZ.Zero));
        var separators = model.Document.Create.NewRoomBoundaryLines(plane, curves, model.Document.ActiveView).Cast<ModelCurve>().ToList();
        transaction.Commit();
        return separators;
    }

    private static IEnumerable<Line> Edges(XYZ[] points) =>
        points.Select((p, i) => Line.CreateBound(p, points[(i + 1) % points.Length]));

    /// <summary>
    /// Corners are given in mm, counterclockwise from (x0, y0), and converted to feet; passing them
    /// to Edges gives a closed rectangle.
    /// </summary>
    private static XYZ[] Rectangle(double x0, double y0, double x1, double y1) =>
        [new XYZ(x0 * Mm, y0 * Mm, 0), new XYZ(x1 * Mm, y0 * Mm, 0), new XYZ(x1 * Mm, y1 * Mm, 0), new XYZ(x0 * Mm, y1 * Mm, 0)];

    private static void AddModelLines(TestModel model, IEnumerable<Line> lines)
    {
        using var transaction = new Transaction(model.Document, "Lines");
        transaction.Start();
        // A single sketch plane at z = 0 holds all the lines, created in one committed
        // transaction.
        var plane = SketchPlane.Create(model.Document, Plane.CreateByNormalAndOrigin(XYZ.BasisZ, XYZ.Zero));
        foreach (Line line in lines)
            model.Document.Create.NewModelCurve(line, plane);
        transaction.Commit();
    }

    /// <summary>The component's data after WallsCreationComponentCoreService.SetInitialValues and SetCollections.</summary>
    private static WallsByLinesCreationData WallsData(TestModel model, SourceElements source)
    {
        var retriever = model.App.Retriever;
        // Both retriever updates come first, so the params and TypeName read current levels and
        // wall types. TypeName takes the first family-plus-type name, which the checks match to
        // model.WallType.
        retriever.UpdateLocalLevels();
        retriever.UpdateLocalWallTypesData();
        // Alignment tolerance is 7 mm, face pairs must be 80 to 250 mm apart, the height is 3000
        // mm locked to level, and values round to three places.
        return new WallsByLinesCreationData
        {
            SourceElements = source,
            PlacementMode = PlacementMode.Addition,
            CreationByRetrievalMode = CreationByRetrievalMode.Filtering,
            CreationByRoomLinesMode = CreationByRoomLinesMode.InteriorSide,
            LineType = LineType.ModelLine,
            IsJoinGeometryAllowed = true,
            IsJoinEndAllowed = true,
            IsMiterJoinAllowed = true,
            IsRoomBoundingAllowed = true,
            IsCreateContinuousWalls = true,
            RoomPrefix = GeneralStrings.Value_Room,
            HeightParam = ParamsFactory.CreateMillimeterLockToLevelParam(in retriever, 3000, ValueRequirement.Number),
            ElevationParam = ParamsFactory.CreateMillimeterParam(null, 0, ValueRequirement.Number),
            AlignmentToleranceParam = ParamsFactory.CreateMillimeterParam(in retriever, 7, ValueRequirement.ZeroPositive),
            MinWallWidthParam = ParamsFactory.CreateMillimeterParam(in retriever, 80, ValueRequirement.Positive),
            MaxWallWidthParam = ParamsFactory.CreateMillimeterParam(in retriever, 250, ValueRequirement.Positive),
            RoundingPlacesParam = ParamsFactory.CreateIntParam(3, ValueRequirement.ZeroPositive),
            TypeName = retriever.GetLocalFamilyPlusWallTypeNames().First(),
        };
    }

    [Fact]
    public void AnArcAxisIsTrimmedByALengthNotAnAngleBeforeItIsJoinedToALine()
    {
        // Radius 10 ft arc whose end 0 lies 0.9 ft of arc past the line's end: the arc crosses the line's carrier
        // at the origin, 0.9 ft along it; a 0.656 ft trim keeps that crossing, a 0.656 rad (6.56 ft) trim loses it.
        var arc = new MelriZa.Model.Data.CurveData(Arc.Create(new XYZ(10, 0, 0), 10, Math.PI - 0.09, Math.PI + 1.5, XYZ.BasisX, XYZ.BasisY));
        var line = new MelriZa.Model.Data.CurveData(Line.CreateBound(new XYZ(-10, 0, 0), XYZ.Zero));
        var arcInfo = new MelriZa.Model.CrossingCurvesInfo(arc);
        // The arc's info is set against the line's info with a value of 1/30.48 ft, which is 1 cm.
        arcInfo.SetMinorDistances(new MelriZa.Model.CrossingCurvesInfo(line), 1 / 30.48);

        // success reports whether the two curves were joined.
        arcInfo.JoinCrossingCurves(out bool success);

        Assert.True(success);
        // Both the arc's end 0 and the line's end 1 now sit on the origin, where the arc crosses
        // the line's carrier.
        Assert.True(arc.Curve.GetEndPoint(0).IsAlmostEqualTo(XYZ.Zero));
        Assert.True(line.Curve.GetEndPoint(1).IsAlmostEqualTo(XYZ.Zero));
    }
}
