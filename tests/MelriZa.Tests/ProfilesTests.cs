/*
 * Checks that the profile operation places wall sweeps only along checked walls, both when walls
 * are listed directly and when they come from a room's boundary. Each test builds a rectangle of
 * four walls, adds a cornice type and a reveal type, unchecks the fourth wall and expects sweeps
 * on the first three only. ComponentData fills the creation data the way the profiles component
 * does, after refreshing the retriever's cornice, reveal and wall type collections so a type name
 * can be taken from them. In the room case, the boundary listing and its matching must run before
 * AddProfileToWalls, whose first argument comes from that matching.
 */
using Autodesk.Revit.DB;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Enums;
using MelriZa.Enums.MainStructure;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Factory;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Tree.Items;
using Xunit;

namespace MelriZa.Tests;

public class ProfilesTests
{
    /// <summary>A sweep type and a reveal type, as the profiles component lists them.</summary>
    private static void AddProfileTypes(TestModel model)
    {
        using var transaction = new Transaction(model.Document, "Profile types");
        transaction.Start();
        // ComponentData takes the first profile type name the retriever lists, so these types must
        // exist before it runs.
        _ = new FamilySymbol(model.Document, BuiltInCategory.OST_Cornices, "Cornice", "Crown 50", 0.2, 0.2, 0.2);
        _ = new FamilySymbol(model.Document, BuiltInCategory.OST_Reveals, "Reveal", "Groove 20", 0.1, 0.1, 0.1);
        transaction.Commit();
    }

    /// <summary>ProfilesCreationData as the component sets it up, with the view's collections retrieved.</summary>
    private static ProfilesCreationData ComponentData(TestModel model, SourceElements source, TargetSide side)
    {
        // Refreshes the local collections first: GetLocalProfileTypeNames reads from them, and
        // First throws on an empty list.
        model.App.Retriever.UpdateCollectionsByCategories(new[] { RetrievalCategory.LocalCornices, RetrievalCategory.LocalReveals, RetrievalCategory.LocalWallTypes }, false);
        return new ProfilesCreationData
        {
            SourceElements = source,
            PlacementMode = PlacementMode.Addition,
            TargetSide = side,
            ElevationParam = ParamsFactory.CreateMillimeterParam(model.App.Retriever, 900),
            OffsetToWallParam = ParamsFactory.CreateMillimeterParam(null, 0D),
            ComputationHeightParam = ParamsFactory.CreateMillimeterParam(null, 0D, ValueRequirement.ZeroPositive),
            TypeName = model.App.Retriever.GetLocalProfileTypeNames().First(),
        };
    }

    [Fact]
    public void ProfilesRunAlongTheCheckedWallsOfAWallList()
    {
        var model = new TestModel();
        List<Wall> walls = model.AddRectangleOfWalls();
        AddProfileTypes(model);
        var items = model.App.Retriever.BasicWallItemsByFiltering<ElementItem>(MelriZa.Resources.Strings.GeneralStrings.Type_AllTypes);
        // Every item except the fourth wall is checked, so the fourth wall must get no sweep.
        foreach (var item in items) item.IsChecked = item.IdValue != walls[3].Id.Value;
        ProfilesCreationData data = ComponentData(model, SourceElements.Walls, TargetSide.Interior);

        var operation = model.App.OperationInitializer.InitializeHostOperation<IWallsOperation<ElementItem>, ElementItem>();
        operation.AddProfileToWalls(false, items.Where(i => i.IsChecked).ToList(), data, null);

        var sweeps = new FilteredElementCollector(model.Document).OfClass(typeof(WallSweep)).Cast<WallSweep>().ToList();
        // Host ids are sorted before they are compared, so the collector's order doesn't matter;
        // Single also requires each sweep to have exactly one host.
        Assert.Equal(walls.Take(3).Select(w => w.Id.Value), sweeps.Select(s => s.GetHostIds().Single().Value).OrderBy(v => v));
        // Interior here follows TargetSide.Interior, because plain listed walls are taken by their
        // own sides.
        Assert.All(sweeps, s => Assert.Equal(900 / 304.8, s.GetWallSweepInfo().Distance, 6));
        Assert.All(sweeps, s => Assert.Equal(WallSide.Interior, s.GetWallSweepInfo().WallSide));
    }

    [Fact]
    public void ProfilesOfARoomRunOnTheRoomSideOfItsCheckedWalls()
    {
        var model = new TestModel();
        List<Wall> walls = model.AddRectangleOfWalls();
        AddProfileTypes(model);
        var room = WallFinishesTests.AddRoom(model, walls);
        var rooms = new List<ElementItem> { room.CreateItem<ElementItem>() };
        ProfilesCreationData data = ComponentData(model, SourceElements.Rooms, TargetSide.Interior);
        var operation = model.App.OperationInitializer.InitializeHostOperation<IWallsOperation<ElementItem>, ElementItem>();

        // RetrieveRoomBoundaries, then CreateProfilesFunction for rooms.
        var listed = operation.SetBoundaryFinishingsForRooms(rooms, data, null, false);
        // The boundary listing yields exactly one room entry, and its children are the walls; all
        // but the fourth stay checked.
        foreach (var child in listed.Single().Children) child.IsChecked = child.IdValue != walls[3].Id.Value;
        // Matching has to come after the checking and before AddProfileToWalls, because its out
        // flag sets that call's first argument.
        operation.MatchRoomWallsAndFinishings(listed, data, out bool isOperationOrderMismatched);
        operation.AddProfileToWalls(!isOperationOrderMismatched, listed.Single().Children.Where(c => c.IsChecked).ToList(), data, null);

        // The walls run counter-clockwise round the room, so their exterior (left) side faces it.
        var sweeps = new FilteredElementCollector(model.Document).OfClass(typeof(WallSweep)).Cast<WallSweep>().ToList();
        Assert.Equal(walls.Take(3).Select(w => w.Id.Value), sweeps.Select(s => s.GetHostIds().Single().Value).OrderBy(v => v));
        Assert.All(sweeps, s => Assert.Equal(WallSide.Exterior, s.GetWallSweepInfo().WallSide));
    }
}
