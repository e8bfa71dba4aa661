/*
 * Tests each listing component's core service over a fake list. Every test builds its model
 * through Add, makes the list and component with FakeView, constructs the service, calls
 * SetInitialValues and then LoadCollections. It checks the names in ParametersStorage, sets a name
 * on the component's data and retrieves with Override or Add. Results are compared as sorted ids.
 * For picking mode the test queues the user's picks with UserPicks; each pick call of the
 * Selection dequeues one queued list. The last test calls AddItemsToCollection directly, without a
 * service.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Model.Tree.Items;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Model.Dtos.Features.Listing;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Resources.Strings;
using MelriZa.Services.Features.Listing;
using MelriZa.Services.Features.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using Xunit;
using MelriZa.Extensions;

namespace MelriZa.Tests;

/// <summary>The listing components' retrievals: the names their SetCollections offers, then by filtering and by picking.</summary>
public class ListingTests
{
    /// <summary>
    /// Millimetres to feet: 150 * Mm is about 0.492 ft.
    /// </summary>
    private const double Mm = 1 / 304.8;

    /// <summary>
    /// Both overloads sort, so expected elements and listed items compare without regard to order.
    /// </summary>
    private static IEnumerable<long> Ids(IEnumerable<ElementItem> items) => items.Select(i => i.IdValue).OrderBy(v => v);
    private static IEnumerable<long> Ids(params Element[] elements) => elements.Select(e => e.Id.Value).OrderBy(v => v);

    /// <summary>The user picks these elements at the next pick prompt.</summary>
    private static void UserPicks(TestModel model, params Element[] elements) =>
        model.UIApplication.ActiveUIDocument.Selection.Picks.Enqueue(elements.Select(e => new Reference(e)).ToList());

    /// <summary>
    /// Runs make inside a started and committed transaction and returns what it built, so one
    /// expression can create and keep an element.
    /// </summary>
    private static T Add<T>(TestModel model, Func<Document, T> make)
    {
        using var t = new Transaction(model.Document, "Add");
        t.Start();
        T made = make(model.Document);
        t.Commit();
        return made;
    }

    /// <summary>
    /// One closed loop of four lines, starting at (x, 0) and running counterclockwise. For example,
    /// Square(20, 10) spans x 20 to 30 and y 0 to 10, in feet.
    /// </summary>
    private static IList<CurveLoop> Square(double x, double size) => new List<CurveLoop>
    {
        CurveLoop.Create(new List<Curve>
        {
            Line.CreateBound(new XYZ(x, 0, 0), new XYZ(x + size, 0, 0)), Line.CreateBound(new XYZ(x + size, 0, 0), new XYZ(x + size, size, 0)),
            Line.CreateBound(new XYZ(x + size, size, 0), new XYZ(x, size, 0)), Line.CreateBound(new XYZ(x, size, 0), new XYZ(x, 0, 0)),
        })
    };

    /// <summary>What the feature's SetCollections does for its listing component: the retriever's collections for the
    /// component's categories, then the component's names from them.</summary>
    private static void LoadCollections(TestModel model, IListingComponentCoreService service)
    {
        // The retriever's collections for the component's categories are refreshed first, since
        // SetCollections builds its names from them.
        model.App.Retriever.UpdateCollectionsByCategories(service.GetCategories(), false);
        service.SetCollections(true, false);
    }

    /// <summary>
    /// The storage where the names offered by SetCollections are kept.
    /// </summary>
    private static ParametersStorage Names(TestModel model) => model.App.ParametersManager.Storage;

    [Fact]
    public void ElementsOfACategory()
    {
        var model = new TestModel();
        List<Wall> walls = model.AddRectangleOfWalls();
        var floorType = Add(model, d => new FloorType(d, "Slab 150", 150 * Mm));
        Floor floor = Add(model, d => Floor.Create(d, Square(0, 10), floorType.Id, model.Level.Id));
        var list = FakeView.List(model);
        var component = FakeView.Component<IElementsListingComponent<ElementItem>>(list, new ElementsListingData());
        var service = new ElementsListingComponentCoreService<ElementItem>(model.App, component);
        service.SetInitialValues();

        LoadCollections(model, service);
        Assert.Contains("Walls", Names(model).CategoryNames);
        component.Data.CategoryName = "Walls";
        service.RetrieveElements(ListInteraction.Override);
        // Filtering by Walls lists the four rectangle walls; the floor is left out.
        Assert.Equal(Ids(walls.ToArray()), Ids(list.Data.ListedItems));

        service.SetRetrievalMode(RetrievalMode.Picking);
        component.Data.CategoryName = "Floors";
        // The queued picks are one list, used by the next pick call.
        UserPicks(model, walls[1], floor);
        // Add keeps the walls already listed. Wall 1 is already there and the floor is added, so
        // the list ends as the four walls plus the floor.
        service.RetrieveElements(ListInteraction.Add);
        Assert.Equal(Ids(walls.Append<Element>(floor).ToArray()), Ids(list.Data.ListedItems));
    }

    [Fact]
    public void WithOnlyVisibleElementsTheLinkedModelsElementsAreListedToo()
    {
        var model = new TestModel();
        List<Wall> walls = model.AddRectangleOfWalls();
        // One wall in a linked model placed 100 ft along x.
        Wall linked = SolidsTests.AddLink(model, new XYZ(100, 0, 0), (0, 5)).Single();
        // Set on the shared definitions before the service is built, so every retrieval below runs
        // with it.
        model.App.StateManager.Definitions.LimitToVisible = true;
        var list = FakeView.List(model);
        var component = FakeView.Component<IElementsListingComponent<ElementItem>>(list, new ElementsListingData());
        var service = new ElementsListingComponentCoreService<ElementItem>(model.App, component);
        service.SetInitialValues();
        LoadCollections(model, service);

        component.Data.CategoryName = "Walls";
        component.Data.IncludeLinkedModels = true;
        service.RetrieveElements(ListInteraction.Override);

        // With linked models included, the linked wall is listed beside the host's walls.
        Assert.Equal(Ids(walls.Append(linked).ToArray()), Ids(list.Data.ListedItems));
    }

    [Fact]
    public void ModelLinesAndCadLayers()
    {
        var model = new TestModel();
        var plane = model.Document.ActiveView.SketchPlane;
        var (lines, separators) = Add(model, d =>
        {
            // Two model lines from the origin, one along x and one along y.
            var l = new[] { d.Create.NewModelCurve(Line.CreateBound(XYZ.Zero, new XYZ(10, 0, 0)), plane), d.Create.NewModelCurve(Line.CreateBound(XYZ.Zero, new XYZ(0, 10, 0)), plane) };
            var curves = new CurveArray();
            curves.Append(Line.CreateBound(new XYZ(20, 0, 0), new XYZ(20, 10, 0)));
            // The room boundary lines are cast to ModelCurve so their ids can be compared like the
            // model lines'.
            return (l, d.Create.NewRoomBoundaryLines(plane, curves, model.Document.ActiveView).Cast<ModelCurve>().ToArray());
        });
        // A drawing import whose geometry is keyed by layer name: two layers with one line each.
        Add(model, d => new ImportInstance(d, "plan.dwg", new Dictionary<string, IList<GeometryObject>>
        {
            ["A-WALL"] = new List<GeometryObject> { Line.CreateBound(XYZ.Zero, new XYZ(5, 0, 0)) },
            ["A-DOOR"] = new List<GeometryObject> { Line.CreateBound(XYZ.Zero, new XYZ(0, 5, 0)) },
        }, Transform.Identity));
        var list = FakeView.List(model);
        var component = FakeView.Component<ILinesListingComponent<ElementItem>>(list, new LinesListingData());
        var service = new LinesListingComponentCoreService<ElementItem>(model.App, component);
        service.SetInitialValues();

        LoadCollections(model, service);
        // The sources offered are model lines, room separators, and then each import by name.
        Assert.Equal(new[] { GeneralStrings.LinesMode_ModelLines, GeneralStrings.LinesMode_RoomSeparators, "plan.dwg" }, Names(model).LinesSourceNames);
        service.RetrieveLines(ListInteraction.Override);
        // With no source chosen, model lines are listed and the room separator is not.
        Assert.Equal(Ids(lines), Ids(list.Data.ListedItems));
        component.Data.LinesSourceName = GeneralStrings.LinesMode_RoomSeparators;
        service.RetrieveLines(ListInteraction.Override);
        Assert.Equal(Ids(separators), Ids(list.Data.ListedItems));

        component.Data.LinesSourceName = GeneralStrings.LinesMode_ModelLines;
        service.SetRetrievalMode(RetrievalMode.Picking);
        UserPicks(model, lines[1], separators[0]);
        service.RetrieveLines(ListInteraction.Override);
        // In model-lines mode the picked separator is dropped and only the model line is kept.
        Assert.Equal(Ids(lines[1]), Ids(list.Data.ListedItems));

        // CAD mode: the drawing's layers, listed unchecked.
        component.Data.LinesSourceName = "plan.dwg";
        // CAD mode is switched on after the drawing's name is chosen as the source.
        service.SetIsCADMode();
        service.RetrieveLines(ListInteraction.Override);
        // In CAD mode the items are the drawing's layers, named by layer, not its elements.
        Assert.Equal(new[] { "A-DOOR", "A-WALL" }, list.Data.ListedItems.Select(i => i.Name).OrderBy(n => n));
        Assert.All(list.Data.ListedItems, i => Assert.Equal("plan.dwg", i.FamilyName));
        Assert.All(list.Data.ListedItems, i => Assert.False(i.IsChecked));
    }

    /// <summary>Room separation lines around a 10 ft square on the view's level, and a room placed in it.</summary>
    private static (ModelCurve[] Separators, Room Room) SeparatedRoom(TestModel model, View view) => Add(model, d =>
    {
        // The square's corners, joined in order.
        var curves = new CurveArray();
        XYZ[] p = { XYZ.Zero, new XYZ(10, 0, 0), new XYZ(10, 10, 0), new XYZ(0, 10, 0) };
        // The modulo closes the loop: when k = 3 the line runs from p[3] back to p[0].
        for (int k = 0; k < 4; k++) curves.Append(Line.CreateBound(p[k], p[(k + 1) % 4]));
        var separators = d.Create.NewRoomBoundaryLines(view.SketchPlane, curves, view).Cast<ModelCurve>().ToArray();
        // Single() checks that the separators close exactly one circuit on the view's level; the
        // room is placed in it.
        return (separators, d.Create.NewRoom(null, d.get_PlanTopology(view.GenLevel).Circuits.Cast<PlanCircuit>().Single()));
    });

    [Fact]
    public void RoomsAndRoomSeparationLines()
    {
        var model = new TestModel();
        // A second level 3000 mm up, with its own view, so each level gets a room.
        var upperView = Add(model, d => new View(d, "Level 2", new Level(d, "Level 2", 3000 * Mm)));
        var (separators, room) = SeparatedRoom(model, model.Document.ActiveView);
        var (_, upperRoom) = SeparatedRoom(model, upperView);
        var list = FakeView.List(model);
        var component = FakeView.Component<IRoomsListingComponent<ElementItem>>(list, new RoomsListingData());
        var service = new RoomsListingComponentCoreService<ElementItem>(model.App, component);
        service.SetInitialValues();

        LoadCollections(model, service);
        // All levels comes first, then each level by name.
        Assert.Equal(new[] { GeneralStrings.Level_AllLevels, "Level 1", "Level 2" }, Names(model).RoomLevelNames);
        service.RetrieveRooms(ListInteraction.Override);
        // Before a level is chosen, rooms on every level are listed.
        Assert.Equal(Ids(room, upperRoom), Ids(list.Data.ListedItems));
        component.Data.RoomLevelName = "Level 2";
        service.RetrieveRooms(ListInteraction.Override);
        Assert.Equal(Ids(upperRoom), Ids(list.Data.ListedItems));

        service.SetRetrievalMode(RetrievalMode.Picking);
        component.Data.RoomLevelName = "Level 1";
        UserPicks(model, room, upperRoom, separators[0]);
        service.RetrieveRooms(ListInteraction.Override);
        // Picking on Level 1 keeps the room. The upper room, on another level, and the separator,
        // which is not a room, are dropped.
        Assert.Equal(Ids(room), Ids(list.Data.ListedItems));

        // Separation lines picked to take out of the rooms (walls created from rooms).
        UserPicks(model, separators[1], room, separators[2]);
        // The retriever's own picking call keeps only separation lines; the room picked between
        // them is dropped.
        Assert.Equal(Ids(separators[1], separators[2]), Ids(model.App.Retriever.RoomSeparationLineItemsRetrievalByPicking<ElementItem>(ListInteraction.Remove, false)));
    }

    [Fact]
    public void TheListsFilterAtLevelTwoKeepsEachParentWithItsCheckedChildren()
    {
        var model = new TestModel();
        var (separators, room) = SeparatedRoom(model, model.Document.ActiveView);
        var list = FakeView.List(model);
        var rooms = new RoomsListingComponentCoreService<ElementItem>(model.App, FakeView.Component<IRoomsListingComponent<ElementItem>>(list, new RoomsListingData()));
        rooms.SetInitialValues();
        LoadCollections(model, rooms);
        // The room is listed first, so the separators can hang under it.
        rooms.RetrieveRooms(ListInteraction.Override);
        // The room's separation lines listed under it at level two, as the walls creation component lists them; one left checked.
        var creation = new WallsCreationComponentCoreService<ElementItem>(model.App, FakeView.Of<IWallsCreationComponent<ElementItem>>(("OwnerListControl", list)));
        creation.RetrieveRoomSeparators();
        // The room has four separators; all but the first are unchecked.
        list.Data.ListedItems.Single().Children.Skip(1).ToList().ForEach(c => c.IsChecked = false);
        // The checked state is recorded before the filter reads it.
        list.Service.SetCheckedListsAndStoreUsable();

        list.Service.FilterListedItems();

        Assert.Equal(room.Id.Value, Assert.Single(list.Data.ListedItems).IdValue);
        // The one child left is one of the room's separators.
        Assert.Contains(separators, l => l.Id.Value == Assert.Single(list.Data.ListedItems[0].Children).IdValue);
    }

    [Fact]
    public void BasicWallsAndWallsWithLooseEnds()
    {
        var model = new TestModel();
        List<Wall> walls = model.AddRectangleOfWalls();
        var thick = Add(model, d => new WallType(d, "Basic 300", WallKind.Basic, 300 * Mm));
        // A lone wall of the other type: both its ends are loose; the rectangle's walls meet at every corner.
        Wall lone = Add(model, d => Wall.Create(d, Line.CreateBound(new XYZ(30, 0, 0), new XYZ(40, 0, 0)), thick.Id, model.Level.Id, 10, 0, false, false));
        var list = FakeView.List(model);
        var component = FakeView.Component<IWallsListingComponent<ElementItem>>(list, new WallsListingData());
        var service = new WallsListingComponentCoreService<ElementItem>(model.App, component);
        service.SetInitialValues();

        LoadCollections(model, service);
        // All types comes first, then each wall type in use as family / type.
        Assert.Equal(new[] { GeneralStrings.Type_AllTypes, "Basic Wall / Basic 200", "Basic Wall / Basic 300" }, Names(model).InstancedWallTypeNames);
        component.Data.WallTypeName = "Basic Wall / Basic 200";
        service.RetrieveWalls(ListInteraction.Override);
        Assert.Equal(Ids(walls.ToArray()), Ids(list.Data.ListedItems));

        service.SetRetrievalMode(RetrievalMode.Picking);
        component.Data.WallTypeName = "Basic Wall / Basic 300";
        UserPicks(model, walls[0], lone);
        service.RetrieveWalls(ListInteraction.Override);
        // Picking with Basic 300 drops wall 0, which has the other type, and keeps the lone wall.
        Assert.Equal(Ids(lone), Ids(list.Data.ListedItems));

        // Added by filtering with all types: the wall already listed is not listed again.
        service.SetRetrievalMode(RetrievalMode.Filtering);
        component.Data.WallTypeName = GeneralStrings.Type_AllTypes;
        service.RetrieveWalls(ListInteraction.Add);
        // Adding every type again leaves the lone wall listed once.
        Assert.Equal(Ids(walls.Append(lone).ToArray()), Ids(list.Data.ListedItems));

        var looseList = FakeView.List(model);
        var loose = FakeView.Component<ILooseWallsListingComponent<ElementItem>>(looseList, new WallsListingData());
        // The loose-walls component uses the same service class with its own list.
        var looseService = new WallsListingComponentCoreService<ElementItem>(model.App, loose);
        looseService.SetInitialValues();
        LoadCollections(model, looseService);
        looseService.RetrieveWalls(ListInteraction.Override);
        // Only the lone wall has loose ends, so it alone is listed.
        Assert.Equal(Ids(lone), Ids(looseList.Data.ListedItems));
    }

    [Fact]
    public void DividingElementsOverWalls()
    {
        var model = new TestModel();
        model.AddRectangleOfWalls();
        var floorType = Add(model, d => new FloorType(d, "Slab 150", 150 * Mm));
        var ceilingType = Add(model, d => new CeilingType(d, "Board 20", 20 * Mm));
        Floor floor = Add(model, d => Floor.Create(d, Square(0, 10), floorType.Id, model.Level.Id));
        Ceiling[] ceilings = Add(model, d => new[] { Ceiling.Create(d, Square(0, 10), ceilingType.Id, model.Level.Id), Ceiling.Create(d, Square(20, 10), ceilingType.Id, model.Level.Id) });
        var list = FakeView.List(model);
        // The component's data starts in the AdjustHeight edition.
        var component = FakeView.Component<IWallsListingComponent<ElementItem>>(list, new WallsListingData { Edition = MelriZa.Enums.MainStructure.Edition.AdjustHeight });
        var service = new WallsListingComponentCoreService<ElementItem>(model.App, component);
        service.SetInitialValues();

        LoadCollections(model, service);
        // Before a mode is set only the ceiling type is offered, though a floor exists.
        Assert.Equal(new[] { GeneralStrings.Type_AllTypes, "Compound Ceiling / Board 20" }, Names(model).InstancedDividingElementTypeNames);
        component.Data.DividingElementTypeName = "Compound Ceiling / Board 20";
        service.RetrieveWalls(ListInteraction.Override);
        // Both ceilings are listed, including the one at x 20 that lies outside the walls.
        Assert.Equal(Ids(ceilings), Ids(list.Data.ListedItems));

        // A roof added since: the component's own refresh (as when linked models are toggled) reads the model again.
        RoofBase roof = Add(model, d => new RoofBase(d, new RoofType(d, "Roof 300"), model.Level));
        // The mode is switched to roofs before the refresh, so the names come from roofs.
        service.SetDividingCategoryMode(DividingCategoryMode.Roofs);
        // This refresh, not LoadCollections, is what makes the roof added above appear.
        service.SetCollections(true, true);
        Assert.Equal(new[] { GeneralStrings.Type_AllTypes, "Basic Roof / Roof 300" }, Names(model).InstancedDividingElementTypeNames);
        component.Data.DividingElementTypeName = "Basic Roof / Roof 300";
        service.RetrieveWalls(ListInteraction.Override);
        Assert.Equal(Ids(roof), Ids(list.Data.ListedItems));

        service.SetDividingCategoryMode(DividingCategoryMode.Floors);
        // Back in floors mode, the collections are loaded again as a feature would load them.
        LoadCollections(model, service);
        Assert.Equal(new[] { GeneralStrings.Type_AllTypes, "Floor / Slab 150" }, Names(model).InstancedDividingElementTypeNames);
        service.SetRetrievalMode(RetrievalMode.Picking);
        UserPicks(model, ceilings[1], floor);
        service.RetrieveWalls(ListInteraction.Override);
        // Picking in floors mode drops the ceiling and keeps the floor.
        Assert.Equal(Ids(floor), Ids(list.Data.ListedItems));
    }

    [Fact]
    public void BoundariesWallsBeamsAndColumns()
    {
        var model = new TestModel();
        List<Wall> walls = model.AddRectangleOfWalls();
        var (beam, column) = Add(model, d =>
        {
            // Both types are 200 mm by 200 mm by 400 mm for the beam and 300 by 300 by 3000 for
            // the column.
            var beamType = new FamilySymbol(d, BuiltInCategory.OST_StructuralFraming, "Beam", "B 20x40", 200 * Mm, 200 * Mm, 400 * Mm);
            var columnType = new FamilySymbol(d, BuiltInCategory.OST_Columns, "Column", "C 30x30", 300 * Mm, 300 * Mm, 3000 * Mm);
            // A family symbol must be active before an instance of it is placed.
            columnType.Activate();
            // The beam runs along x at z = 10 ft, and the column stands at (30, 30).
            return (new FamilyInstance(d, Line.CreateBound(new XYZ(0, 0, 10), new XYZ(10, 0, 10)), beamType, model.Level),
                d.Create.NewFamilyInstance(new XYZ(30, 30, 0), columnType, null, model.Level, Autodesk.Revit.DB.Structure.StructuralType.NonStructural));
        });
        var list = FakeView.List(model);
        var component = FakeView.Component<IBoundariesListingComponent<ElementItem>>(list, new BoundariesListingData());
        var service = new BoundariesListingComponentCoreService<ElementItem>(model.App, component);
        service.SetInitialValues();

        LoadCollections(model, service);
        // The order is not alphabetical: the wall type, then the column, then the beam.
        Assert.Equal(new[] { GeneralStrings.Type_AllTypes, "Basic Wall / Basic 200", "Column / C 30x30", "Beam / B 20x40" }, Names(model).InstancedBoundaryTypeNames);
        component.Data.TypeName = "Beam / B 20x40";
        service.RetrieveBoundaries(ListInteraction.Override);
        Assert.Equal(Ids(beam), Ids(list.Data.ListedItems));
        component.Data.TypeName = "Column / C 30x30";
        service.RetrieveBoundaries(ListInteraction.Override);
        Assert.Equal(Ids(column), Ids(list.Data.ListedItems));

        service.SetRetrievalMode(RetrievalMode.Picking);
        component.Data.TypeName = GeneralStrings.Type_AllTypes;
        UserPicks(model, beam, walls[2]);
        service.RetrieveBoundaries(ListInteraction.Add);
        // Add keeps the column listed before, and the picked beam and wall join it under all
        // types.
        Assert.Equal(Ids(beam, column, walls[2]), Ids(list.Data.ListedItems));
    }

    [Fact]
    public void FramesDoorsAndWindows()
    {
        var model = new TestModel();
        List<Wall> walls = model.AddRectangleOfWalls();
        var (doors, window) = Add(model, d =>
        {
            var doorType = new FamilySymbol(d, BuiltInCategory.OST_Doors, "Single Door", "900", 900 * Mm, 100 * Mm, 2100 * Mm);
            var windowType = new FamilySymbol(d, BuiltInCategory.OST_Windows, "Window", "1200", 1200 * Mm, 100 * Mm, 1200 * Mm);
            doorType.Activate();
            windowType.Activate();
            var n = Autodesk.Revit.DB.Structure.StructuralType.NonStructural;
            // Two doors in wall 0 at x 5 and 10, and a window in wall 3.
            return (new[] { d.Create.NewFamilyInstance(new XYZ(5, 0, 0), doorType, walls[0], model.Level, n), d.Create.NewFamilyInstance(new XYZ(10, 0, 0), doorType, walls[0], model.Level, n) },
                d.Create.NewFamilyInstance(new XYZ(0, 5, 0), windowType, walls[3], model.Level, n));
        });
        var list = FakeView.List(model);
        var component = FakeView.Component<IFramesListingComponent<ElementItem>>(list, new FramesListingData());
        var service = new FramesListingComponentCoreService<ElementItem>(model.App, component);
        service.SetInitialValues();

        LoadCollections(model, service);
        // In the default door mode only door types are offered.
        Assert.Equal(new[] { GeneralStrings.Type_AllTypes, "Single Door / 900" }, Names(model).InstancedFrameTypeNames);
        component.Data.TypeName = "Single Door / 900";
        service.RetrieveFrames(ListInteraction.Override);
        Assert.Equal(Ids(doors), Ids(list.Data.ListedItems));

        // A door of another type placed since: the component's own refresh reads the model again.
        Add(model, d =>
        {
            var wide = new FamilySymbol(d, BuiltInCategory.OST_Doors, "Single Door", "1000", 1000 * Mm, 100 * Mm, 2100 * Mm);
            wide.Activate();
            // The wider door goes into wall 2, 4000 mm along y.
            return d.Create.NewFamilyInstance(new XYZ(5, 4000 * Mm, 0), wide, walls[2], model.Level, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
        });
        service.SetCollections(false, true);
        // Names sort as text, so "1000" comes before "900".
        Assert.Equal(new[] { GeneralStrings.Type_AllTypes, "Single Door / 1000", "Single Door / 900" }, Names(model).InstancedFrameTypeNames);

        service.SetFrameMode(FrameMode.Windows);
        Assert.Equal(new[] { GeneralStrings.Type_AllTypes, "Window / 1200" }, Names(model).InstancedFrameTypeNames);
        // Changing the frame mode offers window types and sets the chosen type back to all types.
        Assert.Equal(GeneralStrings.Type_AllTypes, component.Data.TypeName);
        service.SetRetrievalMode(RetrievalMode.Picking);
        UserPicks(model, doors[1], window);
        service.RetrieveFrames(ListInteraction.Override);
        // Picking in window mode drops the door and keeps the window.
        Assert.Equal(Ids(window), Ids(list.Data.ListedItems));
    }

    [Fact]
    public void Floors()
    {
        var model = new TestModel();
        var slab = Add(model, d => new FloorType(d, "Slab 150", 150 * Mm));
        var tiles = Add(model, d => new FloorType(d, "Tiles 20", 20 * Mm));
        // One slab floor at x 0 and two tile floors at x 20 and x 40.
        Floor[] floors = Add(model, d => new[] { Floor.Create(d, Square(0, 10), slab.Id, model.Level.Id), Floor.Create(d, Square(20, 10), tiles.Id, model.Level.Id), Floor.Create(d, Square(40, 10), tiles.Id, model.Level.Id) });
        var list = FakeView.List(model);
        var component = FakeView.Component<IFloorsListingComponent<ElementItem>>(list, new FloorsListingData());
        var service = new FloorsListingComponentCoreService<ElementItem>(model.App, component);
        service.SetInitialValues();

        LoadCollections(model, service);
        Assert.Equal(new[] { GeneralStrings.Type_AllTypes, "Floor / Slab 150", "Floor / Tiles 20" }, Names(model).InstancedFloorTypeNames);
        component.Data.TypeName = "Floor / Tiles 20";
        service.RetrieveFloors(ListInteraction.Override);
        Assert.Equal(Ids(floors[1], floors[2]), Ids(list.Data.ListedItems));

        service.SetRetrievalMode(RetrievalMode.Picking);
        UserPicks(model, floors[0], floors[2]);
        service.RetrieveFloors(ListInteraction.Override);
        // The chosen type is still Tiles 20, so the picked slab floor is dropped.
        Assert.Equal(Ids(floors[2]), Ids(list.Data.ListedItems));
    }

    [Fact]
    public void PartsByMaterialAndByDividingElements()
    {
        var model = new TestModel();
        List<Wall> walls = model.AddRectangleOfWalls();
        var ceilingType = Add(model, d => new CeilingType(d, "Board 20", 20 * Mm));
        Ceiling ceiling = Add(model, d => Ceiling.Create(d, Square(0, 10), ceilingType.Id, model.Level.Id));
        Part[] parts = Add(model, d =>
        {
            var brick = new Material(d, "Brick");
            var plaster = new Material(d, "Plaster");
            // Two layers: 230 mm of brick and 20 mm of plaster, 250 mm in all.
            var layered = new WallType(d, "Brick 250", WallKind.Basic, 250 * Mm, new CompoundStructure(new List<CompoundStructureLayer>
            {
                new CompoundStructureLayer(230 * Mm, MaterialFunctionAssignment.Structure, brick.Id), new CompoundStructureLayer(20 * Mm, MaterialFunctionAssignment.Finish1, plaster.Id),
            }));
            walls[0].ChangeTypeId(layered.Id);
            walls[1].ChangeTypeId(layered.Id);
            // Parts are made only for walls 0 and 1, the ones of the layered type.
            PartUtils.CreateParts(d, new List<ElementId> { walls[0].Id, walls[1].Id });
            // All parts of the model, read back after they are made.
            return new FilteredElementCollector(d).OfClass(typeof(Part)).Cast<Part>().ToArray();
        });
        var list = FakeView.List(model);
        var component = FakeView.Component<IPartsListingComponent<ElementItem>>(list, new PartsListingData { Edition = MelriZa.Enums.MainStructure.Edition.EditByMaterial });
        var service = new PartsListingComponentCoreService<ElementItem>(model.App, component);
        service.SetInitialValues();

        LoadCollections(model, service);
        // All materials comes first, then the parts' materials by name.
        Assert.Equal(new[] { GeneralStrings.Material_AllMaterials, "Brick", "Plaster" }, Names(model).InstancedLocalPartMaterialNames);
        component.Data.PartMaterialName = "Plaster";
        service.RetrieveElements(ListInteraction.Override);
        Assert.Equal(Ids(parts.Where(p => p.Material.Name == "Plaster").ToArray()), Ids(list.Data.ListedItems));

        service.SetRetrievalMode(RetrievalMode.Picking);
        component.Data.PartMaterialName = GeneralStrings.Material_AllMaterials;
        UserPicks(model, parts[0], walls[2]);
        service.RetrieveElements(ListInteraction.Override);
        // Under all materials the picked part is kept and the picked wall is dropped.
        Assert.Equal(Ids(parts[0]), Ids(list.Data.ListedItems));

        // Editing by dividing elements lists the ceilings the parts are divided by.
        component.Data.Edition = MelriZa.Enums.MainStructure.Edition.EditByDividingElements;
        component.Data.DividingElementTypeName = "Compound Ceiling / Board 20";
        UserPicks(model, ceiling, walls[2]);
        service.RetrieveElements(ListInteraction.Override);
        // Picking by dividing elements keeps the ceiling and drops the wall.
        Assert.Equal(Ids(ceiling), Ids(list.Data.ListedItems));
    }

    [Fact]
    public void AddingAListedItemAgainWithChildrenGivesItThoseChildren()
    {
        var listed = new List<ElementItem> { new ElementItem { IdValue = 1 } };
        var incoming = new ElementItem { IdValue = 1 };
        incoming.Children.Add(new ElementItem { IdValue = 2 });

        // The incoming item has the same IdValue as the listed one.
        listed.AddItemsToCollection(new List<ElementItem> { incoming }, false, out bool success, 0, 0, true);

        Assert.True(success);
        // The list still holds one item, and it now has the incoming item's child.
        Assert.Equal(new long[] { 2 }, listed.Single().Children.Select(c => c.IdValue));
    }
}
