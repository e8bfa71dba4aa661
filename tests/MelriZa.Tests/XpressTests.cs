/*
 * Tests drive the Xpress room-finishing service against an in-memory test model. XpressHarness
 * wires the view data, a room list control and its list service, and the core service through fake
 * views. The tests add rooms, list them by level or by picking, choose types, and run
 * BuildArchitecture through MakeRequest. They then read the document back with collectors: walls
 * and their layers, floors, ceilings, joins, door and window hosts, parts, and the dialogs the
 * user saw. Materials and types are created before the harness is built, and their names are then
 * picked from the parameter manager's storage lists.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Enums;
using MelriZa.Enums.Host;
using MelriZa.Enums.MainStructure;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Model.Dtos.UI;
using MelriZa.Model.Tree.Items;
using MelriZa.Resources.Strings;
using MelriZa.Services.Features;
using MelriZa.Services.Lists;
using System.Text.RegularExpressions;
using Xunit;

namespace MelriZa.Tests;

public class XpressTests
{
    [Fact]
    public void RoomsAreListedByFilteringOnTheChosenLevel()
    {
        var model = new TestModel();
        // Two rooms go on the model's level and a third on a new level at 3500 mm; only the first
        // two may be listed.
        var rooms = XpressHarness.AddRooms(model, 2);
        XpressHarness.AddRooms(model, 1, XpressHarness.AddLevel(model, "Level 2", 3500));
        var xpress = new XpressHarness(model);

        // The level filter is set before retrieval, and Override replaces whatever the list held.
        xpress.Data.RoomLevelName = model.Level.Name;
        xpress.Service.RetrieveRooms(ListInteraction.Override);

        // Listed ids are sorted before comparing, so the order in which the list shows rooms is
        // not tested.
        Assert.Equal(rooms.Select(r => r.Id.Value), xpress.List.ListedItems.Select(i => i.IdValue).OrderBy(i => i));
        // Every listed room must also come out checked.
        Assert.Equal(rooms.Select(r => r.Id.Value), xpress.List.CheckedListedIds.OrderBy(i => i));
    }

    [Fact]
    public void PickedRoomsAreListedAndOtherPickedElementsAreLeftOut()
    {
        var model = new TestModel();
        var rooms = XpressHarness.AddRooms(model, 3);
        // One wall of a rectangle serves as a picked element that is not a room.
        var wall = model.AddRectangleOfWalls()[0];
        var xpress = new XpressHarness(model);

        xpress.Service.SetRetrievalMode(RetrievalMode.Picking);
        // A single pick of three references is queued: room 1, the wall, room 3; the wall must be
        // dropped.
        model.UIApplication.ActiveUIDocument.Selection.Picks.Enqueue(new List<Reference> { new Reference(rooms[0]), new Reference(wall), new Reference(rooms[2]) });
        xpress.Service.RetrieveRooms(ListInteraction.Override);

        Assert.Equal(new[] { rooms[0].Id.Value, rooms[2].Id.Value }, xpress.List.ListedItems.Select(i => i.IdValue).OrderBy(i => i));
        // The test state manager counts focus requests, and picking must ask for exactly one.
        Assert.Equal(1, ((TestStateManager)model.App.StateManager).FocusRequests);
    }
}

public class XpressBuildTests
{
    [Fact]
    public void ARoomShellIsBuiltInOneGo()
    {
        var model = new TestModel();
        var rooms = XpressHarness.AddRooms(model, 2);
        var xpress = ReadyToBuild(model);
        // The ceiling outline is limited to the wall core's interior face.
        xpress.Service.SetCeilingOutlineLimit(TLWallLocationLine.CoreFaceInterior);
        // Each room's finish thickness, and the external layer's, typed in their boxes.
        var finishes = new Dictionary<long, double> { { rooms[0].Id.Value, 15 }, { rooms[1].Id.Value, 20 } };
        // Each listed room's finish thickness is typed as text, going through the same parse and
        // update as the view.
        foreach (var room in xpress.List.ListedItems) Type(model, room.FinishThicknessParam, finishes[room.IdValue].ToString());
        Type(model, xpress.Data.LayerThicknessParam, "25");

        // MakeRequest runs the build step that is passed to it.
        xpress.Service.MakeRequest(xpress.Service.BuildArchitecture);

        var document = model.Document;
        List<T> All<T>() => new FilteredElementCollector(document).OfClass(typeof(T)).Cast<T>().ToList();
        var walls = All<Wall>();
        // Intersecting the two rooms' boundary element ids leaves exactly one id, the separation
        // line or wall between them; Single fails otherwise.
        var shared = rooms[0].GetBoundarySegments(new SpatialElementBoundaryOptions()).SelectMany(l => l).Select(b => b.ElementId.Value)
            .Intersect(rooms[1].GetBoundarySegments(new SpatialElementBoundaryOptions()).SelectMany(l => l).Select(b => b.ElementId.Value)).Single();
        var instances = All<FamilyInstance>();
        // An empty exception message means the handler recorded nothing, and the only dialog must
        // report success.
        Assert.Equal("", model.App.ExceptionHandler.ExceptionMessage);
        Assert.Equal(DialogType.Success, model.User.Dialogs.Single().DialogType);
        // Two rooms give five separation lines: three across at x = 0, 4 m and 8 m, and two long
        // ones. Each long line becomes one wall per room, so 3 + 2 + 2 = 7 walls.
        Assert.Equal(7, walls.Count);
        // No model line is left, so every separation line was replaced.
        Assert.Empty(All<ModelCurve>());
        // Each face carries the finish of the room it faces, and a face that faces no room the external layer; walls
        // finished alike share a type, the wall between the rooms keeps an interior one, the others an exterior one.
        (string, double) Finish(Wall w, ShellLayerType side)
        {
            var layers = w.WallType.GetCompoundStructure().GetLayers();
            // The exterior side is read from the first compound layer and the interior side from
            // the last.
            var layer = side == ShellLayerType.Exterior ? layers.First() : layers.Last();
            // Layer width is in feet; times 304.8 gives millimetres, rounded to 6 places to absorb
            // float noise.
            return (document.GetElement(layer.MaterialId)?.Name, Math.Round(layer.Width * 304.8, 6));
        }
        (string, double) Faced(Wall w, ShellLayerType side)
        {
            var face = (PlanarFace)w.GetGeometryObjectFromReference(HostObjectUtils.GetSideFaces(w, side).First());
            // The wall curve's midpoint, lifted one foot, is projected onto the side face and
            // stepped one foot along its normal, landing inside whatever lies in front of that
            // face.
            var front = face.Project(((LocationCurve)w.Location).Curve.Evaluate(0.5, true) + new XYZ(0, 0, 1)).XYZPoint + face.FaceNormal;
            var room = rooms.SingleOrDefault(r => Contains(r.get_BoundingBox(null), front));
            // No room in front means the external layer, Render at 25 mm; otherwise Plaster at
            // that room's typed thickness.
            return room == null ? ("Render", 25) : ("Plaster", finishes[room.Id.Value]);
        }
        Assert.All(walls, w => Assert.Equal(new[] { Faced(w, ShellLayerType.Exterior), Faced(w, ShellLayerType.Interior) },
            new[] { Finish(w, ShellLayerType.Exterior), Finish(w, ShellLayerType.Interior) }));
        // The three types are room 1's outer walls (Render 25 and Plaster 15), room 2's outer
        // walls (Render 25 and Plaster 20), and the shared wall (Plaster 15 and Plaster 20).
        Assert.Equal(3, walls.Select(w => w.WallType.Id).Distinct().Count());
        // A finish step reuses the type it made for the walls before, so no numbered copy is left unused.
        Assert.DoesNotContain(All<WallType>(), t => Regex.IsMatch(t.Name, @"\) \d+$") && !walls.Any(w => w.WallType.Id == t.Id));
        // Only the shared wall is an interior wall; all others are exterior.
        Assert.All(walls, w => Assert.Equal(w.Id.Value == shared ? WallFunction.Interior : WallFunction.Exterior, w.WallType.Function));
        // Each room gets exactly one Floor 150 whose box holds the room's location point.
        Assert.All(rooms, r => Assert.Single(All<Floor>(), f => f.FloorType.Name == "Floor 150" && Contains(f.get_BoundingBox(null), ((LocationPoint)r.Location).Point)));
        Assert.Equal(2, All<Ceiling>().Count);
        // Each ceiling is joined with the four walls around its room.
        Assert.All(All<Ceiling>(), c => Assert.Equal(4, walls.Count(w => JoinGeometryUtils.AreElementsJoined(document, c, w))));
        // The single door is hosted on the wall between the two rooms.
        Assert.Equal(shared, instances.Single(i => i.Category.Id.Value == (long)BuiltInCategory.OST_Doors).Host.Id.Value);
        var windowWalls = instances.Where(i => i.Category.Id.Value == (long)BuiltInCategory.OST_Windows).Select(i => i.Host.Id.Value).ToList();
        // Each room has exactly one window, on one of its own walls other than the shared one.
        Assert.All(rooms, r => Assert.Single(r.GetBoundarySegments(new SpatialElementBoundaryOptions()).SelectMany(l => l), b => windowWalls.Contains(b.ElementId.Value) && b.ElementId.Value != shared));
        // Every built wall must have been divided into parts.
        Assert.All(walls, w => Assert.NotEmpty(PartUtils.GetAssociatedParts(document, w.Id, false, false)));
    }

    [Fact]
    public void InMultipleWallsModeEachRoomIsLinedWithOneFinishWallPerBoundary()
    {
        var model = new TestModel();
        var rooms = XpressHarness.AddRooms(model, 2);
        var xpress = ReadyToBuild(model);
        // In this mode, finish walls of the external wall type line each room separately.
        xpress.Service.SetWallFinishMode(WallFinishMode.MultipleWalls);
        xpress.Service.SetCeilingOutlineLimit(TLWallLocationLine.WallCenterline);
        xpress.Data.ExternalWallTypeName = model.App.ParametersManager.Storage.LocalWallTypeNames.Single(n => n.EndsWith("Finish 15"));
        var roomBoxes = rooms.Select(r => r.get_BoundingBox(null)).ToList();

        xpress.Service.MakeRequest(xpress.Service.BuildArchitecture);

        var document = model.Document;
        var finishWalls = new FilteredElementCollector(document).OfClass(typeof(Wall)).Cast<Wall>().Where(w => w.WallType.Name == "Finish 15").ToList();
        XYZ Middle(Wall w) => ((LocationCurve)w.Location).Curve.Evaluate(0.5, true);
        // Four boundaries per room times two rooms gives eight finish walls.
        Assert.Equal(8, finishWalls.Count);
        Assert.Equal("", model.App.ExceptionHandler.ExceptionMessage);
        // Each finish wall is joined with the two that meet it at its room's corners.
        Assert.All(finishWalls, w => Assert.Equal(2, finishWalls.Count(o => JoinGeometryUtils.AreElementsJoined(document, w, o))));
        // The unconnected height, in feet, is converted to millimetres and must be 3000.
        Assert.All(finishWalls, w => Assert.Equal(3000, w.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble() * 304.8, 6));
        // Each room's box holds the midpoints of exactly four finish walls.
        Assert.All(roomBoxes, b => Assert.Equal(4, finishWalls.Count(w => Contains(b, Middle(w)))));
        // The ceilings, drawn to the finish walls' centre lines, are joined with the four finish walls of their room.
        Assert.All(new FilteredElementCollector(document).OfClass(typeof(Ceiling)).Cast<Ceiling>(),
            c => Assert.Equal(4, finishWalls.Count(w => JoinGeometryUtils.AreElementsJoined(document, c, w))));
    }

    [Fact]
    public void WithNoRoomCheckedNothingIsBuiltAndTheUserIsTold()
    {
        var model = new TestModel();
        XpressHarness.AddRooms(model, 2);
        var xpress = ReadyToBuild(model);
        // Every listed room is unchecked, so no room is left to build.
        xpress.ListControl.Service.SetListedCheckAllPropertyValue(false);

        xpress.Service.MakeRequest(xpress.Service.BuildArchitecture);

        Assert.Empty(new FilteredElementCollector(model.Document).OfClass(typeof(Wall)).Cast<Wall>());
        // The five separation lines of two rooms are still there, untouched.
        Assert.Equal(5, new FilteredElementCollector(model.Document).OfClass(typeof(ModelCurve)).Cast<ModelCurve>().Count());
        Assert.Equal((DialogType.Failure, MessageStrings.NoPossibleArchitectureToBuild), (model.User.Dialogs.Single().DialogType, model.User.Dialogs.Single().DialogText));
    }

    /// <summary>The model's types, the rooms listed, and each choice made from the lists the view offers.</summary>
    private static XpressHarness ReadyToBuild(TestModel model)
    {
        // Lengths are given in millimetres and divided by 304.8 to get the model's feet.
        var document = model.Document;
        using (var transaction = new Transaction(document, "Types"))
        {
            transaction.Start();
            new Material(document, "Plaster");
            new Material(document, "Render");
            new WallType(document, "Finish 15", WallKind.Basic, 15 / 304.8);
            new FloorType(document, "Floor 150", 150 / 304.8);
            new CeilingType(document, "Ceiling 20", 20 / 304.8);
            new FamilySymbol(document, BuiltInCategory.OST_Doors, "Door", "900x2100", 900 / 304.8, 100 / 304.8, 2100 / 304.8);
            new FamilySymbol(document, BuiltInCategory.OST_Windows, "Window", "1200x1200", 1200 / 304.8, 100 / 304.8, 1200 / 304.8);
            transaction.Commit();
        }
        var xpress = new XpressHarness(model);
        // Rooms must be listed before per-room type names can be set on the list items.
        xpress.Service.RetrieveRooms(ListInteraction.Override);
        var storage = model.App.ParametersManager.Storage;
        // Storage names are matched by suffix; Single fails if none or several end with the given
        // name.
        string Pick(IEnumerable<string> names, string name) => names.Single(n => n.EndsWith(name));
        xpress.Data.WallTypeName = Pick(storage.LocalWallTypeNames, "Basic 200");
        xpress.Data.ExternalMaterialName = Pick(storage.LocalMaterialNames, "Render");
        foreach (var room in xpress.List.ListedItems)
        {
            room.WallTypeName = xpress.Data.WallTypeName;
            room.InnerFinishMaterialName = Pick(storage.LocalMaterialNames, "Plaster");
            room.FloorTypeName = Pick(storage.LocalFloorTypeNames, "Floor 150");
            room.CeilingTypeName = Pick(storage.LocalCeilingTypeNames, "Ceiling 20");
            room.DoorTypeName = Pick(storage.LocalDoorTypeNames, "900x2100");
            room.WindowTypeName = Pick(storage.LocalWindowTypeNames, "1200x1200");
        }
        // Dialogs raised while preparing are cleared, so tests see only what the build shows.
        model.User.Dialogs.Clear();
        return xpress;
    }

    /// <summary>A length typed in a numeric box, as the view takes it when the box loses focus.</summary>
    private static void Type(TestModel model, ParameterData<double> parameter, string text)
    {
        // The text is parsed as a length formula into a display value and an internal value. Both
        // the parse and the parameter update must succeed, or the test fails here.
        Assert.True(model.App.Retriever.TryParseLengthFormula(text, out var value, out var internalValue));
        Assert.True(model.App.Retriever.UpdateDoubleParamValues(parameter, value, internalValue, text));
    }

    /// <summary>
    /// The comparison is strict and covers only X and Y. A point on a box edge counts as outside,
    /// and height is ignored.
    /// </summary>
    private static bool Contains(BoundingBoxXYZ box, XYZ point) => box.Min.X < point.X && point.X < box.Max.X && box.Min.Y < point.Y && point.Y < box.Max.Y;
}

/// <summary>The Xpress view as the WPF one joins it: its data, a room list with its list service, and the core service over both.</summary>
internal sealed class XpressHarness
{
    /// <summary>
    /// Order matters. The list service is attached to the list control before the initial-values
    /// delegate that calls it. The view is created before it is set as the control's owner, and the
    /// core service is created before it is set on the view. SetInitialValues runs before
    /// SetCollections.
    /// </summary>
    public XpressHarness(TestModel model)
    {
        // A fake dispatcher is put in only when the app has none.
        model.App.EventDispatcher ??= FakeView.Of<IDispatcher>();
        List = new ListControlData<RoomItem>();
        Data = new XpressData { SourceElements = SourceElements.Rooms };
        ListControl = FakeView.Of<IListControl<RoomItem>>(("Data", List), ("App", model.App), ("TreeList", FakeView.Of<ITreeList>(("Level", ListLevel.Zero))));
        var listService = new ListControlCoreService<RoomItem>(ListControl, model.App.VisualizationService);
        FakeView.Set(ListControl, "Service", listService);
        // As the list view sets its initial values (ListControlBase.SetListInitialValues).
        FakeView.Set(ListControl, "SetListInitialValues", (Action<string, bool>)((message, fireUpdate) =>
        {
            List.DefaultDisplayMessage = message;
            List.IsListedSelectAll = true;
            // The list is emptied first and then all checks are cleared, with select-all still set
            // to true.
            listService.EmptyList(fireUpdate);
            listService.SetListedCheckAllPropertyValue(false);
        }));
        View = FakeView.Of<IXpressView<RoomItem>>(("Data", Data), ("ListControl", ListControl), ("App", model.App));
        FakeView.Set(ListControl, "OwnerView", View);
        Service = new XpressViewCoreService<RoomItem>(model.App, View);
        FakeView.Set(View, "Service", Service);
        Service.SetInitialValues();
        Service.SetCollections();
    }

    public ListControlData<RoomItem> List { get; }
    public XpressData Data { get; }
    public IListControl<RoomItem> ListControl { get; }
    public IXpressView<RoomItem> View { get; }
    public XpressViewCoreService<RoomItem> Service { get; }

    public static Level AddLevel(TestModel model, string name, double elevationMm)
    {
        // The level is created at the given elevation, converted from millimetres to feet, in its
        // own transaction.
        using var transaction = new Transaction(model.Document, "Level");
        transaction.Start();
        var level = new Level(model.Document, name, elevationMm / 304.8);
        transaction.Commit();
        return level;
    }

    /// <summary>Rooms side by side along X, each 4 m by 3 m, bounded by room separation lines on the model's level.</summary>
    public static List<Room> AddRooms(TestModel model, int count, Level level = null)
    {
        // Rooms go on the model's default level unless another level is given.
        level ??= model.Level;
        var document = model.Document;
        using var transaction = new Transaction(document, "Rooms");
        transaction.Start();
        double w = 4000 / 304.8, d = 3000 / 304.8, z = level.Elevation;
        var curves = new CurveArray();
        // count + 1 lines run across the strip at x = i × 4 m; for 2 rooms that is x = 0, 4 m and
        // 8 m.
        for (int i = 0; i <= count; i++) curves.Append(Line.CreateBound(new XYZ(i * w, 0, z), new XYZ(i * w, d, z)));
        curves.Append(Line.CreateBound(new XYZ(0, 0, z), new XYZ(count * w, 0, z)));
        curves.Append(Line.CreateBound(new XYZ(0, d, z), new XYZ(count * w, d, z)));
        var sketchPlane = SketchPlane.Create(document, Plane.CreateByNormalAndOrigin(XYZ.BasisZ, new XYZ(0, 0, z)));
        // The active view is passed only when it is the plan of this level; otherwise null is
        // passed.
        var view = document.ActiveView.GenLevel?.Id == level.Id ? document.ActiveView : null;
        document.Create.NewRoomBoundaryLines(sketchPlane, curves, view);
        var rooms = new List<Room>();
        // One room is placed in each closed circuit of the level's plan topology.
        foreach (PlanCircuit circuit in document.get_PlanTopology(level).Circuits) rooms.Add(document.Create.NewRoom(null, circuit));
        // Sorting by X makes the list index match the rooms' order from left to right.
        rooms = rooms.OrderBy(r => ((LocationPoint)r.Location).Point.X).ToList();
        // Names are the level name followed by " room " and a number counted from 1.
        for (int i = 0; i < rooms.Count; i++) rooms[i].Name = level.Name + " room " + (i + 1);
        transaction.Commit();
        return rooms;
    }
}
