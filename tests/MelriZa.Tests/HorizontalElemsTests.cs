/*
 * Tests of floors, ceilings and sills made from rooms or frames, and of floors merged through
 * doors. TwoRooms builds a 5 m by 4 m rectangle split at x = 2500 mm into rooms A and B, and Panel
 * sets up the creation service over a filled list like its view does. The results are checked
 * through the bounding boxes of the single solid each new element has. The class also holds the
 * millimetre constant, AddFrame and Near, which FramesTests uses as well.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Enums.MainStructure;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Tree.Items;
using MelriZa.Resources.Strings;
using MelriZa.Services.Features.CreationOperation;
using MelriZa.Services.Lists;
using Xunit;

namespace MelriZa.Tests;

public class HorizontalElemsTests
{
    /// <summary>
    /// Revit stores lengths in feet, and a foot is 304.8 mm, so n * Mm converts n millimetres: 2500
    /// * Mm ≈ 8.2021 ft.
    /// </summary>
    internal const double Mm = 1 / 304.8;

    /// <summary>A 5 m by 4 m rectangle of 200 mm walls split by a wall at x = 2.5 m, with a room on each side
    /// bounded at the walls' finish faces.</summary>
    static (TestModel model, List<Wall> walls, List<Room> rooms) TwoRooms()
    {
        var model = new TestModel();
        List<Wall> walls = model.AddRectangleOfWalls();
        var rooms = new List<Room>();
        using (var t = new Transaction(model.Document, "Rooms"))
        {
            t.Start();
            // The dividing wall runs from y = 0 to 4000 mm at x = 2500 mm, 3000 mm high, and
            // becomes walls[4].
            walls.Add(Wall.Create(model.Document, Line.CreateBound(new XYZ(2500 * Mm, 0, 0), new XYZ(2500 * Mm, 4000 * Mm, 0)), model.WallType.Id, model.Level.Id, 3000 * Mm, 0, false, false));
            // A single floor type and a single ceiling type, so the panels have only one choice;
            // the 20 mm floor thickness shows up in the −20 mm floor and sill bottoms below.
            new FloorType(model.Document, "Tiles 20", 20 * Mm);
            new CeilingType(model.Document, "Board 15", 15 * Mm);
            // Room A's faces are the outer wall's face at x = 100 (half of the 200 mm wall) and
            // the dividing wall's face at 2400; its sides are bottom walls[0], right walls[4], top
            // walls[2], left walls[3]. Room B mirrors it from 2600 to 4900, with walls[1] on the
            // right and walls[4] on the left.
            rooms.Add(AddRoom(model, "A", 100, 2400, walls[0], walls[4], walls[2], walls[3]));
            rooms.Add(AddRoom(model, "B", 2600, 4900, walls[0], walls[1], walls[2], walls[4]));
            t.Commit();
        }
        return (model, walls, rooms);
    }

    /// <summary>A room from x0 to x1 (mm) and y 100 to 3900 mm, counter-clockwise: bottom, right, top, left.</summary>
    static Room AddRoom(TestModel model, string name, double x0, double x1, params Wall[] sides)
    {
        var p = new[] { new XYZ(x0 * Mm, 100 * Mm, 0), new XYZ(x1 * Mm, 100 * Mm, 0), new XYZ(x1 * Mm, 3900 * Mm, 0), new XYZ(x0 * Mm, 3900 * Mm, 0) };
        var room = new Room(model.Document, model.Level, name);
        // Segment i runs from corner i to corner i + 1, and % 4 closes the loop from the last
        // corner back to the first; each segment points at the wall for that side.
        room.SetBoundary(new List<IList<BoundarySegment>> { Enumerable.Range(0, 4).Select(i => new BoundarySegment(Line.CreateBound(p[i], p[(i + 1) % 4]), sides[i].Id)).ToList() });
        return room;
    }

    /// <summary>The floors or ceilings panel as its view sets it up (HorizontalElemsCreationComponentCoreService) over a
    /// list of the given items, with the collections that the feature's SetCollections loads for it.</summary>
    static (HorizontalElemsCreationComponentCoreService<ElementItem> service, HorizontalElemsCreationData data) Panel(TestModel model, bool ceilings, SourceElements source, ICollection<ElementItem> items)
    {
        var list = FakeView.List(model);
        // As the feature's listing component sets its list up and lists the items, all checked.
        list.SetListInitialValues(null, true);
        list.Service.FillList(new List<string> { "", "", "" }, items);
        var data = new HorizontalElemsCreationData { IsCeilingOperation = ceilings, SourceElements = source };
        // The cast gives both branches of the conditional the same type.
        var component = ceilings ? FakeView.Component<ICeilingsCreationComponent<ElementItem>>(list, data, ("OwnerListControl", list))
            : (IHorizontalElemsCreationComponent<ElementItem>)FakeView.Component<IFloorsCreationComponent<ElementItem>>(list, data, ("OwnerListControl", list));
        var service = new HorizontalElemsCreationComponentCoreService<ElementItem>(model.App, component);
        service.SetInitialValues();
        // The categories have to be loaded before SetCollections reads them.
        model.App.Retriever.UpdateCollectionsByCategories(service.GetCategories(), false);
        service.SetCollections();
        return (service, data);
    }

    /// <summary>A 900 mm door (or window) of the given category in the wall at the point.</summary>
    internal static FamilyInstance AddFrame(TestModel model, Wall wall, XYZ point, BuiltInCategory category = BuiltInCategory.OST_Doors)
    {
        using var t = new Transaction(model.Document, "Frame");
        t.Start();
        // Reuses the first type already present in the category and creates one only when there is
        // none, so repeated calls share a type.
        var symbol = new FilteredElementCollector(model.Document).OfCategory(category).OfType<FamilySymbol>().FirstOrDefault()
            ?? new FamilySymbol(model.Document, category, category.ToString(), "900 x 2100", 900 * Mm, 100 * Mm, 2100 * Mm);
        // Revit requires a family symbol to be active before it can be placed.
        symbol.Activate();
        var frame = model.Document.Create.NewFamilyInstance(point, symbol, wall, model.Level, Autodesk.Revit.DB.Structure.StructuralType.NonStructural);
        t.Commit();
        return frame;
    }

    /// <summary>
    /// IsAlmostEqualTo compares within Revit's tolerance, and the message shows both points when
    /// the check fails.
    /// </summary>
    internal static void Near(XYZ expected, XYZ actual) => Assert.True(expected.IsAlmostEqualTo(actual), $"{expected} != {actual}");

    /// <summary>
    /// Single throws unless the element has exactly one solid, so an extra or missing body fails
    /// the test here.
    /// </summary>
    static BoundingBoxXYZ Box(Element element) => element.get_Geometry(new Options()).OfType<Solid>().Single().GetBoundingBox();

    [Fact]
    public void FloorsAndCeilingsAreCreatedForTheRoomsAtTheirFinishBoundaries()
    {
        var (model, _, _) = TwoRooms();
        var items = model.App.Retriever.RoomItemsByFiltering<ElementItem>(GeneralStrings.Level_AllLevels);
        var (floorsPanel, floorsData) = Panel(model, false, SourceElements.Rooms, items);
        var (ceilingsPanel, _) = Panel(model, true, SourceElements.Rooms, items);
        // The only floor type is offered as "family / type" and taken by default.
        Assert.Equal("Floor / Tiles 20", floorsData.TypeName);

        floorsPanel.MakeRequest(floorsPanel.CreateHorizontalElements);
        ceilingsPanel.MakeRequest(ceilingsPanel.CreateHorizontalElements);

        var floors = new FilteredElementCollector(model.Document).OfType<Floor>().ToList();
        var ceilings = new FilteredElementCollector(model.Document).OfType<Ceiling>().ToList();
        Assert.Equal(2, floors.Count);
        Assert.Equal(2, ceilings.Count);
        Assert.Equal(new[] { MessageStrings.MessagePart_FloorsCreated + " 2", MessageStrings.MessagePart_CeilingsCreated + " 2" }, model.User.Dialogs.Select(d => d.DialogText));
        // floors[1] belongs to room B, as its box from x = 2600 shows.
        Floor floor = floors[1];
        Ceiling ceiling = ceilings[1];
        Assert.Equal("Tiles 20", floor.FloorType.Name);
        Assert.Equal(model.Level.Id, ceiling.LevelId);
        // The ceiling is expected 2500 mm above the level, a height this test never sets.
        Assert.Equal(2500 * Mm, ceiling.get_Parameter(BuiltInParameter.CEILING_HEIGHTABOVELEVEL_PARAM).AsDouble(), 6);
        // Room B's floor starts at its finish boundary (2600, 100) and goes down by the 20 mm
        // floor thickness from the level.
        Near(new XYZ(2600 * Mm, 100 * Mm, -20 * Mm), Box(floor).Min);
        // The ceiling's top corner lies at room B's far boundary (4900, 3900) and at 2500 mm.
        Near(new XYZ(4900 * Mm, 3900 * Mm, 2500 * Mm), Box(ceiling).Max);
    }

    [Fact]
    public void SillsAreCreatedAcrossTheWallsUnderTheFrames()
    {
        var (model, walls, _) = TwoRooms();
        AddFrame(model, walls[0], new XYZ(1200 * Mm, 0, 0));
        AddFrame(model, walls[1], new XYZ(5000 * Mm, 2000 * Mm, 900 * Mm), BuiltInCategory.OST_Windows);
        // The two listings are joined so that both the door and the window are listed; the test
        // expects one sill for each.
        var items = model.App.Retriever.FrameItemsByFiltering<ElementItem>(GeneralStrings.Type_AllTypes, true)
            .Concat(model.App.Retriever.FrameItemsByFiltering<ElementItem>(GeneralStrings.Type_AllTypes, false)).ToList();
        var (panel, _) = Panel(model, false, SourceElements.Frames, items);

        panel.MakeRequest(panel.CreateHorizontalElements);

        Assert.Equal(MessageStrings.MessagePart_SillsCreated + " 2", Assert.Single(model.User.Dialogs).DialogText);
        var sills = new FilteredElementCollector(model.Document).OfType<Floor>().ToList();
        Assert.Equal(2, sills.Count);
        // Door sill: x 1200 ± 450 (half the 900 mm width) gives 750 to 1650, y ±100 across the 200
        // mm wall, z −20 to 0 for the 20 mm floor type.
        Near(new XYZ(750 * Mm, -100 * Mm, -20 * Mm), Box(sills[0]).Min);
        Near(new XYZ(1650 * Mm, 100 * Mm, 0), Box(sills[0]).Max);
        // Window sill: y 2000 ± 450 gives 1550 to 2450, x from 4900 to 5100 across walls[1], z
        // from 880 to 900 under the window's 900 mm height.
        Near(new XYZ(4900 * Mm, 1550 * Mm, 880 * Mm), Box(sills[1]).Min);
        Near(new XYZ(5100 * Mm, 2450 * Mm, 900 * Mm), Box(sills[1]).Max);
    }

    [Fact]
    public void TheFloorTilesOnBothSidesOfADoorAreMergedThroughIt()
    {
        var (model, walls, rooms) = TwoRooms();
        // One door in the dividing wall joins the two rooms; the door in walls[0] opens to the
        // outside.
        AddFrame(model, walls[4], new XYZ(2500 * Mm, 2000 * Mm, 0));
        AddFrame(model, walls[0], new XYZ(1200 * Mm, 0, 0));
        using (var t = new Transaction(model.Document, "Floors"))
        {
            t.Start();
            var type = new FilteredElementCollector(model.Document).OfType<FloorType>().Single();
            foreach (Room room in rooms)
            {
                var loop = new CurveLoop();
                // Each floor follows the first boundary loop of its room.
                foreach (var segment in room.GetBoundarySegments(new SpatialElementBoundaryOptions())[0]) loop.Append(segment.GetCurve());
                Floor.Create(model.Document, new List<CurveLoop> { loop }, type.Id, model.Level.Id);
            }
            t.Commit();
        }
        var items = model.App.Retriever.FrameItemsByFiltering<ElementItem>(GeneralStrings.Type_AllTypes, true);
        var operation = model.App.OperationInitializer.InitializeHostOperation<IHorizontalElemsOperation<ElementItem>, ElementItem>();
        var listService = new ListControlCoreService<ElementItem>(null, null);

        // The test expects one merge: the door in walls[4] joins two floors, and the door in
        // walls[0] has no floor on its other side.
        operation.MergeFloorsByFrames(items, listService);

        Assert.Equal(1, listService.GetOperationsCount());
        var floor = new FilteredElementCollector(model.Document).OfType<Floor>().Single();
        // One floor now spans both rooms, from the left face at x = 100 to the right face at x =
        // 4900.
        Near(new XYZ(100 * Mm, 100 * Mm, -20 * Mm), Box(floor).Min);
        Near(new XYZ(4900 * Mm, 3900 * Mm, 0), Box(floor).Max);
        var solid = floor.get_Geometry(new Options()).OfType<Solid>().Single();
        // Two 2300 × 3800 mm room floors plus the 200 × 900 mm strip through the door, all 20 mm
        // thick: (17,480,000 + 180,000) × 20 = 353,200,000 mm³, converted to cubic feet by Mm³.
        Assert.Equal((2 * 2300 * 3800 + 200 * 900) * 20 * Mm * Mm * Mm, solid.Volume, 9);
    }
}
