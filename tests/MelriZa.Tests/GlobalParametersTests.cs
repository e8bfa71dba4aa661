using Autodesk.Revit.DB;
using MelriZa.Enums;
using MelriZa.Model.Dtos.Storage;
using Xunit;

namespace MelriZa.Tests;

public class GlobalParametersTests
{
    /// <summary>The features' SetCollections refresh the length and whole-number global parameters offered next to
    /// their values; a value bound to one that breaks its requirement takes the first one that keeps it.</summary>
    [Fact]
    public void LengthAndIntGlobalParametersAreOfferedAndBound()
    {
        var model = new TestModel();
        GlobalParameter height, sill, floors;
        using (var t = new Transaction(model.Document, "Globals"))
        {
            t.Start();
            height = new GlobalParameter(model.Document, "Wall height", SpecTypeId.Length, new DoubleParameterValue(3000 / 304.8));
            sill = new GlobalParameter(model.Document, "Sill", SpecTypeId.Length, new DoubleParameterValue(-100 / 304.8));
            floors = new GlobalParameter(model.Document, "Floors", SpecTypeId.Int.Integer, new IntegerParameterValue(3));
            t.Commit();
        }
        var manager = model.App.ParametersManager;

        manager.UpdateGlobalParameters();
        Assert.Equal(new[] { "Sill: -100", "Wall height: 3000" }, manager.Storage.AllLengthGlobalParameterNames);
        Assert.Equal(new[] { sill.Id.Value, height.Id.Value }, manager.Storage.AllLengthGlobalParameters.Select(p => p.IdValue));
        Assert.Equal(new[] { "Floors: 3" }, manager.Storage.AllIntGlobalParameterNames);
        Assert.Equal(floors.Id.Value, manager.Storage.AllIntGlobalParameters.Single().IdValue);
        Assert.True(manager.Storage.AreThereLengthGlobalParameters && manager.Storage.AreThereIntGlobalParameters);

        // A positive length bound to the negative sill: the wall height is taken in its place.
        var offset = new ParameterData<double> { IsGlobal = true, UIName = "Sill: -100", Requirement = ValueRequirement.Positive };
        manager.SeGlobalParameterData(offset);
        Assert.True(offset.IsGlobal);
        Assert.Equal("Wall height: 3000", offset.UIName);
        Assert.Equal(height.Id.Value, offset.IdValue);
        Assert.Equal(3000, offset.GlobalValue, 5);
    }
}
