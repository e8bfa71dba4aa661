/*
 * Checks how the add-in finds and edits solid interactions between walls. The interaction checker
 * is called directly for intersections, cuts and linked models, while the other tests drive the
 * solids listing and operation core services the way their views would. Both services get the same
 * list control and the same SolidsListingAndOperationData, so what the listing puts under the
 * picked wall is exactly what each solids operation acts on. UserPicks queues picks on the
 * selection before the picking retrieval that uses them. Results are read back through Ids or
 * Revit's join and cut utilities.
 */
using Autodesk.Revit.DB;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Enums.Modes;
using MelriZa.Services.Features.EditionOperation;
using MelriZa.Services.Features.Listing;
using MelriZa.Enums;
using MelriZa.Extensions;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Tree.Items;
using Xunit;

namespace MelriZa.Tests;

public class SolidsTests
{
    // The solids component's data as its menus leave it, with the category picked from the names the retriever gives.
    private static SolidsListingAndOperationData Data(TestModel model, SolidsInteraction interaction) => new()
    {
        Interaction = interaction,
        InteractionCategoryName = model.App.Retriever.GetModelCategoriesNames(false).First(n => n == "Walls"),
        IsNewCheck = true,
    };

    /// <summary>
    /// Requires exactly one level-one item, since Single throws otherwise, and returns its
    /// children's id values sorted ascending. The expected arrays must therefore be in ascending
    /// order too, and the order of retrieval never matters.
    /// </summary>
    private static long[] Ids(ICollection<ElementItem> listed) => listed.Single().Children.Select(c => c.IdValue).OrderBy(v => v).ToArray();

    [Fact]
    public void ListsTheWallsThatIntersectAWallAndThoseThatCutItOrThatItCuts()
    {
        var model = new TestModel();
        // The rectangle's walls run bottom, right, top, left in that order, so walls[0] meets
        // walls[1] and walls[3] at its two corners and never reaches walls[2].
        List<Wall> walls = model.AddRectangleOfWalls();
        // The two points make two walls between x 40 and 50 ft. That is well past the rectangle's
        // far edge at about 16.4 ft (5000 / 304.8), so neither may be listed as interacting.
        model.AddWalls(new XYZ(40, 0, 0), new XYZ(50, 0, 0));
        using (var t = new Transaction(model.Document, "Cut"))
        {
            t.Start();
            // walls[0] is made the cutting element and walls[1] the cut one. This is why Cut asked
            // on walls[0] and BeingCut asked on walls[1] each find the other.
            SolidSolidCutUtils.AddCutBetweenSolids(model.Document, walls[0], walls[1], false);
            t.Commit();
        }
        // One checker answers all three queries below; each query gets fresh data carrying its own
        // interaction.
        var checker = model.App.OperationInitializer.InitializeHostOperation<IInteractionChecker<ElementItem>, ElementItem>();

        var intersecting = checker.GetIntersectingOrCanCutItems(new[] { walls[0].CreateItem<ElementItem>() }, Data(model, SolidsInteraction.Intersections));
        var cutting = checker.GetJoinedOrCuttingItems(new[] { walls[0].CreateItem<ElementItem>() }, Data(model, SolidsInteraction.Cut));
        var beingCut = checker.GetJoinedOrCuttingItems(new[] { walls[1].CreateItem<ElementItem>() }, Data(model, SolidsInteraction.BeingCut));

        Assert.Equal(new[] { walls[1].Id.Value, walls[3].Id.Value }, Ids(intersecting));
        Assert.Equal(new[] { walls[1].Id.Value }, Ids(cutting));
        Assert.Equal(new[] { walls[0].Id.Value }, Ids(beingCut));
    }

    [Fact]
    public void JoinsSwitchesUnjoinsCutsAndRemovesTheCutOfTheCheckedPairs()
    {
        var model = new TestModel();
        List<Wall> walls = model.AddRectangleOfWalls();
        Document doc = model.Document;
        // The solids view: its listing and operation components share the list and the data.
        var list = FakeView.List(model);
        var data = Data(model, SolidsInteraction.Intersections);
        var listing = new SolidsElementsListingComponentCoreService<ElementItem>(model.App, FakeView.Component<ISolidsElementsListingComponent<ElementItem>>(list, data));
        var solids = new SolidsOperationComponentCoreService<ElementItem>(model.App, FakeView.Of<ISolidsOperationComponent<ElementItem>>(("OwnerListControl", list), ("Data", data)));
        listing.SetInitialValues();
        data.CategoryName = "Walls";
        // Picking mode makes RetrieveElements take the queued pick, so walls[0] becomes the single
        // level-one item. The level-two retrieval then adds its interacting walls as children.
        listing.SetRetrievalMode(RetrievalMode.Picking);
        UserPicks(model, walls[0]);
        listing.RetrieveElements(ListInteraction.Override);
        listing.MakeRequest(() => listing.RetrieveElementsInLevelTwo(ListInteraction.Add));
        Assert.Equal(new[] { walls[1].Id.Value, walls[3].Id.Value }, Ids(list.Data.ListedItems));
        // The user picks walls[3] to take it out of the interacting elements: walls[0] keeps walls[1].
        UserPicks(model, walls[3]);
        // Uses the pick just queued: walls[3] leaves the children while walls[0] stays as the
        // parent, as the next two assertions check.
        listing.RemoveInteractingElementsByPicking();
        Assert.Equal(walls[0].Id.Value, list.Data.ListedItems.Single().IdValue);
        Assert.Equal(new[] { walls[1].Id.Value }, Ids(list.Data.ListedItems));
        // Every operation goes through the solids component's MakeRequest and acts on the pairs
        // the shared list holds.
        void Run(SolidsOperation operation) => solids.MakeRequest(() => solids.PerformOperation(operation));

        Run(SolidsOperation.Join);
        Assert.True(JoinGeometryUtils.AreElementsJoined(doc, walls[0], walls[1]));
        // walls[3] was removed and walls[2] was never listed, so Join must leave both unjoined
        // from walls[0].
        Assert.False(JoinGeometryUtils.AreElementsJoined(doc, walls[0], walls[3]));
        Assert.False(JoinGeometryUtils.AreElementsJoined(doc, walls[0], walls[2]));
        // The join order that Join chose is recorded rather than assumed, so the switch is checked
        // only as a change.
        bool firstCut = JoinGeometryUtils.IsCuttingElementInJoin(doc, walls[0], walls[1]);
        Run(SolidsOperation.SwitchJoinOrder);
        Assert.NotEqual(firstCut, JoinGeometryUtils.IsCuttingElementInJoin(doc, walls[0], walls[1]));
        Run(SolidsOperation.Unjoin);
        Assert.False(JoinGeometryUtils.AreElementsJoined(doc, walls[0], walls[1]));

        // What walls[0] can cut: the walls it touches, not itself; the cut leaves nothing in the log.
        data.Interaction = SolidsInteraction.CanBeCut;
        // Listing again with Add under CanBeCut brings walls[3] back beside walls[1], even though
        // it was removed above.
        listing.MakeRequest(() => listing.RetrieveElementsInLevelTwo(ListInteraction.Add));
        Assert.Equal(new[] { walls[1].Id.Value, walls[3].Id.Value }, Ids(list.Data.ListedItems));
        Run(SolidsOperation.AddCut);
        // The out flag is true when the first element cuts the second, so walls[0] must be the
        // cutting one.
        Assert.True(SolidSolidCutUtils.CutExistsBetweenElements(walls[0], walls[1], out bool wallCuts) && wallCuts);
        Assert.True(string.IsNullOrEmpty(model.App.ExceptionHandler.ExceptionMessage));
        Run(SolidsOperation.RemoveCut);
        Assert.False(SolidSolidCutUtils.CutExistsBetweenElements(walls[0], walls[1], out _));
    }

    // A linked model with walls along the given x ranges (feet, at y = 0), placed by a translation.
    internal static List<Wall> AddLink(TestModel model, XYZ translation, params (double x0, double x1)[] walls)
    {
        var created = new List<Wall>();
        // The path name includes the translation's X, so each call makes a differently named link
        // document.
        var linkDoc = new Document { PathName = "link" + translation.X + ".rvt" };
        using (var t = new Transaction(linkDoc, "Link model"))
        {
            t.Start();
            var level = new Level(linkDoc, "Level 1", 0);
            // 200 / 304.8 converts 200 mm to feet; the link walls are 10 ft high at base offset 0.
            var type = new WallType(linkDoc, "Basic 200", WallKind.Basic, 200 / 304.8);
            foreach (var (x0, x1) in walls)
                created.Add(Wall.Create(linkDoc, Line.CreateBound(new XYZ(x0, 0, 0), new XYZ(x1, 0, 0)), type.Id, level.Id, 10, 0, false, false));
            t.Commit();
        }
        // The link instance goes into the host document under a host transaction. The returned
        // walls stay elements of the link document, so their ids are link ids.
        using var h = new Transaction(model.Document, "Link");
        h.Start();
        new RevitLinkInstance(model.Document, linkDoc, Transform.CreateTranslation(translation));
        h.Commit();
        return created;
    }

    [Fact]
    public void LinkedWallsAreMatchedInHostCoordinatesOnlyWhereTheyReallyMeetTheWall()
    {
        var model = new TestModel();
        Wall wall;
        using (var t = new Transaction(model.Document, "Wall"))
        {
            t.Start();
            // The host wall runs from x 0 to 16 ft at y 0.
            wall = Wall.Create(model.Document, Line.CreateBound(new XYZ(0, 0, 0), new XYZ(16, 0, 0)), model.WallType.Id, model.Level.Id, 10, 0, false, false);
            t.Commit();
        }
        // Link 1 lies 100 ft away: its walls are at host x 600..605 and 100..105, nowhere near the host wall.
        AddLink(model, new XYZ(100, 0, 0), (500, 505), (0, 5));
        // Link 2 is moved -30 ft: its wall at link x 32..36 sits at host x 2..6, on the host wall.
        Wall linked = AddLink(model, new XYZ(-30, 0, 0), (32, 36)).Single();
        var checker = model.App.OperationInitializer.InitializeHostOperation<IInteractionChecker<ElementItem>, ElementItem>();
        var data = Data(model, SolidsInteraction.Intersections);
        data.IncludeLinkedModels = true;

        var listed = checker.GetIntersectingOrCanCutItems(new[] { wall.CreateItem<ElementItem>() }, data);

        // Only link 2's wall; link 1's wall at link x 0..5 is not matched in its raw link coordinates.
        Assert.Equal(new[] { linked.Id.Value }, Ids(listed));

        // Link 2 placed once more, 1 ft further: its wall meets the host wall again, and is listed once.
        using (var t = new Transaction(model.Document, "Link again"))
        {
            t.Start();
            // A second instance of the same link document, at -31 ft, puts the linked wall at host
            // x 1..5, still on the host wall. Only one id is expected, so two matches of the same
            // linked element must count once.
            new RevitLinkInstance(model.Document, linked.Document, Transform.CreateTranslation(new XYZ(-31, 0, 0)));
            t.Commit();
        }
        Assert.Equal(new[] { linked.Id.Value }, Ids(checker.GetIntersectingOrCanCutItems(new[] { wall.CreateItem<ElementItem>() }, data)));
    }

    /// <summary>
    /// Queues the elements' references as one list on the selection's picks, for a later picking
    /// step to take.
    /// </summary>
    private static void UserPicks(TestModel model, params Element[] elements) =>
        model.UIApplication.ActiveUIDocument.Selection.Picks.Enqueue(elements.Select(e => new Reference(e)).ToList());

    [Fact]
    public void RemovingInteractingElementsByFilterMatchesTheInteractionCategory()
    {
        var model = new TestModel();
        List<Wall> walls = model.AddRectangleOfWalls();
        var list = FakeView.List(model);
        var data = Data(model, SolidsInteraction.Intersections);
        var listing = new SolidsElementsListingComponentCoreService<ElementItem>(model.App, FakeView.Component<ISolidsElementsListingComponent<ElementItem>>(list, data));
        listing.SetInitialValues();
        data.CategoryName = "Walls";
        listing.SetRetrievalMode(RetrievalMode.Picking);
        UserPicks(model, walls[0]);
        listing.RetrieveElements(ListInteraction.Override);
        listing.MakeRequest(() => listing.RetrieveElementsInLevelTwo(ListInteraction.Add));
        // The two children are walls[1] and walls[3], the walls at walls[0]'s corners.
        Assert.Equal(2, Ids(list.Data.ListedItems).Length);

        // The user then picks another main category; the interaction category stays Walls.
        data.CategoryName = "Floors";
        // Remove at level two must take every child away even though the main category is now
        // Floors. The removal is matched against the data's interaction category, which is still
        // Walls.
        listing.RetrieveElementsInLevelTwo(ListInteraction.Remove);

        // Only children are checked, so walls[0] itself may remain as the level-one item.
        Assert.Empty(list.Data.ListedItems.SelectMany(i => i.Children));
    }
}
