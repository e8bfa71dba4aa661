using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Enums;
using MelriZa.Enums.Host;
using MelriZa.Enums.MainStructure;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Factory;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Tree.Items;
using Xunit;

namespace MelriZa.Tests;

public class WallFinishesTests
{
    private const double Mm = 1 / 304.8;

    /// <summary>A plaster material and a 20 mm finish wall type beside the model's 200 mm walls.</summary>
    private static (Material plaster, WallType finishType) AddFinishes(TestModel model)
    {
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
        var retriever = model.App.Retriever;
        retriever.UpdateCollectionsByCategories(new[] { RetrievalCategory.LocalLevels, RetrievalCategory.LocalWallTypes, RetrievalCategory.LocalMaterials }, false);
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
        foreach (var item in items) item.IsChecked = item.IdValue != walls[3].Id.Value;
        var checkedItems = items.Where(i => i.IsChecked).ToList();
        WallFinishesCreationData data = ComponentData(model, SourceElements.Boundaries, "Basic Wall / Basic 200", "Plaster");

        // CreateWallLayersFunction, for walls.
        var operation = model.App.OperationInitializer.InitializeHostOperation<IWallsOperation<ElementItem>, ElementItem>();
        operation.SetFinishingsByWalls(checkedItems, data);
        operation.MatchWallsAndFinishings(checkedItems);
        var result = operation.ApplyFinishings(items, data, null);

        Assert.Equal(4, result.Count);
        foreach (Wall wall in walls.Take(3))
        {
            IList<CompoundStructureLayer> layers = wall.WallType.GetCompoundStructure().GetLayers();
            Assert.Equal(2, layers.Count);
            Assert.Equal(plaster.Id, layers[1].MaterialId);
            Assert.Equal(10 * Mm, layers[1].Width, 9);
            Assert.Equal(MaterialFunctionAssignment.Finish2, layers[1].Function);
        }
        Assert.Equal(walls[0].WallType.Id, walls[2].WallType.Id);
        Assert.Equal(model.WallType.Id, walls[3].WallType.Id);
    }

    [Fact]
    public void FinishWallsLineTheCheckedBoundariesOfARoom()
    {
        var model = new TestModel();
        List<Wall> walls = model.AddRectangleOfWalls();
        var (_, finishType) = AddFinishes(model);
        Room room = AddRoom(model, walls);
        var rooms = new List<ElementItem> { room.CreateItem<ElementItem>() };
        rooms[0].IsChecked = true;
        WallFinishesCreationData data = ComponentData(model, SourceElements.Rooms, "Basic Wall / Finish 20", "Plaster");
        var operation = model.App.OperationInitializer.InitializeHostOperation<IWallsOperation<ElementItem>, ElementItem>();

        // RetrieveRoomBoundaries lists the room's boundaries under it; the user unchecks one.
        var listed = operation.SetBoundaryFinishingsForRooms(rooms, data, null, false);
        Assert.Equal(walls.Select(w => w.Id.Value).OrderBy(v => v), listed.Single().Children.Select(c => c.IdValue).OrderBy(v => v));
        foreach (var child in listed.Single().Children) child.IsChecked = child.IdValue != walls[3].Id.Value;

        // CreateWallsFunction, for rooms.
        operation.MatchRoomWallsAndFinishings(listed, data, out bool matchesAll);
        Assert.False(matchesAll);
        operation.CreateWallsFromRoomBoundaries(data, null);

        var finishes = new FilteredElementCollector(model.Document).OfClass(typeof(Wall)).Cast<Wall>().Where(w => w.WallType.Id == finishType.Id).ToList();
        Assert.Equal(3, finishes.Count);
        Assert.All(finishes, w => Assert.Equal(2500 * Mm, w.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble(), 6));
        // Each finish wall runs inside the room along its boundary where a checked wall bounds it, its face on the boundary.
        var centre = new XYZ(2500 * Mm, 2000 * Mm, 0);
        var boundary = room.GetBoundarySegments(new SpatialElementBoundaryOptions())[0];
        foreach (int i in new[] { 0, 1, 2 })
        {
            XYZ onBoundary = boundary[i].GetCurve().Evaluate(0.5, true);
            XYZ expected = onBoundary + (centre - onBoundary).Normalize() * (10 * Mm);
            Assert.Single(finishes, w => ((LocationCurve)w.Location).Curve.Project(expected).Distance < 1e-6);
        }
    }
}
