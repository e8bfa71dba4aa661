/*
 * Checks that an operation run through the app changes the host document. It sets the join type of
 * all four walls of a rectangle to miter, then checks that the app reports the same document and
 * that both ends of every wall are mitred.
 */
using Autodesk.Revit.DB;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Enums.Host;
using MelriZa.Extensions;
using MelriZa.Model.Dtos.Features.EditionOperation;
using MelriZa.Model.Tree.Items;
using Xunit;

namespace MelriZa.Tests;

public class StartTests
{
    [Fact]
    public void TheAppRunsAnOperationOverTheHostDocument()
    {
        var model = new TestModel();
        List<Wall> walls = model.AddRectangleOfWalls();
        var items = walls.Select(w => w.CreateItem<ElementItem>()).ToList();

        var operation = model.App.OperationInitializer.InitializeHostOperation<IWallsOperation<ElementItem>, ElementItem>();
        operation.ChangeWallsJoinType(items, new WallsJoinTypeChangeData { JoinType = TLJoinType.Miter, ForceJoinType = true }, null);

        Assert.Same(model.Document, model.App.GetDocument());
        // Index 0 and index 1 are the two ends of the wall's location curve.
        Assert.All(walls, w => Assert.Equal(JoinType.Miter, ((LocationCurve)w.Location).get_JoinType(0)));
        Assert.All(walls, w => Assert.Equal(JoinType.Miter, ((LocationCurve)w.Location).get_JoinType(1)));
    }
}
