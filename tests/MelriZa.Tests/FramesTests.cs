/*
 * Tests of the frames feature: doors and windows inserted into listed walls at an offset, spread
 * along walls, placed from picks, then moved, flipped and mirrored. Panel builds the creation
 * service in the same order as its view, and Operation takes the host operation from the app's
 * OperationInitializer. Every test works on the same rectangle of 200 mm walls from TestModel:
 * walls[0] runs along y = 0 from x = 0 to 5000 mm, and walls[1] along x = 5000 from y = 0 to 4000
 * mm. Positions are checked with Near and the millimetre constant brought in from
 * HorizontalElemsTests, and picks are supplied through the selection's queue.
 */
using Autodesk.Revit.DB;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Enums;
using MelriZa.Enums.MainStructure;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Factory;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Dtos.Features.EditionOperation;
using MelriZa.Model.Tree.Items;
using MelriZa.Resources.Strings;
using MelriZa.Services.Features.CreationOperation;
using MelriZa.Services.Lists;
using Xunit;
using static MelriZa.Tests.HorizontalElemsTests;

namespace MelriZa.Tests;

public class FramesTests
{
    /// <summary>The frames panel as its view sets it up (FramesCreationComponentCoreService), with a door and a window
    /// type in the model and the given walls listed, the placement mode picked and the offset typed.</summary>
    static (FramesCreationComponentCoreService<ElementItem> service, FramesCreationData data) Panel(TestModel model, FramePlacementMode mode, double offsetMm, params Wall[] listed)
    {
        // The door and window types have to exist before SetCollections runs, or the service would
        // have no frame types to offer; creating them needs an open transaction.
        using (var t = new Transaction(model.Document, "Door and window types"))
        {
            t.Start();
            new FamilySymbol(model.Document, BuiltInCategory.OST_Doors, "Door", "900 x 2100", 900 * Mm, 100 * Mm, 2100 * Mm);
            new FamilySymbol(model.Document, BuiltInCategory.OST_Windows, "Window", "1200 x 1200", 1200 * Mm, 100 * Mm, 1200 * Mm);
            t.Commit();
        }
        var list = FakeView.List(model);
        list.SetListInitialValues(null, true);
        // Three empty header strings, and each wall is turned into an ElementItem so the list
        // holds only the given walls.
        list.Service.FillList(new List<string> { "", "", "" }, listed.Select(w => w.CreateItem<ElementItem>()).ToList(), false, null, ListLevel.One, true);
        var data = new FramesCreationData { SourceElements = SourceElements.Walls };
        var component = FakeView.Component<IFramesCreationComponent<ElementItem>>(list, data, ("OwnerListControl", list));
        var service = new FramesCreationComponentCoreService<ElementItem>(model.App, component);
        service.SetInitialValues();
        // The retriever is refreshed for the categories the service asks for before SetCollections
        // reads from it; the reverse order would leave the collections without the new types.
        model.App.Retriever.UpdateCollectionsByCategories(service.GetCategories(), false);
        service.SetCollections();
        service.OnListUpdate();
        service.SetFramePlacementMode(mode);
        // The offset is typed last, in millimetres; passing null instead of a retriever binds it
        // to no global parameter.
        data.HorizontalOffsetParam = ParamsFactory.CreateMillimeterParam(null, offsetMm);
        return (service, data);
    }

    static IFramesOperation<ElementItem> Operation(TestModel model) =>
        model.App.OperationInitializer.InitializeHostOperation<IFramesOperation<ElementItem>, ElementItem>();

    /// <summary>
    /// Frames are placed by point, so their location is a LocationPoint.
    /// </summary>
    static XYZ At(FamilyInstance frame) => ((LocationPoint)frame.Location).Point;

    /// <summary>
    /// These tests add no other family instances, so every instance found is a frame.
    /// </summary>
    static List<FamilyInstance> Frames(TestModel model) => new FilteredElementCollector(model.Document).OfType<FamilyInstance>().ToList();

    [Fact]
    public void DoorsAreInsertedInTheListedWallsAtTheOffsetFromTheirCentre()
    {
        var model = new TestModel();
        var walls = model.AddRectangleOfWalls();
        var (service, data) = Panel(model, FramePlacementMode.FromCenterToStart, 500, walls[0], walls[1]);

        // MakeRequest runs CreateFrames as a request from the panel, and the test expects one
        // success dialog for it.
        service.MakeRequest(service.CreateFrames);

        Assert.Equal(MessageStrings.MessagePart_FramesCreated + " 2", Assert.Single(model.User.Dialogs).DialogText);
        var doors = Frames(model);
        Assert.Equal(2, doors.Count);
        // FromCenterToStart with 500 mm: walls[0]'s centre is at x = 2500, and 500 toward its
        // start at x = 0 gives 2000. walls[1]'s centre is at y = 2000, which gives 1500.
        Near(new XYZ(2000 * Mm, 0, 0), At(doors[0]));
        Near(new XYZ(5000 * Mm, 1500 * Mm, 0), At(doors[1]));
        Assert.Equal(walls[1].Id, doors[1].Host.Id);

        // The user turns the panel to windows (FrameModeComboBox_SelectionChanged): it offers, and takes, a window type.
        data.FrameMode = FrameMode.Windows;
        // Changing FrameMode and calling SetCollections again replaces the offered frame types;
        // the test expects only the window type to be left and to be taken as TypeName.
        service.SetCollections(false, false);
        Assert.Equal(new[] { "Window / 1200 x 1200" }, model.App.ParametersManager.Storage.LocalFrameTypeNames);
        Assert.Equal("Window / 1200 x 1200", data.TypeName);
    }

    [Fact]
    public void SeveralDoorsAreSpreadAlongEachListedWall()
    {
        var model = new TestModel();
        var walls = model.AddRectangleOfWalls();
        // The walls go straight to the operation as items, so the panel is built with an empty
        // list and only its data is used.
        var items = model.App.Retriever.BasicWallItemsByFiltering<ElementItem>(GeneralStrings.Type_AllTypes).Take(2).ToList();
        var (_, data) = Panel(model, FramePlacementMode.Equidistant, 0);
        // Three frames per wall; the requirement GreaterThan1 means a count of 1 would not be
        // valid.
        data.NumberOfFramesParam = ParamsFactory.CreateIntParam(3, ValueRequirement.GreaterThan1);
        // The list service is built with no view; here it only counts the operations it records.
        var listService = new ListControlCoreService<ElementItem>(null, null);

        var created = Operation(model).CreateMultipleFramesByFiltering(items, data, listService);

        Assert.Equal(new[] { 3, 3 }, created.Select(i => i.Children.Count));
        // Three frames on each of two walls make 3 × 2 = 6 operations.
        Assert.Equal(6, listService.GetOperationsCount());
        var xs = Frames(model).Where(f => f.Host.Id == walls[0].Id).Select(f => At(f).X / Mm).OrderBy(x => x);
        // On walls[0] the three doors sit at its centre (2500 mm) and about 1428.6 mm (5000 / 3.5)
        // on each side of it, compared within 1e-6 mm.
        Assert.Equal(new[] { 2500 - 5000 / 3.5, 2500, 2500 + 5000 / 3.5 }, xs, (a, b) => Math.Abs(a - b) < 1e-6);
    }

    [Fact]
    public void DoorsArePlacedFromTheWallEndNearestEachPick()
    {
        var model = new TestModel();
        var walls = model.AddRectangleOfWalls();
        var (_, data) = Panel(model, FramePlacementMode.FromStartToEnd, 1000);
        // Both references go into one queued pick, so a single PickObjects call returns them
        // together.
        model.UIApplication.ActiveUIDocument.Selection.Picks.Enqueue(new List<Reference>
        {
            new Reference(walls[0], new XYZ(4500 * Mm, 0, 0)),
            new Reference(walls[1], new XYZ(5000 * Mm, 500 * Mm, 0)),
        });

        var created = Operation(model).CreateFramesByPicking(data, null);

        Assert.Equal(2, created.Count);
        var doors = Frames(model);
        // The pick at x = 4500 lies nearer the end at x = 5000. The end wall's face is 100 mm in
        // (half of 200), so 4900; then half the 900 mm door, 450; then the 1000 mm offset: 4900 −
        // 450 − 1000 = 3450. For walls[1] the pick at y = 500 is nearer y = 0: 100 + 450 + 1000 =
        // 1550.
        Near(new XYZ((4900 - 450 - 1000) * Mm, 0, 0), At(doors[0]));
        Near(new XYZ(5000 * Mm, (100 + 450 + 1000) * Mm, 0), At(doors[1]));
        // The counter shows how many times the operation asked for focus to go back, once per
        // picking run.
        Assert.Equal(1, ((TestStateManager)model.App.StateManager).FocusRequests);

        // Nothing picked (the user pressed Esc): nothing is created and the focus goes back all the same.
        Assert.Empty(Operation(model).CreateFramesByPicking(data, null));
        Assert.Equal(2, Frames(model).Count);
        Assert.Equal(2, ((TestStateManager)model.App.StateManager).FocusRequests);
    }

    /// <summary>A rectangle of walls with a door at x = 1200 mm in the first and at y = 1000 mm in the second, listed
    /// as the frames listing does.</summary>
    static (TestModel, List<Wall>, List<FamilyInstance>, List<ElementItem>) TwoDoors()
    {
        var model = new TestModel();
        var walls = model.AddRectangleOfWalls();
        // The doors are added directly, without the panel, and then listed as the frames listing
        // finds them.
        var doors = new List<FamilyInstance> { AddFrame(model, walls[0], new XYZ(1200 * Mm, 0, 0)), AddFrame(model, walls[1], new XYZ(5000 * Mm, 1000 * Mm, 0)) };
        return (model, walls, doors, model.App.Retriever.FrameItemsByFiltering<ElementItem>(GeneralStrings.Type_AllTypes, true));
    }

    [Fact]
    public void DoorsAreMovedAlongTheirWallsAndUp()
    {
        var (model, _, doors, items) = TwoDoors();
        var data = new FramesEditionData
        {
            HandlingMode = FrameHandlingMode.FlipMirror,
            HorizontalOffsetParam = ParamsFactory.CreateMillimeterParam(null, 500),
            VerticalOffsetParam = ParamsFactory.CreateMillimeterParam(null, 100),
        };

        // 500 mm along each wall and 100 mm up: x 1200 → 1700 on walls[0], y 1000 → 1500 on
        // walls[1], with z 0 → 100 on both.
        Operation(model).MoveFrames(items, data, null);

        Near(new XYZ(1700 * Mm, 0, 100 * Mm), At(doors[0]));
        Near(new XYZ(5000 * Mm, 1500 * Mm, 100 * Mm), At(doors[1]));
    }

    [Fact]
    public void DoorsAreFlippedByHandAndByFace()
    {
        var (model, _, doors, items) = TwoDoors();
        // The hand direction (the transform's BasisX) and the facing direction are read before
        // flipping so they can be compared afterwards.
        XYZ hand = doors[0].GetTransform().BasisX, facing = doors[1].FacingOrientation;

        Operation(model).FlipFrameByHand(items, null);
        // Only the second door is flipped by face, so each door is checked against one flip only.
        Operation(model).FlipFrameByFace(items.Skip(1).ToList(), null);

        Near(hand.Negate(), doors[0].GetTransform().BasisX);
        Near(facing.Negate(), doors[1].FacingOrientation);
    }

    [Fact]
    public void DoorsAreMirroredBetweenTheFacesOfTheWallsAtTheEndsOfTheirWall()
    {
        var (model, _, doors, items) = TwoDoors();
        XYZ hand = doors[0].GetTransform().BasisX;

        Operation(model).MirrorFrames(items, null);

        // The end walls' faces along walls[0] are at x = 100 and 4900, halfway 2500, so 1200
        // mirrors to 3800. Along walls[1] they are at y = 100 and 3900, halfway 2000, so 1000
        // mirrors to 3000.
        Near(new XYZ(3800 * Mm, 0, 0), At(doors[0]));
        Near(new XYZ(5000 * Mm, 3000 * Mm, 0), At(doors[1]));
        // Mirroring also reverses the door's hand.
        Near(hand.Negate(), doors[0].GetTransform().BasisX);
    }
}
