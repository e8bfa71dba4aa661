/*
 * Checks the wall-finish features on the in-memory model in three ways: finish layers added to the
 * compound structure of chosen walls, finish walls built along the checked boundaries of rooms,
 * and the curve bookkeeping of one boundary finishing. The layer tests drive IWallsOperation
 * directly, calling SetFinishingsByWalls, MatchWallsAndFinishings and then ApplyFinishings, with
 * data built by ComponentData. The room test instead goes through the rooms listing service and
 * the finishes component service, which share one list. Sizes are written in millimetres and
 * scaled by Mm into the model's feet.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Enums;
using MelriZa.Enums.Host;
using MelriZa.Enums.MainStructure;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Factory;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Dtos.Features.Listing;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.CreationOperation;
using MelriZa.Services.Features.Listing;
using Xunit;

namespace MelriZa.Tests;

public class WallFinishesTests
{
    /// <summary>
    /// Feet per millimetre, since one foot is 304.8 mm; 20 * Mm is the 20 mm width in model units,
    /// about 0.0656 ft.
    /// </summary>
    private const double Mm = 1 / 304.8;

    /// <summary>A plaster material and a 20 mm finish wall type beside the model's 200 mm walls.</summary>
    private static (Material plaster, WallType finishType) AddFinishes(TestModel model)
    {
        // Both elements are created in one committed transaction, so the retriever refreshes and
        // operations that run afterwards can find the material by name.
        using var transaction = new Transaction(model.Document, "Finishes");
        transaction.Start();
        var plaster = new Material(model.Document, "Plaster");
        var finishType = new WallType(model.Document, "Finish 20", WallKind.Basic, 20 * Mm);
        transaction.Commit();
        return (plaster, finishType);
    }

    /// <summary>WallFinishesCreationData as the component sets it up (SetInitialValues, then SetCollections over the
    /// view's retrieval), with the wall type and material the user picks.</summary>
    private static WallFinishesCreationData ComponentData(TestModel model, SourceElements source, string typeName, string materialName)
    {
        // The level, wall type and material collections are refreshed first, so the name lists
        // checked below include what AddFinishes just created.
        var retriever = model.App.Retriever;
        retriever.UpdateCollectionsByCategories(new[] { RetrievalCategory.LocalLevels, RetrievalCategory.LocalWallTypes, RetrievalCategory.LocalMaterials }, false);
        // Asks for interior compound finishes added to existing types: 10 mm layers with function
        // Finish2, and a height locked to level at 2500 mm.
        var data = new WallFinishesCreationData
        {
            SourceElements = source,
            HeightParam = ParamsFactory.CreateMillimeterLockToLevelParam(retriever, 2500),
            ElevationParam = ParamsFactory.CreateMillimeterParam(null, 0, ValueRequirement.Number),
            LayerThicknessParam = ParamsFactory.CreateMillimeterParam(retriever, 10, ValueRequirement.Positive),
            ComputationHeightParam = ParamsFactory.CreateMillimeterParam(null, 0, ValueRequirement.ZeroPositive),
            Mode = WallFinishMode.Compound,
            PlacementMode = PlacementMode.Addition,
            TargetSide = TargetSide.Interior,
            CreationByRetrievalMode = CreationByRetrievalMode.Filtering,
            LayerFunction = TLLayerFunction.Finish2,
            IsJoinGeometryAllowed = true,
            IsJoinEndAllowed = true,
            IsRoomBoundingAllowed = true,
            IsCreateContinuousWalls = true,
        };
        // The asserts make sure the names set below are among those the component would offer, as
        // a user's pick would be.
        Assert.Contains(typeName, retriever.GetLocalFamilyPlusWallTypeNames());
        Assert.Contains(materialName, retriever.GetLocalMaterialNames());
        data.TypeName = typeName;
        data.MaterialName = materialName;
        return data;
    }

    /// <summary>A room inside the rectangle of walls, bounded by their interior faces (the finish boundary the host
    /// would give).</summary>
    internal static Room AddRoom(TestModel model, List<Wall> walls)
    {
        using var transaction = new Transaction(model.Document, "Room");
        transaction.Start();
        var room = new Room(model.Document, model.Level, "Room 1");
        var corners = new[] { new XYZ(100, 100, 0), new XYZ(4900, 100, 0), new XYZ(4900, 3900, 0), new XYZ(100, 3900, 0) }.Select(p => p.Multiply(Mm)).ToList();
        // Corners run from (100, 100) to (4900, 3900) mm. Segment i goes from corners[i] to
        // corners[i + 1], wrapping from the last corner back to the first with % 4, and names
        // walls[i] as its element. So the walls must come in the same order as the corners, and
        // there can be at most four.
        room.SetBoundary(new List<IList<BoundarySegment>>
        {
            walls.Select((w, i) => new BoundarySegment(Line.CreateBound(corners[i], corners[(i + 1) % 4]), w.Id)).ToList(),
        });
        transaction.Commit();
        return room;
    }

    [Fact]
    public void FinishLayersGoOnTheInteriorFaceOfTheCheckedWalls()
    {
        var model = new TestModel();
        List<Wall> walls = model.AddRectangleOfWalls();
        var (plaster, _) = AddFinishes(model);
        var items = walls.Select(w => w.CreateItem<ElementItem>()).ToList();
        // Every item except walls[3] is checked. Only the checked ones go to the two setup calls,
        // while ApplyFinishings receives the full list.
        foreach (var item in items) item.IsChecked = item.IdValue != walls[3].Id.Value;
        var checkedItems = items.Where(i => i.IsChecked).ToList();
        WallFinishesCreationData data = ComponentData(model, SourceElements.Boundaries, "Basic Wall / Basic 200", "Plaster");

        // CreateWallLayersFunction, for walls.
        var operation = model.App.OperationInitializer.InitializeHostOperation<IWallsOperation<ElementItem>, ElementItem>();
        operation.SetFinishingsByWalls(checkedItems, data);
        operation.MatchWallsAndFinishings(checkedItems);
        var result = operation.ApplyFinishings(items, data, null);

        // Four results come back for the four items passed, counting the unchecked one.
        Assert.Equal(4, result.Count);
        foreach (Wall wall in walls.Take(3))
        {
            // Each checked wall's type now has the original layer plus the added one at index 1.
            // That layer is plaster, 10 mm thick from LayerThicknessParam (compared to nine
            // decimal places), with the Finish2 function chosen in ComponentData.
            IList<CompoundStructureLayer> layers = wall.WallType.GetCompoundStructure().GetLayers();
            Assert.Equal(2, layers.Count);
            Assert.Equal(plaster.Id, layers[1].MaterialId);
            Assert.Equal(10 * Mm, layers[1].Width, 9);
            Assert.Equal(MaterialFunctionAssignment.Finish2, layers[1].Function);
        }
        // walls[0] and walls[2] end with one shared type, so walls with the same original type and
        // the same finish reuse one new type. The unchecked walls[3] keeps the model's type.
        Assert.Equal(walls[0].WallType.Id, walls[2].WallType.Id);
        Assert.Equal(model.WallType.Id, walls[3].WallType.Id);
    }

    [Fact]
    public void FinishWallsLineTheCheckedBoundariesOfEachRoom()
    {
        // A 9000 x 4000 mm rectangle split by two walls into rooms A, B and C, which share the long walls on one side.
        var model = new TestModel();
        Document document = model.Document;
        // The corners are given in order, and the test treats walls[2] as the top and walls[3] as
        // the left wall of this outline.
        List<Wall> walls = model.AddWalls(new XYZ(0, 0, 0), new XYZ(9000 * Mm, 0, 0), new XYZ(9000 * Mm, 4000 * Mm, 0), new XYZ(0, 4000 * Mm, 0));
        List<Room> rooms;
        using (var transaction = new Transaction(document, "Rooms"))
        {
            transaction.Start();
            // Cross walls at x = 3000 and 6000 mm, 3000 mm high, are appended at indices 4 and 5.
            // They split the outline into three 3000 x 4000 mm rooms.
            foreach (double x in new[] { 3000, 6000 })
                walls.Add(Wall.Create(document, Line.CreateBound(new XYZ(x * Mm, 0, 0), new XYZ(x * Mm, 4000 * Mm, 0)), model.WallType.Id, model.Level.Id, 3000 * Mm, 0, false, false));
            // The material and the 15 mm type are created so the type can be picked below by the
            // name "Basic Wall / Finish 15".
            new Material(document, "Plaster");
            new WallType(document, "Finish 15", WallKind.Basic, 15 * Mm);
            // One room is placed per closed circuit of the level, then sorted by the X of its
            // location point, so rooms[0] is A on the left and rooms[2] is C on the right.
            rooms = document.get_PlanTopology(model.Level).Circuits.Cast<PlanCircuit>().Select(c => document.Create.NewRoom(null, c)).OrderBy(r => ((LocationPoint)r.Location).Point.X).ToList();
            transaction.Commit();
        }
        // The rooms listing fills the shared list first, in this order: initial values, a
        // retriever refresh for its categories, collections, then RetrieveRooms overriding what
        // the list held.
        var list = FakeView.List(model);
        var roomsListing = new RoomsListingComponentCoreService<ElementItem>(model.App, FakeView.Component<IRoomsListingComponent<ElementItem>>(list, new RoomsListingData()));
        roomsListing.SetInitialValues();
        model.App.Retriever.UpdateCollectionsByCategories(roomsListing.GetCategories(), false);
        roomsListing.SetCollections(true, false);
        roomsListing.RetrieveRooms(ListInteraction.Override);
        // The finishes component is bound to the same list through OwnerListControl, so it works
        // on the rooms just listed. Its own setup refreshes the retriever for its categories
        // before SetCollections.
        var component = FakeView.Component<IWallFinishesCreationComponent<ElementItem>>(list, new WallFinishesCreationData(), ("OwnerListControl", list));
        var service = new WallFinishesCreationComponentCoreService<ElementItem>(model.App, component);
        service.SetInitialValues();
        model.App.Retriever.UpdateCollectionsByCategories(service.GetCategories(), false);
        service.SetCollections();
        // These values are set after SetInitialValues and SetCollections, so that setup cannot
        // replace them.
        component.Data.SourceElements = SourceElements.Rooms;
        component.Data.HeightParam = ParamsFactory.CreateMillimeterLockToLevelParam(model.App.Retriever, 2600);
        component.Data.TypeName = "Basic Wall / Finish 15";

        // RetrieveRoomBoundaries lists each room's boundaries under it; the user unchecks A's left wall and C's top wall.
        service.RetrieveRoomBoundaries();
        // The list holds the rooms in the same A, B, C order, and each rectangular room has its
        // four bounding walls as children.
        Assert.Equal(rooms.Select(r => r.Id.Value), list.Data.ListedItems.Select(i => i.IdValue));
        Assert.All(list.Data.ListedItems, i => Assert.Equal(4, i.Children.Count));
        var cleared = new[] { (rooms[0], walls[3]), (rooms[2], walls[2]) };
        foreach (var room in list.Data.ListedItems)
            foreach (var child in room.Children) child.IsChecked = !cleared.Any(u => u.Item1.Id.Value == room.IdValue && u.Item2.Id.Value == child.IdValue);
        list.Service.SetCheckedListsAndStoreUsable();

        // Each finish wall is to run inside its room along the boundary where a checked wall bounds it, its face on the boundary.
        var expected = rooms.SelectMany(r => r.GetBoundarySegments(new SpatialElementBoundaryOptions())[0].Select(segment =>
        {
            // Each point is the midpoint of a boundary segment moved 7.5 mm, half the 15 mm finish
            // width, toward the room's location point. For these rectangles that is where the
            // finish wall's centre line should run. Item2 is false for the two cleared pairs.
            XYZ onBoundary = segment.GetCurve().Evaluate(0.5, true), centre = ((LocationPoint)r.Location).Point;
            return (onBoundary + (centre - onBoundary).Normalize() * (7.5 * Mm), !cleared.Any(u => u.Item1.Id == r.Id && u.Item2.Id == segment.ElementId));
        })).ToList();

        service.MakeRequest(service.CreateWalls);

        var finishes = new FilteredElementCollector(document).OfClass(typeof(Wall)).Cast<Wall>().Where(w => w.WallType.Name == "Finish 15").ToList();
        // 3 rooms x 4 boundaries = 12, less the 2 cleared pairs, gives 10 finish walls.
        Assert.Equal(10, finishes.Count);
        Assert.All(finishes, w => Assert.Equal(2600 * Mm, w.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble(), 6));
        // Each checked point must lie within 1e-6 ft of exactly one finish wall's location curve,
        // and each cleared point of none. A cross wall therefore gets a separate finish on each
        // side.
        Assert.All(expected, e => Assert.Equal(e.Item2 ? 1 : 0, finishes.Count(w => ((LocationCurve)w.Location).Curve.Project(e.Item1).Distance < 1e-6)));
    }

    [Fact]
    public void AFinishingKeepsOneCurveForEachPieceOfItsBoundary()
    {
        var model = new TestModel();
        Wall wall = model.AddRectangleOfWalls()[0];
        // The finishing starts with one room curve, from 0 to 10 ft along X, and no external
        // curves.
        var finishing = new MelriZa.Model.BoundaryFinishing(new MelriZa.Model.Data.ElementData<Element>(wall), false,
            wallCurves: new List<Curve> { Line.CreateBound(XYZ.Zero, new XYZ(10, 0, 0)) }, externalCurves: new List<Curve>());

        // The piece from 20 to 30 is new. The repeat of 0 to 10 and the piece from 22 to 25, which
        // lies inside 20 to 30, are expected to add nothing.
        finishing.AddCurve(Line.CreateBound(new XYZ(20, 0, 0), new XYZ(30, 0, 0)));
        finishing.AddCurve(Line.CreateBound(XYZ.Zero, new XYZ(10, 0, 0)));
        finishing.AddCurve(Line.CreateBound(new XYZ(22, 0, 0), new XYZ(25, 0, 0)));
        finishing.AddExternalCurve(Line.CreateBound(new XYZ(0, 1, 0), new XYZ(10, 1, 0)));
        finishing.AddExternalCurve(Line.CreateBound(new XYZ(0, 1, 0), new XYZ(10, 1, 0)));

        // Two room curves remain, 0 to 10 and 20 to 30, and the external line added twice is kept
        // once.
        Assert.Equal(2, finishing.RoomCurves.Count);
        Assert.Single(finishing.ExternalCurves);
    }

    [Fact]
    public void AWallWhoseFinishCannotBeAddedDoesNotStopLaterWallsTakingTheNewType()
    {
        var model = new TestModel();
        List<Wall> walls = model.AddRectangleOfWalls();
        var (plaster, _) = AddFinishes(model);
        using (var transaction = new Transaction(model.Document, "Membrane type"))
        {
            transaction.Start();
            // Its interior face is a membrane, so a finish layer on that face takes the membrane function and no width.
            var membraneType = new WallType(model.Document, "Membrane 200", WallKind.Basic, 200 * Mm);
            membraneType.SetCompoundStructure(new CompoundStructure(new List<CompoundStructureLayer>
            {
                new(200 * Mm, MaterialFunctionAssignment.Structure, ElementId.InvalidElementId),
                new(0, MaterialFunctionAssignment.Membrane, ElementId.InvalidElementId),
            }));
            // Only walls[1] takes the membrane type; the other walls keep the model's 200 mm type.
            walls[1].ChangeTypeId(membraneType.Id);
            transaction.Commit();
        }
        // Only the first three walls become items, so walls[3] is outside this run, and all three
        // items go to every call.
        var items = walls.Take(3).Select(w => w.CreateItem<ElementItem>()).ToList();
        WallFinishesCreationData data = ComponentData(model, SourceElements.Boundaries, "Basic Wall / Basic 200", "Plaster");
        // The plain Finish function is used here, unlike Finish2 in the first test.
        data.LayerFunction = TLLayerFunction.Finish;

        var operation = model.App.OperationInitializer.InitializeHostOperation<IWallsOperation<ElementItem>, ElementItem>();
        operation.SetFinishingsByWalls(items, data);
        operation.MatchWallsAndFinishings(items);
        operation.ApplyFinishings(items, data, null);

        // walls[0] gets a new type with the plaster face; walls[1] keeps its type; walls[2] takes walls[0]'s new type.
        Assert.NotEqual(model.WallType.Id, walls[0].WallType.Id);
        // The plaster lies in the last layer of walls[0]'s new type.
        Assert.Equal(plaster.Id, walls[0].WallType.GetCompoundStructure().GetLayers().Last().MaterialId);
        Assert.Equal("Membrane 200", walls[1].WallType.Name);
        Assert.Equal(walls[0].WallType.Id, walls[2].WallType.Id);
    }
}
