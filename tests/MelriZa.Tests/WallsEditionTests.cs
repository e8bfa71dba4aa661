/*
 * Exercises the wall edition operations on small models: splitting walls in height, setting join
 * types, giving wall types a function for rooms or for checked walls, bringing wall tops to a
 * floor above, and deleting wall types. Most tests call the IWallsOperation from Operation
 * directly. They pass items built by the RevitDataRetriever or CreateItem, with a data object
 * filled as its component would fill it. The others run a component core service over a FakeView
 * list control and follow its dialogs through the model's TestViewInitializer. Walls and AddRoom
 * take millimetre coordinates and convert them to feet by dividing by 304.8.
 */
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Enums.Host;
using MelriZa.Enums.Modes;
using MelriZa.Enums;
using MelriZa.Extensions;
using MelriZa.Factory;
using MelriZa.Model.Dtos.Features.EditionOperation;
using MelriZa.Model.Dtos.UI;
using MelriZa.Model.Tree.Items;
using MelriZa.Resources.Strings;
using MelriZa.Services.Features.EditionOperation;
using MelriZa.Services.Features.Listing;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Model.Dtos.Features.Listing;
using MelriZa.Services.Lists;
using MelriZa.Services;
using MelriZa.Utils;
using Xunit;

namespace MelriZa.Tests;

public class WallsEditionTests
{
    /// <summary>
    /// Each call asks the operation initializer for the host operation afresh.
    /// </summary>
    private static IWallsOperation<ElementItem> Operation(TestModel model) =>
        model.App.OperationInitializer.InitializeHostOperation<IWallsOperation<ElementItem>, ElementItem>();

    [Fact]
    public void SplitWallsMakesALowerWallUnderEachRaisedOne()
    {
        var model = new TestModel();
        // Three points make a closed triangle, so three walls: one along x, one up the right side,
        // and one back along the diagonal.
        List<Wall> walls = model.AddWalls(new XYZ(0, 0, 0), new XYZ(5000 / 304.8, 0, 0), new XYZ(5000 / 304.8, 4000 / 304.8, 0));
        var retriever = (RevitDataRetriever)model.App.Retriever;
        var items = retriever.BasicWallItemsByFiltering<ElementItem>(GeneralStrings.Type_AllTypes);
        // Refreshes the local wall type data before the type names are read for TypeName below.
        retriever.UpdateLocalWallTypesData();

        // As WallsSplitComponentCoreService.SetInitialValues and SetCollections fill it, with 1000 mm typed and a 100 mm gap.
        var data = new WallsSplitData
        {
            HeightParam = ParamsFactory.CreateMillimeterParam(null, 1000),
            VerticalGapParam = ParamsFactory.CreateMillimeterParam(null, 100),
            LocationMode = LocationMode.Base,
            IsJoinGeometryAllowed = true, IsJoinEndAllowed = true, IsRoomBoundingAllowed = true,
            TypeName = retriever.GetLocalFamilyPlusWallTypeNames().First(),
        };
        Operation(model).SplitWalls(items, data, null);

        List<Wall> all = new FilteredElementCollector(model.Document).OfClass(typeof(Wall)).Cast<Wall>().ToList();
        // The three original walls plus one new lower wall for each of them.
        Assert.Equal(6, all.Count);
        foreach (Wall wall in walls)
        {
            // Base mode raises each original wall. Its base offset becomes the 1000 mm typed plus
            // the 100 mm gap, 1100 mm, and its height shrinks from 3000 to 3000 - 1100 = 1900 mm.
            Assert.Equal(1100 / 304.8, wall.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble(), 6);
            Assert.Equal(1900 / 304.8, wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble(), 6);
            // The new wall is found by its start point matching the original's. No other original
            // starts there, so Single also proves exactly one wall was added per original.
            Wall lower = all.Single(w => w != wall && ((LocationCurve)w.Location).Curve.GetEndPoint(0).IsAlmostEqualTo(((LocationCurve)wall.Location).Curve.GetEndPoint(0)));
            Assert.Equal(0, lower.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble(), 6);
            Assert.Equal(1000 / 304.8, lower.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble(), 6);
        }
    }

    [Fact]
    public void SplitWallsUnconnectedGivesTheUpperWallTheOriginalTopConstraint()
    {
        var model = new TestModel();
        List<Wall> walls = model.AddWalls(new XYZ(0, 0, 0), new XYZ(5000 / 304.8, 0, 0), new XYZ(5000 / 304.8, 4000 / 304.8, 0));
        Level level2;
        using (var transaction = new Transaction(model.Document, "Top"))
        {
            transaction.Start();
            level2 = new Level(model.Document, "Level 2", 3000 / 304.8);
            // Each wall's top is constrained to Level 2 at 3000 mm, which the split must carry
            // over.
            foreach (Wall wall in walls) wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).Set(level2.Id);
            transaction.Commit();
        }
        var retriever = (RevitDataRetriever)model.App.Retriever;
        var items = retriever.BasicWallItemsByFiltering<ElementItem>(GeneralStrings.Type_AllTypes);
        retriever.UpdateLocalWallTypesData();
        var data = new WallsSplitData
        {
            HeightParam = ParamsFactory.CreateMillimeterParam(null, 1000),
            VerticalGapParam = ParamsFactory.CreateMillimeterParam(null, 100),
            LocationMode = LocationMode.Unconnected,
            IsJoinGeometryAllowed = true, IsJoinEndAllowed = true, IsRoomBoundingAllowed = true,
            TypeName = retriever.GetLocalFamilyPlusWallTypeNames().First(),
        };
        Operation(model).SplitWalls(items, data, null);

        List<Wall> all = new FilteredElementCollector(model.Document).OfClass(typeof(Wall)).Cast<Wall>().ToList();
        Assert.Equal(6, all.Count);
        foreach (Wall wall in walls)
        {
            // In Unconnected mode the original stays as the lower part: unconnected at the top and
            // 1000 mm high.
            Assert.Equal(ElementId.InvalidElementId, wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId());
            Assert.Equal(1000 / 304.8, wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble(), 6);
            Wall upper = all.Single(w => w != wall && ((LocationCurve)w.Location).Curve.GetEndPoint(0).IsAlmostEqualTo(((LocationCurve)wall.Location).Curve.GetEndPoint(0)));
            // The added upper wall takes Level 2 as its top constraint, starts 1000 + 100 = 1100
            // mm up, and is 3000 - 1100 = 1900 mm high.
            Assert.Equal(level2.Id, upper.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).AsElementId());
            Assert.Equal(1100 / 304.8, upper.get_Parameter(BuiltInParameter.WALL_BASE_OFFSET).AsDouble(), 6);
            Assert.Equal(1900 / 304.8, upper.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble(), 6);
        }
    }

    [Fact]
    public void ChangeJoinTypeUnforcedSetsOnlyTheEndsWhereWallsMeet()
    {
        // The component's default (ForceJoinType off), unlike the forced run of StartTests.
        var model = new TestModel();
        // The two walls meet only at (5000, 0), where end 1 of walls[0] touches end 0 of walls[1].
        List<Wall> walls = Walls(model, (0, 0, 5000, 0), (5000, 0, 5000, 4000));
        var items = walls.Select(w => w.CreateItem<ElementItem>()).ToList();

        Operation(model).ChangeWallsJoinType(items, new WallsJoinTypeChangeData { JoinType = TLJoinType.Miter, ForceJoinType = false }, null);

        // Unforced, only the meeting ends become Miter; the free ends keep Abut.
        Assert.Equal(JoinType.Miter, ((LocationCurve)walls[0].Location).get_JoinType(1));
        Assert.Equal(JoinType.Miter, ((LocationCurve)walls[1].Location).get_JoinType(0));
        Assert.Equal(JoinType.Abut, ((LocationCurve)walls[0].Location).get_JoinType(0));
        Assert.Equal(JoinType.Abut, ((LocationCurve)walls[1].Location).get_JoinType(1));
    }

    [Fact]
    public void AdjustTypeToFunctionForRoomsGivesTheSharedWallAnInteriorTypeAndFlipsReversedWalls()
    {
        var model = new TestModel();
        double mm = 1 / 304.8;
        // Two rooms side by side, drawn clockwise (exterior outward) but for the left wall, drawn the other way.
        List<Wall> walls = Walls(model, (0, 4000, 0, 0), (0, 4000, 2500, 4000), (2500, 4000, 5000, 4000), (5000, 4000, 5000, 0),
            (5000, 0, 2500, 0), (2500, 0, 0, 0), (2500, 0, 2500, 4000));
        // left is drawn from (0, 4000) down to (0, 0); shared runs up the middle at x 2500 between
        // the two rooms.
        Wall left = walls[0], shared = walls[6];
        // Each room's loop at the finish faces, with the wall that makes each piece.
        AddRoom(model, "A", (100, 100, 2400, 100, walls[5]), (2400, 100, 2400, 3900, shared), (2400, 3900, 100, 3900, walls[1]), (100, 3900, 100, 100, left));
        AddRoom(model, "B", (2600, 100, 4900, 100, walls[4]), (4900, 100, 4900, 3900, walls[3]), (4900, 3900, 2600, 3900, walls[2]), (2600, 3900, 2600, 100, shared));
        // Room A's finish segment along the left wall, in the direction of room A's loop.
        Curve leftFinish = Line.CreateBound(new XYZ(100 * mm, 3900 * mm, 0), new XYZ(100 * mm, 100 * mm, 0));
        // Precondition: left starts reversed against its finish segment, so the later flip can be
        // seen.
        Assert.True(left.IsReversed(leftFinish));
        // A room left unplaced on the level is listed with the others.
        using (var t = new Transaction(model.Document, "Unplaced room"))
        {
            t.Start();
            new Room(model.Document, model.Level, "C");
            t.Commit();
        }

        // The two placed rooms plus the unplaced room C give three.
        var rooms = ((RevitDataRetriever)model.App.Retriever).RoomItemsByFiltering<ElementItem>("Level 1");
        Assert.Equal(3, rooms.Count);
        var data = new WallTypeAdjustmentData
        {
            SourceElements = Enums.MainStructure.SourceElements.WallsFromRooms,
            ComputationHeightParam = ParamsFactory.CreateMillimeterParam(null, 0, ValueRequirement.ZeroPositive),
            TargetSide = TargetSide.Exterior,
            IsFlipReversedExternalWallsAllowed = true,
        };
        Operation(model).SetWallFunctionsForRooms(rooms, data, null);

        // The shared wall has a room on both sides, so it gets a new interior type named from
        // Basic 200 with -INT+.
        Assert.Equal(WallFunction.Interior, shared.WallType.Function);
        Assert.Equal("Basic 200-INT+", shared.WallType.Name);
        // The six outer walls keep the model's original type.
        Assert.All(walls.Take(6), w => Assert.Equal(model.WallType.Id, w.WallType.Id));
        // After the flip, left is no longer reversed against its finish segment.
        Assert.False(left.IsReversed(leftFinish));
    }

    [Fact]
    public void AdjustTypeToFunctionForWallsGivesTheCheckedOnesTheFunctionAsked()
    {
        var model = new TestModel();
        using (var transaction = new Transaction(model.Document, "Function"))
        {
            transaction.Start();
            // The type is made Interior before the walls exist, so every wall starts with the
            // Interior function.
            model.WallType.Function = WallFunction.Interior;
            transaction.Commit();
        }
        List<Wall> walls = model.AddRectangleOfWalls();
        // The walls listed by the walls listing (each checked), then one unticked.
        var list = FakeView.List(model);
        var listing = new WallsListingComponentCoreService<ElementItem>(model.App, FakeView.Component<IWallsListingComponent<ElementItem>>(list, new WallsListingData { WallTypeName = GeneralStrings.Type_AllTypes }));
        listing.SetInitialValues();
        // Override fills the list with all four walls, each checked.
        listing.RetrieveWalls(ListInteraction.Override);
        list.Data.ListedItems.Single(i => i.IdValue == walls[0].Id.Value).IsChecked = false;
        // After walls[0] is unticked, the checked items are stored, so the component only acts on
        // walls[1] to walls[3].
        list.Service.SetCheckedListsAndStoreUsable();
        // The component with walls as its source, Exterior as it starts.
        var component = FakeView.Of<IWallTypeAdjustmentComponent<ElementItem>>(("OwnerListControl", list), ("Data", new WallTypeAdjustmentData { SourceElements = Enums.MainStructure.SourceElements.Walls }));
        var service = new WallTypeAdjustmentComponentCoreService<ElementItem>(model.App, component);
        service.SetInitialValues();

        service.MakeRequest(service.AdjustWallsTypeToFunction);

        // walls[0] was unchecked and keeps its Interior type.
        Assert.Equal(WallFunction.Interior, walls[0].WallType.Function);
        Assert.All(walls.Skip(1), w => Assert.Equal(WallFunction.Exterior, w.WallType.Function));
        // The checked walls move to a new type named from Basic 200 with -EXT+.
        Assert.All(walls.Skip(1), w => Assert.Equal("Basic 200-EXT+", w.WallType.Name));
        Assert.DoesNotContain(model.User.Dialogs, d => d.DialogText == MessageStrings.NoPossibleWallTypeToAdjust);
    }

    [Theory]
    [InlineData(DividingEdgeMode.InferiorAbove, 2800)]
    [InlineData(DividingEdgeMode.Superior, 3000)]
    public void AdjustWallsHeightBringsTheWallsToTheChosenFaceOfTheFloorAbove(DividingEdgeMode edge, double topInMillimeters)
    {
        var model = new TestModel();
        List<Wall> walls = model.AddRectangleOfWalls();
        Floor floor;
        using (var transaction = new Transaction(model.Document, "Floor"))
        {
            transaction.Start();
            // Level 2 sits at 3000 mm; the walls' tops are taken to it plus 500 mm, so they start
            // at 3500 mm.
            var level2 = new Level(model.Document, "Level 2", 3000 / 304.8);
            // Walls up to 500 mm above level 2, through a 200 mm floor on level 2 (faces at 2800 and 3000 mm).
            foreach (Wall wall in walls)
            {
                wall.get_Parameter(BuiltInParameter.WALL_HEIGHT_TYPE).Set(level2.Id);
                wall.get_Parameter(BuiltInParameter.WALL_TOP_OFFSET).Set(500 / 304.8);
            }
            var corners = new[] { new XYZ(0, 0, 0), new XYZ(5000 / 304.8, 0, 0), new XYZ(5000 / 304.8, 4000 / 304.8, 0), new XYZ(0, 4000 / 304.8, 0) };
            var loop = CurveLoop.Create(corners.Select((p, i) => (Curve)Line.CreateBound(p, corners[(i + 1) % 4])).ToList());
            floor = Floor.Create(model.Document, new List<CurveLoop> { loop }, new FloorType(model.Document, "Slab 200", 200 / 304.8).Id, level2.Id);
            transaction.Commit();
        }
        // Floors are collected as the dividing elements, for all types.
        var dividingItems = ((RevitDataRetriever)model.App.Retriever).DividingElementItemsByFiltering<ElementItem>(GeneralStrings.Type_AllTypes, DividingCategoryMode.Floors);
        // The component starts at InferiorAbove (its menu sets Inferior or Superior), with walls of all types.
        var data = new WallHeightAdjustmentData { DividingEdgeMode = edge, TypeName = GeneralStrings.Type_AllTypes };

        var operation = Operation(model);
        List<ElementItem> listed = operation.SetDivisionGroupsForDividingElements(false, dividingItems, data, null);
        // The single floor is returned, with all four walls grouped under it as children.
        Assert.Equal(floor.Id.Value, Assert.Single(listed).IdValue);
        Assert.Equal(walls.Select(w => w.Id.Value).OrderBy(i => i), listed[0].Children.Select(c => c.IdValue).OrderBy(i => i));
        // The list checks every item it is filled with (IsListedSelectAll), children included.
        listed[0].Children.ToList().ForEach(c => c.IsChecked = true);
        operation.AdjustWallsHeightByDividingElements(listed, null);

        // The walls stand on Level 1 at 0, so their height equals the new top. That is 2800 mm at
        // the floor's lower face for InferiorAbove, or 3000 mm at its upper face for Superior,
        // down from 3500 mm.
        Assert.All(walls, w => Assert.Equal(topInMillimeters / 304.8, w.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).AsDouble(), 6));
    }

    [Fact]
    public void DeleteWallTypesAsksFirstWhenACheckedTypeIsInUse()
    {
        var model = new TestModel();
        List<Wall> walls = model.AddRectangleOfWalls();
        WallType unused, kept;
        using (var transaction = new Transaction(model.Document, "Types"))
        {
            transaction.Start();
            unused = new WallType(model.Document, "Basic 100", WallKind.Basic, 100 / 304.8);
            kept = new WallType(model.Document, "Basic 300", WallKind.Basic, 300 / 304.8);
            transaction.Commit();
        }
        model.App.EventDispatcher = FakeView.Of<IDispatcher>();
        // A list control over the list's own core service (the tree view is WPF), which keeps the default message it is set up with.
        IListControl<ElementItem> list = null;
        // list is declared first so the lambda can reach list.Data when SetListInitialValues is
        // called on it.
        list = FakeView.Of<IListControl<ElementItem>>(("App", model.App), ("Data", new ListControlData<ElementItem>()),
            ("SetListInitialValues", (Action<string, bool>)((message, fireUpdate) => list.Data.DefaultDisplayMessage = message)));
        FakeView.Set(list, "Service", new ListControlCoreService<ElementItem>(list, null));
        var service = new WallTypesExclusionComponentCoreService<ElementItem>(model.App, FakeView.Of<IWallTypesExclusionComponent<ElementItem>>(("OwnerListControl", list)));
        // Lists the three wall types: Basic 200, Basic 100 and Basic 300, as the count of 3 below
        // confirms.
        service.SetCollections();
        // Checks Basic 200, which the walls use, and the unused Basic 100; Basic 300 stays
        // unchecked.
        CheckAllBut(list, kept);

        // Basic 200 is still used by the walls: the user is asked, and No deletes nothing, the unused type included.
        model.User.Response = DialogResponse.No;
        service.MakeRequest(service.DeleteWallTypes);
        Assert.Equal(MessageStrings.Question_TypeWithElementsExclusion, Assert.Single(model.User.Dialogs).DialogText);
        // No cancels the whole deletion, the unused type included.
        Assert.NotNull(model.Document.GetElement(unused.Id));
        Assert.Equal(3, list.Data.ListedItems.Count);

        // Checked again so the second request sees the same selection, whatever the first request
        // left.
        CheckAllBut(list, kept);
        model.User.Response = DialogResponse.Yes;
        service.MakeRequest(service.DeleteWallTypes);

        // One question per request, two in all.
        Assert.Equal(2, model.User.Dialogs.Count);
        Assert.Equal(kept.Id.Value, Assert.Single(list.Data.ListedItems).IdValue);
        // Yes deletes both checked types, and with Basic 200 the four walls that use it.
        Assert.All(walls.Append<Element>(unused).Append(model.WallType), e => Assert.Null(model.Document.GetElement(e.Id)));
    }

    /// <summary>As the user ticks the items in the tree, which then has the list store what is checked.</summary>
    private static void CheckAllBut(IListControl<ElementItem> list, Element type)
    {
        // Ticks every listed item except the one whose id is the given type's. The stored checked
        // lists then make the service see them as checked.
        list.Data.ListedItems.Where(i => i.IdValue != type.Id.Value).ToList().ForEach(i => i.IsChecked = true);
        list.Service.SetCheckedListsAndStoreUsable();
    }

    /// <summary>
    /// Each tuple is one straight wall in mm, 3000 mm high at base offset 0 on the model's level,
    /// all made in one transaction.
    /// </summary>
    private static List<Wall> Walls(TestModel model, params (double x0, double y0, double x1, double y1)[] lines)
    {
        using var transaction = new Transaction(model.Document, "Walls");
        transaction.Start();
        var walls = lines.Select(l => Wall.Create(model.Document, Line.CreateBound(new XYZ(l.x0 / 304.8, l.y0 / 304.8, 0), new XYZ(l.x1 / 304.8, l.y1 / 304.8, 0)),
            model.WallType.Id, model.Level.Id, 3000 / 304.8, 0, false, false)).ToList();
        transaction.Commit();
        return walls;
    }

    /// <summary>
    /// Gives the room one closed boundary loop; each segment is a line in mm, paired with the id of
    /// the element that forms it.
    /// </summary>
    private static Room AddRoom(TestModel model, string name, params (double x0, double y0, double x1, double y1, Element by)[] loop)
    {
        using var transaction = new Transaction(model.Document, "Room");
        transaction.Start();
        var room = new Room(model.Document, model.Level, name);
        room.SetBoundary(new List<IList<BoundarySegment>> { loop.Select(s => new BoundarySegment(
            Line.CreateBound(new XYZ(s.x0 / 304.8, s.y0 / 304.8, 0), new XYZ(s.x1 / 304.8, s.y1 / 304.8, 0)), s.by.Id)).ToList() });
        transaction.Commit();
        return room;
    }
}
