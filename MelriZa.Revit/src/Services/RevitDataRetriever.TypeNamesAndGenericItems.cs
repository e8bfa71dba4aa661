/*
 * Turns cached element types and model elements into the name sets and list items that the rest of
 * the application uses. The name methods read a collection from the shared storage field. Typed
 * collections go through GetFamilyAndTypeNamesForElementTypes, which yields pairs whose keys are
 * kept, while profiles and materials contribute their own Name. A HashSet drops repeated names.
 * The item methods read the current document through app, narrow to the active view when the
 * LimitToVisible definition is set, fetch element data through document extension methods and
 * convert each entry with CreateItem<T>. Picking first reuses the user's pre-selection when asked
 * to, and otherwise falls back to interactive picking.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services.Host;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Model.Data;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;

namespace MelriZa.Services;

public partial class RevitDataRetriever : IDataRetriever
{
    /// <summary>
    /// Collects the keys of the pairs built from the instanced wall types. The set keeps one copy
    /// of a key that appears twice, so the result can be smaller than the number of types. The
    /// sibling methods below follow the same pattern for other storage collections.
    /// </summary>
    public HashSet<string> GetInstancedFamilyPlusWallTypeNames()
    {
        var names = new HashSet<string>();
        foreach (var instancedType in GetFamilyAndTypeNamesForElementTypes(storage.InstancedWallTypes)
                     .Select(t => t.Key))
        {
            names.Add(instancedType);
        }

        return names;
    }

    public HashSet<string> GetInstancedFamilyPlusBoundaryTypeNames()
    {
        var names = new HashSet<string>();
        foreach (var instancedType in 
                 GetFamilyAndTypeNamesForElementTypes(storage.InstancedBoundaryTypes).Select(t => t.Key))
        {
            names.Add(instancedType);
        }

        return names;
    }

    public HashSet<string> GetLocalFamilyPlusFloorTypeNames()
    {
        var names = new HashSet<string>();
        foreach (var boundaryType in 
                 GetFamilyAndTypeNamesForElementTypes(storage.LocalFloorTypes).Select(t => t.Key))
        {
            names.Add(boundaryType);
        }

        return names;
    }

    /// <summary>
    /// Reads storage.InstancedFloorTypes, the same collection the Floor mode of the
    /// dividing-element method reads, so both return the same set.
    /// </summary>
    public HashSet<string> GetInstancedlFamilyPlusFloorTypeNames()
    {
        var names = new HashSet<string>();
        foreach (var boundaryType in 
                 GetFamilyAndTypeNamesForElementTypes(storage.InstancedFloorTypes).Select(t => t.Key))
        {
            names.Add(boundaryType);
        }

        return names;   
    }
    
    public HashSet<string> GetLocalFamilyPlusCeilingTypeNames()
    {
        var names = new HashSet<string>();
        foreach (var boundaryType in 
                 GetFamilyAndTypeNamesForElementTypes(storage.LocalCeilingTypes).Select(t => t.Key))
        {
            names.Add(boundaryType);
        }

        return names;
    }
    
    public HashSet<string> GetLocalFrameTypeNames(bool isDoorsRetrieval)
    {
        // isDoorsRetrieval picks the local door types when true and the local window types when
        // false.
        var elementTypes = isDoorsRetrieval
            ? storage.LocalDoorTypes
            : storage.LocalWindowTypes;
        
        var names = new HashSet<string>();
        foreach (var hostedType in
                 GetFamilyAndTypeNamesForElementTypes(elementTypes)?.Select(t => t.Key))
        {
            names.Add(hostedType);
        }

        return names;
    }

    public HashSet<string> GetInstancedFamilyPlusFrameTypeNames(bool isDoorsRetrieval)
    {
        // Same switch as in GetLocalFrameTypeNames, but over the instanced door and window
        // collections.
        var elementTypes = isDoorsRetrieval
            ? storage.InstancedDoorTypes
            : storage.InstancedWindowTypes;
        
        var names = new HashSet<string>();
        foreach (var instancedType in
                 GetFamilyAndTypeNamesForElementTypes(elementTypes).Select(t => t.Key))
        {
            names.Add(instancedType);
        }

        return names;
    }

    /// <summary>
    /// Profiles are named directly by their Name rather than through
    /// GetFamilyAndTypeNamesForElementTypes, so only that bare name goes into the set.
    /// </summary>
    public HashSet<string> GetLocalProfileTypeNames()
    {
        var names = new HashSet<string>();
        var curves = storage.LocalProfileTypes;
        
        foreach (var curve in 
                 curves?.Select(l => l.Name))
        {
            names.Add(curve);
        }

        return names;
    }

    public HashSet<string> GetInstancedFamilyPlusDivindingElementTypeNames(
        DividingCategoryMode divindingCategoryMode
        )
    {
        // Each mode returns the names of its own cached types.
        if (divindingCategoryMode == DividingCategoryMode.Ceiling)
        {
            var names = new HashSet<string>();
            foreach (var ceilingType in GetFamilyAndTypeNamesForElementTypes(storage.InstancedCeilingTypes)
                         .Select(t => t.Key))
            {
                names.Add(ceilingType);
            }
            return names;
        } 
        
        if (divindingCategoryMode == DividingCategoryMode.Floor)
        {
            var names = new HashSet<string>();
            foreach (var floorType in
                     GetFamilyAndTypeNamesForElementTypes(storage.InstancedFloorTypes).Select(t => t.Key))
            {
                names.Add(floorType);
            }
            return names;
        }
        
        if (divindingCategoryMode == DividingCategoryMode.Roofs)
        {
            var names = new HashSet<string>();
            foreach (var roofType in
                     GetFamilyAndTypeNamesForElementTypes(storage.InstancedRoofTypes).Select(t => t.Key))
            {
                names.Add(roofType);
            }
            return names;
        } 
        
        // Any mode other than Ceiling, Floor or Roofs yields an empty set rather than null.
        return new HashSet<string>();
    }

    /// <summary>
    /// Material names come straight from each material's Name, so two materials that share a name
    /// collapse into one entry.
    /// </summary>
    public HashSet<string> GetLocalMaterialNames()
    {
        var names = new HashSet<string>();
        var materials = storage.LocalMaterials;
        
        foreach (var material in 
                 materials?.Select(l => l.Name))
        {
            names.Add(material);
        }

        return names;
    }

    /// <summary>
    /// Reads the instanced part materials from storage instead of LocalMaterials, and otherwise
    /// works like GetLocalMaterialNames.
    /// </summary>
    public HashSet<string> GetInstancedPartMaterialNames()
    {
        var names = new HashSet<string>();
        var materials = storage.InstancedLocalPartMaterials;
        
        foreach (var material in 
                 materials?.Select(l => l.Name))
        {
            names.Add(material);
        }

        return names;
    }

    /// <summary>
    /// Resolves the category name to a built-in category, passing includeSubCategories to
    /// GetBuiltInModelCategory, and returns one item per element found. It returns null when there
    /// is no document or the extension returns null. A call with only two arguments binds to the
    /// two-parameter overload below, because C# prefers the candidate that needs no default-filled
    /// optional parameter.
    /// </summary>
    public List<T> GetItemsOfCategoryByFiltering<T>(
        string categoryName, 
        bool includeLinkedModels,
        bool includeSubCategories = false
        )
        where T : BimListItem<T>, IListItem<T>, new()
    {
        var doc = app.GetDocument();
        // The active view id is passed only when LimitToVisible is exactly true. A missing state
        // manager, missing definitions or false all give null here.
        var activeView = app.StateManager?.Definitions?.LimitToVisible == true 
            ? app.GetDocument()?.ActiveView?.Id 
            : null;
        
        if (doc is null)
        {
            return null;
        }
        
        var builtInModelCategory = categoryName.GetBuiltInModelCategory(includeSubCategories);
        
        var elementsData = doc.GetElementsDataOfParamCategory<Element>(
            builtInModelCategory,
            includeLinkedModels,
            activeView);
        
        if (elementsData is null)
        {
            return null;
        }

        var items = elementsData
            .Select(d =>
            {
                var element = d.Element;
                var linkInstanceId = d.LinkInstanceId;
                // Elements from a linked model carry a link instance id, and its value is passed
                // to CreateItem. Host elements have none and pass null.
                return element.CreateItem<T>(linkInstanceId?.GetValue());
            });
        
        return items?.ToList();
    }
    
    /// <summary>
    /// Follows the same flow as the category variant, but asks GetElementsDataOfFamily for the
    /// elements of the named family.
    /// </summary>
    public List<T> GetItemsOfFamilyByFiltering<T>(string familyName, bool includeLinkedModels)
        where T : BimListItem<T>, IListItem<T>, new()
    {
        var doc = app.GetDocument();
        var activeView = app.StateManager?.Definitions?.LimitToVisible == true 
            ? app.GetDocument()?.ActiveView?.Id 
            : null;
        
        if (doc is null)
        {
            return null;
        }
        
        var items = doc
            .GetElementsDataOfFamily<Element>(familyName, includeLinkedModels, activeView)
            .Select(d =>
            {
                var element = d.Element;
                var linkInstanceId = d.LinkInstanceId;
                return element.CreateItem<T>(linkInstanceId?.GetValue());
            });
        
        return items?.ToList();
    }

    /// <summary>
    /// Selects elements by type name. It returns null both when there is no document and when the
    /// extension yields null, so callers must tell null apart from an empty list.
    /// </summary>
    public List<T> GetItemsOfTypeByFiltering<T>(string typeName, bool includeLinkedModels)
        where T : BimListItem<T>, IListItem<T>, new()
    {
        var doc = app.GetDocument();
        var activeView = app.StateManager?.Definitions?.LimitToVisible == true 
            ? app.GetDocument()?.ActiveView?.Id 
            : null;

        if (doc is null)
        {
            return null;
        }
        
        var elementsData = doc.GetElementsDataOfType<Element>(typeName, includeLinkedModels, activeView);
        
        if (elementsData is null)
        {
            return null;
        }
        
        var items = elementsData
            .Select(d =>
            {
                var element = d.Element;
                var linkInstanceId = d.LinkInstanceId;
                return element.CreateItem<T>(linkInstanceId?.GetValue());
            });
        
        return items?.ToList();
    }

    /// <summary>
    /// Uses GetElementsDataOfModelCategory instead of the parameter-category lookup, never requests
    /// subcategories, and fills the list with a plain loop, so no elements give an empty list.
    /// </summary>
    public List<T> GetItemsOfCategoryByFiltering<T>(string retrievalCategory, bool includeLinkedModels) 
        where T : BimListItem<T>, IListItem<T>, new()
    {
        var doc = app.GetDocument();
        var activeView = app.StateManager?.Definitions?.LimitToVisible == true 
            ? app.GetDocument()?.ActiveView?.Id 
            : null;
        var selectedElements = new List<T>();
        var builtInModelCategory = retrievalCategory.GetBuiltInModelCategory(false);
        var elementsData = doc.GetElementsDataOfModelCategory<Element>(
            builtInModelCategory, 
            includeLinkedModels, 
            activeView);
        
        foreach (var elementData in elementsData)
        {
            selectedElements.Add(elementData.Element
                .CreateItem<T>(elementData.LinkInstanceId?.GetValue()));
        }

        return selectedElements;
    }

    /// <summary>
    /// Returns either the filtered pre-selection or the result of an interactive pick. The
    /// pre-selection path is taken only when something is already selected and listInteraction is
    /// FilterPreSelection. Any other interaction mode goes straight to picking, even when a
    /// selection exists.
    /// </summary>
    public List<T> GetItemsOfCategoryByPicking<T>(
        string retrievalCategory,
        ListInteraction listInteraction,
        bool includeLinkedModels = false
        )
         where T : BimListItem<T>, IListItem<T>, new()
    {
        var uiDoc = app.GetUIDocument();
        
        // The current selection of the UI document is checked for null and emptiness before it is
        // used.
        var selectedIds = uiDoc.Selection.GetElementIds();

        var builtInModelCategory = retrievalCategory.GetBuiltInModelCategory(false);
        if (selectedIds != null && selectedIds.Count > 0 && 
            listInteraction == ListInteraction.FilterPreSelection)
        {
            var preSelectedItems = new List<T>();

            foreach (var selectedId in selectedIds)
            {
                // An element whose lookup or category access throws, for example one with no
                // category, is skipped by the empty catch, and the loop moves on.
                try
                {
                    var element = uiDoc.Document.GetElement(selectedId);
                    // The all-categories label accepts every selected element. Otherwise the
                    // element's category id must equal the built-in category resolved from
                    // retrievalCategory, compared as a long.
                    if (retrievalCategory == GeneralStrings.Category_AllCategories ||
                        element.Category.Id.GetValue() == (long)builtInModelCategory)
                    {
                        // Pre-selected items get -1L as the link argument, and includeLinkedModels
                        // plays no part in this path.
                        preSelectedItems.Add(element.CreateItem<T>(-1L));
                    }
                }
                catch{}
            }
            // If nothing in the pre-selection matched the wanted category, the method does not
            // return an empty list but falls through to picking.
            if (preSelectedItems?.Count > 0)
            {
                return preSelectedItems;
            }
        }

        return PickModelElementsByCategory<T>(retrievalCategory, includeLinkedModels);
    }

    /// <summary>
    /// Keeps graphics styles whose name equals importInstanceName and returns one item per graphics
    /// style category name. For example, three matches whose categories are named A, A and B give
    /// two items: the first A and the B. An empty list, not null, comes back when there is no
    /// document or nothing matches.
    /// </summary>
    public List<T> GraphicStyleItemsByFiltering<T>(
        string importInstanceName,
        bool includeLinkedModels = false
        )
        where T : BimListItem<T>, IListItem<T>, new()
    {
        var selectedLines = new List<T>();
        
        var doc = app.GetDocument();
        var activeView = app.StateManager?.Definitions?.LimitToVisible == true 
            ? app.GetDocument()?.ActiveView?.Id 
            : null;
        
        var gsData = doc?.GetElementsDataOfClass<GraphicsStyle>(includeLinkedModels, activeView);

        // Create a list of selected graphic styles from gs
        if (gsData?.Count > 0)
        {
            // Each group has at least one member, so FirstOrDefault yields an entry for every
            // group, and the mapping after it runs once per category name.
            selectedLines = 
                gsData
                    .Where(d => 
                        d.Element?.Name == importInstanceName)
                    .GroupBy(d => d.Element?.GraphicsStyleCategory.Name)
                    .Select(g => g.FirstOrDefault())
                    .Select(d =>
                    {
                        var element = d.Element;
                        var linkInstanceId = d.LinkInstanceId;
                        return element.CreateItem<T>(linkInstanceId?.GetValue());
                    })
                    .ToList();
        }
        
        return selectedLines;
    }

    /// <summary>
    /// Returns the model curves of one of two fixed category ids, chosen by selectedLinesSource.
    /// The room separators label picks one id, and any other value picks the other. If no data is
    /// found, the result is an empty list.
    /// </summary>
    public List<T> ModelLineItemsByFiltering<T>(
        string selectedLinesSource,
        bool includeLinkedModels = false
        )
        where T : BimListItem<T>, IListItem<T>, new()
    {
        var selectedLines = new List<T>();
        
        var doc = app.GetDocument();
        var activeView = app.StateManager?.Definitions?.LimitToVisible == true 
            ? app.GetDocument()?.ActiveView?.Id 
            : null;

        var modelLinesData = doc.GetElementsDataOfClass<ModelCurve>(includeLinkedModels, activeView);
        
        // Create a list of selected model lines
        if (modelLinesData?.Count > 0)
        {
            // Both branches map elements the same way and differ only in the category id tested in
            // the Where clause.
            selectedLines = selectedLinesSource == GeneralStrings.LinesMode_RoomSeparators
                ? modelLinesData
                    .Where(d => d.Element.Category.Id.GetValue() == -2000066)
                    .Select(d =>
                    {
                        var element = d.Element;
                        var linkInstanceId = d.LinkInstanceId;
                        return element.CreateItem<T>(linkInstanceId?.GetValue());
                    })
                    .ToList()
                : modelLinesData
                    .Where(d => d.Element.Category.Id.GetValue() == -2000051)
                    .Select(d =>
                    {
                        var element = d.Element;
                        var linkInstanceId = d.LinkInstanceId;
                        return element.CreateItem<T>(linkInstanceId?.GetValue());
                    })
                    .ToList();
        }

        return selectedLines;
    }
}
