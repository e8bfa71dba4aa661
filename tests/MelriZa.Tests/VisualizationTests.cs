/*
 * Runs the visualization service against a list control from FakeView.List. The checked items
 * drive highlighting, hiding, unhiding, showing, isolating, view reset and clearing the selection,
 * each checked against the active view and the UI selection. A second test gives the request
 * handler an action that throws and checks that the state manager's request flag is cleared.
 */
using Autodesk.Revit.DB;
using MelriZa.Enums;
using MelriZa.Model.Tree.Items;
using MelriZa.Extensions;
using Xunit;

namespace MelriZa.Tests;

public class VisualizationTests
{
    /// <summary>The visualization tools over a listed feature: checking items highlights them, and the buttons show,
    /// isolate, hide and unhide the checked items, reset the view and clear the selection.</summary>
    [Fact]
    public void TheToolsActOnTheCheckedItemsInTheActiveView()
    {
        var model = new TestModel();
        List<Wall> walls = model.AddRectangleOfWalls();
        View view = model.Document.ActiveView;
        var selection = model.UIApplication.ActiveUIDocument.Selection;
        var list = FakeView.List(model);
        // Sets the list up as the control does: every listed item checked, and the list emptied
        // before filling.
        list.SetListInitialValues("Elements", true);
        // Fills the list with the four walls; since everything listed is checked, all four are
        // highlighted.
        list.Service.FillList(new List<string> { "", null, "" }, walls.Select(w => w.CreateItem<ElementItem>()).ToList());
        var tools = model.App.VisualizationService;
        // Read at each call, so every request sees the check state at that moment.
        IEnumerable<long> Checked() => list.Data.CheckedListedIds;

        // All are listed checked; unchecking one highlights the other three.
        Assert.Equal(walls.Select(w => w.Id), selection.GetElementIds());
        list.Service.SetIsCheckedValueForItemsById(new[] { list.Data.ListedItems[0].Uid }, false);
        Assert.Equal(walls.Skip(1).Select(w => w.Id), selection.GetElementIds());

        tools.RequestHideElements(Checked());
        Assert.Equal(new[] { false, true, true, true }, walls.Select(w => w.IsHidden(view)));
        Assert.Equal(walls.Skip(1).Select(w => w.Id.Value).ToHashSet(), model.App.HiddenIds);
        // The checked ids are walls two to four, so Skip(2) leaves only the fourth wall to unhide.
        tools.RequestUnhideElements(Checked().Skip(2));
        Assert.Equal(new[] { false, true, true, false }, walls.Select(w => w.IsHidden(view)));

        tools.RequestShowElements(Checked());
        Assert.Equal(walls.Skip(1).Select(w => w.Id), model.UIApplication.ActiveUIDocument.ShownElementIds);
        // Isolating only the fourth wall temporarily hides the other three, including the first,
        // which was never hidden.
        tools.RequestIsolateElements(Checked().Skip(2));
        Assert.True(view.IsTemporaryHideIsolateActive());
        Assert.Equal(new[] { true, true, true, false }, walls.Select(w => w.IsHidden(view)));

        tools.RequestResetView();
        Assert.False(view.IsTemporaryHideIsolateActive());
        Assert.All(walls, w => Assert.False(w.IsHidden(view)));
        Assert.Empty(model.App.HiddenIds);
        Assert.Empty(selection.GetElementIds());

        // Highlighting first gives the clear a non-empty selection to remove.
        tools.RequestHighlightElements(Checked());
        tools.RequestClearSelection();
        Assert.Empty(selection.GetElementIds());
    }

    [Fact]
    public void AFailingRequestDoesNotLeaveTheAppInARequest()
    {
        var model = new TestModel();
        // The exception still reaches the caller; the next check shows IsInRequest was reset on
        // the way out.
        Assert.Throws<InvalidOperationException>(() => model.App.RequestHandler.TakeRequest(() => throw new InvalidOperationException("failed")));
        Assert.False(model.App.StateManager.IsInRequest);
    }
}
