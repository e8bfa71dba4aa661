/*
 * Tests the filter view's core service and the typed-number parser. The first test gives two walls
 * a thicker type and two walls a Mark value, then builds the service over a fake view. It adds
 * category, family, type and parameter rows one at a time, running each row's selection process.
 * After each step it calls RetrieveElements with Override and compares the sorted ids in the
 * list's ListedItems. The theory passes typed formulas to NumbersConverter.FormulaResultFromString
 * and checks both the result and that the invalid flag stays false.
 */
using Autodesk.Revit.DB;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Enums;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Tree.Items;
using MelriZa.Resources.Strings;
using MelriZa.Services.Features;
using Xunit;
using MelriZa.Utils;

namespace MelriZa.Tests;

public class FilterTests
{
    /// <summary>The filter view as FilterView sets it up: its data, its element list and its four filter rows.</summary>
    private static (FilterViewCoreService<ElementItem> Service, FilterData<ElementItem> Data, MelriZa.Abstractions.Interfaces.UI.Controls.Generic.IListControl<ElementItem> List) FilterView(TestModel model)
    {
        // The list is made first because the fake view and the returned tuple must share the same
        // instance, or the tests would read a list the service never fills.
        var list = FakeView.List(model);
        var data = new FilterData<ElementItem>();
        var view = FakeView.Of<IFilterView<ElementItem>>(("ListControl", list), ("Data", data),
            ("CategoriesControl", FakeView.Of<IFilterItemsControl>()), ("FamiliesControl", FakeView.Of<IFilterItemsControl>()),
            ("TypesControl", FakeView.Of<IFilterItemsControl>()), ("ParametersControl", FakeView.Of<IFilterItemsControl>()));
        // The service reads the rows' controls and data through the view, so the view's members
        // set above are all it sees.
        var service = new FilterViewCoreService<ElementItem>(model.App, view);
        // Every test starts from the state this call sets up.
        service.SetInitialValues();
        return (service, data, list);
    }

    [Fact]
    public void FilterNarrowsByCategoryTypeAndParameterConditionsWithAndOr()
    {
        var model = new TestModel();
        List<Wall> walls = model.AddRectangleOfWalls();
        using (var t = new Transaction(model.Document, "Type and marks"))
        {
            t.Start();
            // 300 / 304.8 turns 300 mm into feet, the unit lengths are given in here.
            var thick = new WallType(model.Document, "Basic 300", WallKind.Basic, 300 / 304.8);
            // Walls 0 and 1 take Basic 300; walls 2 and 3 keep the rectangle's type. Only wall 0
            // (A1) and wall 2 (B2) get a Mark.
            walls[0].ChangeTypeId(thick.Id);
            walls[1].ChangeTypeId(thick.Id);
            walls[0].AddNamedParameter("Mark", StorageType.String, null, "A1");
            walls[2].AddNamedParameter("Mark", StorageType.String, null, "B2");
            t.Commit();
        }
        var (service, data, list) = FilterView(model);
        // Ids are sorted so the asserts do not depend on listing order.
        IEnumerable<long> Listed() => list.Data.ListedItems.Select(i => i.IdValue).OrderBy(v => v);

        // Nothing picked yet: the code asks for a category and lists nothing.
        service.RetrieveElements(ListInteraction.Override);
        // Single() also checks that exactly one dialog was shown.
        Assert.Equal(MessageStrings.CategoryItemRequired, model.User.Dialogs.Single().DialogText);
        Assert.Empty(list.Data.ListedItems);

        Assert.Contains("Walls", data.CategoryNames);
        service.AddCategoryItem();
        data.CategoryItems[0].CategoryName = "Walls";
        // The name is set on the row before its selection process runs; the process is what fills
        // FamilyNames.
        service.CategorySelectionProcess(data.CategoryItems[0]);
        Assert.Equal(new[] { "Basic Wall" }, data.FamilyNames);
        service.AddFamilyItem();
        service.FamilySelectionProcess(data.FamilyItems[0]);
        Assert.Equal(new[] { "Basic 200", "Basic 300" }, data.TypeNames);
        service.RetrieveElements(ListInteraction.Override);
        Assert.Equal(walls.Select(w => w.Id.Value), Listed());

        // Mark = A1 OR length > 4500 mm, then AND.
        service.AddParameterItem();
        var mark = data.ParameterItems[0];
        mark.ParameterName = "Mark (I)";
        service.ParameterSelectionProcess(mark);
        // The values offered are the distinct Marks present in the model, sorted; walls without a
        // Mark add none.
        Assert.Equal(new[] { "A1", "B2" }, mark.ParameterValues);
        mark.Condition = Condition.EqualTo;
        mark.SelectedParameterValue = "A1";
        service.AddParameterItem();
        var length = data.ParameterItems[1];
        length.ParameterName = "CURVE_ELEM_LENGTH (I)";
        service.ParameterSelectionProcess(length);
        length.Condition = Condition.Greater;
        length.UserInputValue = "4500";
        service.RetrieveElements(ListInteraction.Override);
        // With the default OR: wall 0 passes on Mark = A1 and wall 2 on length > 4500 mm. So walls
        // 0 and 2 are the long sides and walls 1 and 3 the short ones.
        Assert.Equal(new[] { walls[0].Id.Value, walls[2].Id.Value }, Listed());
        length.IsOrOperator = false;
        service.RetrieveElements(ListInteraction.Override);
        // With AND only wall 0 has both the Mark and the length.
        Assert.Equal(new[] { walls[0].Id.Value }, Listed());

        // A type row narrows the items the conditions look at.
        service.AddTypeItem();
        data.TypeItems[0].TypeName = "Basic 300";
        service.TypeSelectionProcess(data.TypeItems[0]);
        length.IsOrOperator = true;
        service.RetrieveElements(ListInteraction.Override);
        // The type row leaves walls 0 and 1. Under OR, wall 0 passes on its Mark, and wall 1 fails
        // both tests because it has no Mark and is short. Wall 2 is no longer looked at.
        Assert.Equal(new[] { walls[0].Id.Value }, Listed());
    }

    /// <summary>
    /// Cases: left-to-right + and -, so 1-5+2 = -2. 8/4*2 = 4. Brackets side by side multiply, so
    /// 2*3 = 6. Feet and inches come out in feet: 5.5 - 1 = 4.5, and 5 + 6.5/12 plus 2 + 3.25/12
    /// gives 7.8125. A comma is read as the decimal point.
    /// </summary>
    [Theory]
    [InlineData("1-5+2", -2.0)]
    [InlineData("8/4*2", 4.0)]
    [InlineData("(0.5*4)(3)", 6.0)]
    [InlineData("(1+1)(1-4)", -6.0)]
    [InlineData("5'", 5.0)]
    [InlineData("5' 6\" - 1'", 4.5)]
    [InlineData("5' 6 1/2\" + 2' 3 1/4\"", 7.8125)]
    [InlineData("1,5", 1.5)]
    public void TypedValuesAreWorkedOutLikeOrdinaryArithmetic(string typed, double expected)
    {
        double value = NumbersConverter.FormulaResultFromString(typed, out bool invalid);

        Assert.False(invalid);
        // Nine decimal places leave room for the inch fractions.
        Assert.Equal(expected, value, 9);
    }
}
