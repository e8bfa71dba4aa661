/*
 * Converts lengths between millimetres, the project's units and the host's internal units, checks
 * and stores parameter values, lists family names, type names and global parameters, and refreshes
 * cached lists on storage. Every method fetches the open document from app.GetDocument() on each
 * call, so results follow whichever document is current. The three conversion methods return 0
 * when no document is open. The Update methods collect elements and write the result of a
 * GetOrdered helper into a storage property, replacing the earlier list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services.Host;
using MelriZa.Extensions;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Model.Tree.Items.Generic;

namespace MelriZa.Services;

public partial class RevitDataRetriever : IDataRetriever
{
    /// <summary>
    /// With no open document the result is 0 rather than an exception.
    /// </summary>
    public double ConvertMillimeterToProjectUnits(double value) =>
    app.GetDocument() is { } document
        ? document.MillimeterToProjectUnits(value)
        : 0d;

    /// <summary>
    /// Turns a project-unit length into the host's internal length units; 0 without a document.
    /// </summary>
    public double ConvertLenghtToHostUnits(double value) =>
        app.GetDocument() is { } document
        ? document.ConvertLenghtToRevitUnits(value)
        : 0;

    /// <summary>
    /// Reverse of ConvertLenghtToHostUnits: internal units back to project units, 0 without a
    /// document.
    /// </summary>
    public double ConvertLengthHostUnitsToProjectUnits(double value) =>
        app.GetDocument() is { } document
        ? document.ConvertLenghtFromRevitUnits(value)
        : 0;

    public bool UpdateDoubleParamValues(ParameterData<double> parameter, double value, double? internalValue = null, string? valueAsString = null)
    {
        // The value is checked against parameter.Requirement before anything is written, so a
        // failed check leaves the parameter untouched and returns false.
        if (value.CheckRequirement(parameter.Requirement))
        {
            // Without an explicit string, value.ToString() is used, which formats with the current
            // culture.
            parameter.SetValueAsString(valueAsString ?? value.ToString());
            parameter.Value = value;
            // When no internal value is given it is derived by converting value as a project-unit
            // length, so value must already be in project units.
            parameter.InternalValue = internalValue ?? ConvertLenghtToHostUnits(value);
            return true;
        }
        return false;
    }

    public bool UpdateIntParamValues(ParameterData<int> parameter, int value, string? valueAsString = null)
    {
        // The int is widened to double so the same requirement check used for lengths applies.
        if (((double)value).CheckRequirement(parameter.Requirement))
        {
            parameter.SetValueAsString(valueAsString ?? value.ToString());
            parameter.Value = value;
            // Integers carry no units, so the internal value is the value itself.
            parameter.InternalValue = value;
            return true;
        }
        return false;
    }


    public bool TryParseLengthFormula(string formula, out double parsedValue, out double parsedInternalValue)
    {
        var document = app.GetDocument();

        // The formula is parsed into internal units, then converted back for parsedValue; that
        // conversion runs even when parsing fails, so parsedValue then mirrors whatever the parse
        // left in parsedInternalValue.
        var success = document.TryParseLengthFormula(formula, out parsedInternalValue);
        parsedValue = document.ConvertLenghtFromRevitUnits(parsedInternalValue);

        return success;
    }

    //-----------------------------------------------------

    public string GetTypeNameMinusFamilyName(string familyAndTypeName)
    {
        // A null name returns null without calling the extension.
        if (familyAndTypeName == null) return null;

        return familyAndTypeName.GetTypeNameMinusFamilyName();
    }

    public string GetFamilyNameMinusTypeName(string familyAndTypeName)
    {
        if (familyAndTypeName == null) return null;

        return familyAndTypeName.GetFamilyNameMinusTypeName();
    }

    public string GetRoomLevelName<T>(T item) where T : BimListItem<T>, IListItem<T>, new()
    {
        // An empty string comes back for a null item or when the element found in the current
        // document is not a Room.
        if (item != null)
            if (item.GetElement(app.GetDocument()) is Room room)
                return room.Level.Name;

        return "";
    }

    public ObservableCollection<string> GetModelCategoriesNames(bool includeSubCategories = false)
    {
        // The category dictionaries are read from the open document each time the names are asked for.
        app.GetDocument()?.SetAllModelCategories();
        return DocumentRetrievalExtensions.ModelCategoriesList(includeSubCategories);
    }

    public ObservableCollection<string> GetFamilyNamesByCategory(string categoryName, bool includeLinkedModels = false)
    {
        var document = app.GetDocument();

        List<string> list;

        // An unknown category name maps to INVALID, and then element types of every category are
        // searched.
        var builtInCategory = DocumentRetrievalExtensions.GetBuiltInModelCategory(categoryName);

        // With LimitToVisible set, collection is restricted to the active view; a null view id
        // searches the whole model.
        var viewId = (app.StateManager?.Definitions?.LimitToVisible ?? false) ? document?.ActiveView?.Id : null;

        if (builtInCategory == BuiltInCategory.INVALID)
        {
            // ToHashSet drops repeated elements, blank family names are skipped and GroupBy keeps
            // one name per family; two door types and one window type give "Door" and "Window".
            list = app.GetDocument()
                ?.GetElementsOfClass<ElementType>(includeLinkedModels, viewId)
                .ToHashSet()
                .Where(t => t.FamilyName != null && t.FamilyName != "")

                .GroupBy(t => t.FamilyName)
                .Select(g => g.First().FamilyName)
                .ToList();
        }
        else
        {
            list = app.GetDocument()
                ?.GetElementsOfCategory<ElementType>(builtInCategory, includeLinkedModels, viewId)
                .ToHashSet()
                .Where(t => t.FamilyName != null && t.FamilyName != "")

                .GroupBy(t => t.FamilyName)
                .Select(g => g.First().FamilyName)
                .ToList();
        }

        // Names are sorted with the default string comparer; a null document or no matches gives a
        // new empty collection.
        if (list != null && list.Count > 0)
        {
            list.Sort();
            return new ObservableCollection<string>(list);
        }

        else return new();
    }

    public ObservableCollection<string> GetTypeNamesByFamily(string familyName, bool includeLinkedModels = false)
    {
        var document = app.GetDocument();
        var viewId = (app.StateManager?.Definitions?.LimitToVisible ?? false) ? document?.ActiveView.Id : null;

        // Type names are not deduplicated, so two types in the family sharing a name, one in a
        // linked model for example, both appear.
        var list = document
            ?.GetElementsOfClass<ElementType>(includeLinkedModels, viewId)
            .ToHashSet()
            .Where(t => t.FamilyName == familyName).Select(t => t.Name).ToList();

        if (list != null && list?.Count > 0)
        {
            list.Sort();
            return new ObservableCollection<string>(list);
        }

        else return new();
    }

    /// <summary>
    /// Builds display-ready lists of the document's Length and Integer global parameters, each
    /// sorted by name.
    /// </summary>
    public (List<ParameterData<double>> DoubleParams, List<ParameterData<int>> IntParams) GetAllLengthAndIntGlobalParamaters()
    {
        var document = app.GetDocument();

        var doubleParameters = new HashSet<ParameterData<double>>();
        var intParameters = new HashSet<ParameterData<int>>();

        // When the document does not allow global parameters, both lists come back empty.
        if (GlobalParametersManager.AreGlobalParametersAllowed(document))
            foreach (var param in GlobalParametersManager.GetAllGlobalParameters(document))
            {
                var globalParam = document?.GetElement(param) as GlobalParameter;

                if (globalParam == null) continue;

                // Only Length and Integer spec types are kept; every other type is skipped.
                if (globalParam.GetDefinition().GetDataType() == SpecTypeId.Length)
                {
                    var paramName = globalParam.GetDefinition().Name;

                    // The stored internal value is converted to project units and rounded to 5
                    // decimals, so 1.234567891 becomes 1.23457; it is 0 when the document is null
                    // or the value is not a DoubleParameterValue.
                    var paramValue = Math.Round(document != null
                        ? globalParam.GetValue() is DoubleParameterValue doubleParameterValue
                        ? document.ConvertLenghtFromRevitUnits(doubleParameterValue.Value) :
                        0 : 0, 5);

                    // UIName pairs name and value, such as "Height: 2.5"; IdValue falls back to -1
                    // when no id is available.
                    var itemData = new ParameterData<double>()
                    {
                        Name = globalParam?.GetDefinition()?.Name,
                        IdValue = globalParam?.Id?.GetValue() ?? -1,
                        UIName = $"{paramName}: {paramValue}",
                        IsGlobal = true,
                        GlobalValue = paramValue
                    };

                    doubleParameters.Add(itemData);
                }

                else if (globalParam.GetDefinition().GetDataType() == SpecTypeId.Int.Integer)
                {
                    var paramName = globalParam.GetDefinition().Name;

                    // A value that is not an IntegerParameterValue is shown as 0.
                    var paramValue = globalParam.GetValue() is IntegerParameterValue intParameterValue
                        ? intParameterValue.Value : 0;

                    var itemData = new ParameterData<int>()
                    {
                        Name = globalParam?.GetDefinition()?.Name,
                        IdValue = globalParam?.Id?.GetValue() ?? -1,
                        UIName = $"{paramName}: {paramValue}",
                        IsGlobal = true,
                        GlobalValue = paramValue
                    };

                    intParameters.Add(itemData);
                }
            }

        // Sorting by Name gives a stable order regardless of the manager's enumeration order.
        return (
            doubleParameters.OrderBy (p => p.Name).ToList(), 
            intParameters.OrderBy(p => p.Name).ToList()
        );
    }

    //-----------------------------------------------------

    public void UpdateImportInstances(string extension, bool includeLinkedModels = false)
    {
        var doc = app.GetDocument();

        // Only the category name is lowercased, so extension must be lowercase to match: "dwg"
        // matches a name ending in ".DWG", but "DWG" matches nothing.
        var instances = doc
            ?.GetElementsOfClass<ImportInstance>(includeLinkedModels)
            ?.Where(i => i.Category?.Name?.ToLower()?.EndsWith(extension) ?? false);

        storage.ImportInstances = GetOrderedImportInstances(instances);
    }

    public void UpdateLocalLevels()
    {
        var document = app.GetDocument();

        // Passing false keeps levels to the host document only.
        var levels = document?.GetElementsOfClass<Level>(false);

        storage.LocalLevels = GetOrderedLevels(levels);
    }

    public void UpdateRoomLevels(bool includeLinkedModels = false)
    {
        // Room levels are derived from the rooms, which may come from linked models.
        var rooms = app.GetDocument().GetElementsOfClass<Room>(includeLinkedModels);

        storage.RoomLevels = GetOrderedRoomLevels(rooms);
    }

    public void UpdateLocalWallTypesData()
    {
        var document = app.GetDocument();

        var wallTypes = document?.GetElementsOfClass<WallType>(false);

        storage.LocalWallTypesData = GetOrderedWallTypesData(wallTypes);
    }

    public void UpdateInstancedWallTypes(bool includeLinkedModels = false)
    {
        var wallsList = new List<Element>();
        var document = app.GetDocument();

        // Walls and face walls go into one Element list so a single helper orders both.
        wallsList.AddRange(document.GetElementsOfClass<Wall>(includeLinkedModels));

        wallsList.AddRange(document.GetElementsOfClass<FaceWall>(includeLinkedModels));

        // Both wall-type methods write storage.InstancedWallTypes, so whichever runs last
        // determines its contents.
        storage.InstancedWallTypes = GetOrderedInstancedBasicWallTypes(wallsList, false);
    }

    public void UpdateInstancedWallAndCurtainTypes(bool includeLinkedModels = false)
    {
        var wallsList = new List<Element>();
        var document = app.GetDocument();

        wallsList.AddRange(document.GetElementsOfClass<Wall>(includeLinkedModels));

        wallsList.AddRange(document.GetElementsOfClass<FaceWall>(includeLinkedModels));

        // Differs from UpdateInstancedWallTypes only in the helper used and the true flag passed.
        storage.InstancedWallTypes = GetOrderedInstancedWallAndCurtainTypes(wallsList, true);
    }
}
