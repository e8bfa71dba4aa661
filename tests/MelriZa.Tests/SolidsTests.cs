using Autodesk.Revit.DB;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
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

    private static long[] Ids(ICollection<ElementItem> listed) => listed.Single().Children.Select(c => c.IdValue).OrderBy(v => v).ToArray();

    [Fact]
    public void ListsTheWallsThatIntersectAWallAndThoseThatCutItOrThatItCuts()
    {
        var model = new TestModel();
        List<Wall> walls = model.AddRectangleOfWalls();
        model.AddWalls(new XYZ(40, 0, 0), new XYZ(50, 0, 0));
        using (var t = new Transaction(model.Document, "Cut"))
        {
            t.Start();
            SolidSolidCutUtils.AddCutBetweenSolids(model.Document, walls[0], walls[1], false);
            t.Commit();
        }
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
        var checker = model.App.OperationInitializer.InitializeHostOperation<IInteractionChecker<ElementItem>, ElementItem>();
        var solids = model.App.OperationInitializer.InitializeHostOperation<ISolidsOperation<ElementItem>, ElementItem>();
        var data = Data(model, SolidsInteraction.Intersections);
        var items = checker.GetIntersectingOrCanCutItems(new[] { walls[0].CreateItem<ElementItem>() }, data);
        items.Single().Children.ForEach(c => c.IsChecked = true);
        bool Run(SolidsOperation operation) { data.Operation = operation; return solids.PerformOperation(items, data, null); }

        Assert.True(Run(SolidsOperation.Join));
        Assert.True(JoinGeometryUtils.AreElementsJoined(doc, walls[0], walls[1]));
        Assert.True(JoinGeometryUtils.AreElementsJoined(doc, walls[0], walls[3]));
        Assert.False(JoinGeometryUtils.AreElementsJoined(doc, walls[0], walls[2]));
        bool firstCut = JoinGeometryUtils.IsCuttingElementInJoin(doc, walls[0], walls[1]);
        Assert.True(Run(SolidsOperation.SwitchJoinOrder));
        Assert.NotEqual(firstCut, JoinGeometryUtils.IsCuttingElementInJoin(doc, walls[0], walls[1]));
        Assert.True(Run(SolidsOperation.Unjoin));
        Assert.False(JoinGeometryUtils.AreElementsJoined(doc, walls[0], walls[1]));

        data.Interaction = SolidsInteraction.CanBeCut;
        Assert.True(Run(SolidsOperation.AddCut));
        Assert.True(SolidSolidCutUtils.CutExistsBetweenElements(walls[0], walls[1], out bool wallCuts) && wallCuts);
        Assert.True(Run(SolidsOperation.RemoveCut));
        Assert.False(SolidSolidCutUtils.CutExistsBetweenElements(walls[0], walls[1], out _));
    }
}
