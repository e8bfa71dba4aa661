/*
 * Gathers Revit elements (walls, columns and framing; doors or windows; floors, roofs or ceilings)
 * and turns each one into a list item of type T through CreateItem, passing a link instance id and
 * null. The two picking methods first read the user's current selection when listInteraction is
 * SelectionPreSelection, and return at once if anything matched. Otherwise they prompt for
 * interactive picking in the host or in linked models, moving focus to the host viewport before
 * the prompt and restoring it after. The two filtering methods collect by category or class,
 * limited to the active view when StateManager's Definitions.LimitToVisible is set. Unless
 * familyAndTypeName equals GeneralStrings.Type_AllTypes, every method keeps only elements whose
 * Name equals the result of GetTypeNameMinusFamilyName on that string.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.UI;
using MelriZa.Extensions;
using MelriZa.Filters;
using MelriZa.Model.Data;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;
using MelriZa.Enums.Modes;
using MelriZa.Enums;
using Element = Autodesk.Revit.DB.Element;
using StructuralType = Autodesk.Revit.DB.Structure.StructuralType;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Services.Host;

namespace MelriZa.Services;

/// <summary>
/// Handles the actual retrieval of Revit model objects.
/// </summary>
public partial class RevitDataRetriever : IDataRetriever
{
    // Methods ____________________________________________________________

    /// <summary>
    /// Retrieves walls, columns and framing from the current selection or by mouse picking, filtered by family and type name.
    /// </summary>
    /// <param name="familyAndTypeName">A string showing "Family name" and "Family type name": "Wall: Interior - 90 mm Partition (1-hr)"</param>
    public List<T> BasicWallBeamColumnItemsByPicking<T>(string familyAndTypeName, ListInteraction listInteraction, bool includeLinkedModels = false) where T : BimListItem<T>, IListItem<T>, new()
    {
        // The method always returns this list and never null, so a cancelled pick or an empty
        // selection gives callers an empty list.
        var items = new List<T>();
        var uiDocument = app.GetUIDocument();


        // Select by selection -----------------------
        if (listInteraction == ListInteraction.SelectionPreSelection)
        {
            // If nothing is pre-selected, this branch adds nothing and control falls through to
            // interactive picking below.
            var selectedIds = uiDocument.Selection.GetElementIds();

            if (selectedIds is not null && selectedIds.Count > 0)
            {
                foreach (var id in selectedIds)
                {
                    // The try wraps one id at a time, so an exception while reading one element
                    // skips only that id and the loop goes on with the rest.
                    try
                    {
                        var element = uiDocument.Document.GetElement(id);

                        // Walls and the listed column, framing and FaceWall cases add the same
                        // item, and both pass -1 as the link id because pre-selected ids are
                        // resolved in the host document only. For example, with the all-types
                        // string every selected wall is added, while any other string also
                        // requires a matching element Name.
                        if
                            (
                                familyAndTypeName == GeneralStrings.Type_AllTypes
                                ||
                                element.Name == familyAndTypeName.GetTypeNameMinusFamilyName()
                            )
                            if (element is Wall wall)
                                items.Add(element.CreateItem<T>(-1, null));
                            else if (element is FaceWall ||
                                element.IsElementFromCategory(BuiltInCategory.OST_Columns) ||
                                element.IsElementFromCategory(BuiltInCategory.OST_StructuralColumns) ||
                                element.IsElementFromCategory(BuiltInCategory.OST_StructuralFraming)
                            )
                                items.Add(element.CreateItem<T>(-1, null));
                    }
                    catch { }
                }

                // Only a non-empty result returns early. A selection with no matching elements
                // still leads to the picking prompt.
                if (items?.Count > 0)
                {
                    return items;
                }
            }
        }


        // Select by picking --------------------------
        IList<Reference>? references = null;
        // Both pick filters below receive this same category list, so host and linked picking
        // accept the same four categories.
        var categories = new List<BuiltInCategory>() {
            BuiltInCategory.OST_Walls,
            BuiltInCategory.OST_Columns,
            BuiltInCategory.OST_StructuralColumns,
            BuiltInCategory.OST_StructuralFraming
        };
        // PickObjects throws when the user cancels the pick. The empty catch swallows that and any
        // other failure, which leaves references null.
        try
        {
            // Linked picking uses ObjectType.LinkedElement, so the references point into link
            // instances. GetElementDataFromRerence is given includeLinkedModels later so it can
            // resolve them.
            if (includeLinkedModels)
            {
                app.StateManager?.FocusOnHostViewport(MessageStrings.SelectLinkedBoundaries);
                references = uiDocument.Selection.PickObjects
                                (
                                ObjectType.LinkedElement,
                                new LinkedElementsSelectionFilter(uiDocument.Document, categories),
                                MessageStrings.SelectLinkedBoundaries
                                );
            }
            else
            {
                app.StateManager?.FocusOnHostViewport(MessageStrings.SelectBoundaries);
                references = uiDocument.Selection.PickObjects
                                (
                                ObjectType.Element,
                                new ElementsSelectionFilter(categories),
                                MessageStrings.SelectBoundaries
                                );
            }
        }
        catch { }
        // This line sits after the try, so focus is restored whether picking finished or threw.
        app.StateManager?.RestoreMainContainerFocus();

        // references is null only when PickObjects threw, and then the still-empty list is
        // returned.
        if (references is null) return items;
        if (familyAndTypeName == GeneralStrings.Type_AllTypes)
        {
            // With the all-types string there is no name check. The link id passed is the
            // LinkInstanceId value, or null when the data has none.
            items.AddRange
                (
                references
                .Select(r => uiDocument.Document.GetElementDataFromRerence<Element>(r, includeLinkedModels))
                .Select(d => d.Element.CreateItem<T>(d.LinkInstanceId?.GetValue(), null))
                );
        }
        else
        {
            // Each reference is first resolved to element data, and the name test then runs on the
            // resolved element, including elements from links.
            items.AddRange
                (
                references
                .Select(r => uiDocument.Document.GetElementDataFromRerence<Element>(r, includeLinkedModels))
                .Where(e => e.Element.Name == familyAndTypeName.GetTypeNameMinusFamilyName())
                .Select(d => d.Element.CreateItem<T>(d.LinkInstanceId?.GetValue(), null))
                );
        }
        return items;
    }

    /// <summary>
    /// Retrieves doors or windows by filtering, by family and type name and optionally limited to the active view.
    /// </summary>
    /// <param name="familyAndTypeName">A string showing "Family name" and "Family type name": "Wall: Interior - 90 mm Partition (1-hr)"</param>
    public List<T> FrameItemsByFiltering<T>(string familyAndTypeName, bool isDoorsRetrieval, bool includeLinkedModels = false) where T : BimListItem<T>, IListItem<T>, new()
    {
        // Unlike the picking methods, this one never prompts. It reads the model directly by
        // category.
        var items = new List<T>();
        var revitDocument = app.GetDocument();
        // The null-forgiving operator means a missing StateManager throws here. A null viewId
        // leaves the query unrestricted by view, while LimitToVisible passes the active view's id.
        var viewId = app.StateManager!.Definitions.LimitToVisible ? revitDocument.ActiveView.Id : null;
        var doorWindowDataSet = new List<ElementData<FamilyInstance>>();
        // isDoorsRetrieval chooses between two categories only: true queries doors, and false
        // queries windows.
        if (isDoorsRetrieval)
        {
            doorWindowDataSet.AddRange(revitDocument.GetElementsDataOfCategory<FamilyInstance>(BuiltInCategory.OST_Doors, includeLinkedModels, viewId));
        }
        else
        {
            doorWindowDataSet.AddRange(revitDocument.GetElementsDataOfCategory<FamilyInstance>(BuiltInCategory.OST_Windows, includeLinkedModels, viewId));
        }

        // Filter by document and type
        if (doorWindowDataSet?.Count > 0)
        {
            // The all-types path maps every returned entry. The filtered path below uses
            // d.Element?.Name, so an entry with a null Element fails the name test instead of
            // throwing there.
            if (familyAndTypeName == GeneralStrings.Type_AllTypes)
            {
                items = doorWindowDataSet
                    .Select(d => d.Element.CreateItem<T>(d.LinkInstanceId?.GetValue(), null))
                    .ToList();
            }
            else
            {
                items = doorWindowDataSet
                    .Where(d => d.Element?.Name == familyAndTypeName.GetTypeNameMinusFamilyName())
                    .Select(d => d.Element.CreateItem<T>(d.LinkInstanceId?.GetValue(), null))
                    .ToList();
            }
        }

        // items starts empty and is replaced only when data was found, so an empty query returns
        // an empty list.
        return items;
    }

    /// <summary>
    /// Retrieves doors or windows from the current selection or by mouse picking, filtered by family and type name.
    /// </summary>
    /// <param name="familyAndTypeName">A string showing "Family name" and "Family type name": "Wall: Interior - 90 mm Partition (1-hr)"</param>
    public List<T> FrameItemsByPicking<T>(string familyAndTypeName, ListInteraction listInteraction, bool isDoorsRetrieval, bool includeLinkedModels = false) where T : BimListItem<T>, IListItem<T>, new()
    {

        var items = new List<T>();
        // This method follows the same selection-then-picking order as
        // BasicWallBeamColumnItemsByPicking, narrowed to a single door or window category.
        var uiDocument = app.GetUIDocument();

        // Select by selection -----------------------
        if (listInteraction == ListInteraction.SelectionPreSelection)
        {
            var selectedIds = uiDocument.Selection.GetElementIds();

            if (selectedIds is not null && selectedIds.Count > 0)
            {
                foreach (var id in selectedIds)
                {
                    try
                    {
                        var element = uiDocument.Document.GetElement(id);

                        // The name test runs first, then the category test. For example, a
                        // pre-selected door whose name matches is still dropped when windows are
                        // requested, because its category id is not OST_Windows.
                        if (familyAndTypeName == GeneralStrings.Type_AllTypes || element.Name == familyAndTypeName.GetTypeNameMinusFamilyName())
                            if (isDoorsRetrieval)
                            {
                                // The category is checked by comparing the category id's numeric
                                // value with the enum's integer value. An element without a
                                // Category throws here, and the catch skips it.
                                if (element.Category.Id.GetValue() == (int)BuiltInCategory.OST_Doors)
                                    items.Add(element.CreateItem<T>(-1, null));
                            }
                            else if (element.Category.Id.GetValue() == (int)BuiltInCategory.OST_Windows)
                                items.Add(element.CreateItem<T>(-1, null));
                    }
                    catch { }
                }

                // As in the wall method, only a non-empty selection result stops the flow, and
                // otherwise the user is asked to pick.
                if (items.Count > 0)
                {
                    return items;
                }
            }
        }


        // Select by picking --------------------------
        IList<Reference>? references = null;
        // The single category chosen here feeds whichever selection filter is built below.
        var category = isDoorsRetrieval ? BuiltInCategory.OST_Doors : BuiltInCategory.OST_Windows;
        try
        {
            if (includeLinkedModels)
            {
                // Linked and host picking use different prompt messages, and the same message is
                // shown both in the viewport focus call and in the pick prompt.
                var message = isDoorsRetrieval ? MessageStrings.SelectLinkedDoors : MessageStrings.SelectLinkedWindows;
                app.StateManager?.FocusOnHostViewport(message);
                references = uiDocument.Selection.PickObjects
                                (
                                ObjectType.LinkedElement,
                                new LinkedElementsSelectionFilter(uiDocument.Document, category),
                                message
                                );
            }
            else
            {
                var message = isDoorsRetrieval ? MessageStrings.SelectDoors : MessageStrings.SelectWindows;
                app.StateManager?.FocusOnHostViewport(message);
                references = uiDocument.Selection.PickObjects
                                (
                                ObjectType.Element,
                                new ElementsSelectionFilter(category, true),
                                message
                                );
            }
        }
        catch { }
        // Focus is restored even when picking was cancelled, because the try swallowed the
        // exception.
        app.StateManager?.RestoreMainContainerFocus();

        // A cancelled or failed pick returns whatever list exists at this point, which is empty.
        if (references is null) return items;
        if (familyAndTypeName == GeneralStrings.Type_AllTypes)
        {
            items.AddRange
                (
                references
                .Select(r => uiDocument.Document.GetElementDataFromRerence<FamilyInstance>(r, includeLinkedModels))
                .Select(d => d.Element.CreateItem<T>(d.LinkInstanceId?.GetValue(), null))
                );
        }
        else
        {
            // Resolution to FamilyInstance data happens before the name filter, so the comparison
            // uses each picked door's or window's own Name.
            items.AddRange
                (
                references
                .Select(r => uiDocument.Document.GetElementDataFromRerence<FamilyInstance>(r, includeLinkedModels))
                .Where(d => d.Element.Name == familyAndTypeName.GetTypeNameMinusFamilyName())
                .Select(d => d.Element.CreateItem<T>(d.LinkInstanceId?.GetValue(), null))
                );
        }

        return items;
    }

    /// <summary>
    /// Gets dividing elements - floors or roofs or ceilings - by filtering.
    /// </summary>
    /// <typeparam name="T">The type of bim list item to retrieve.</typeparam>
    /// <param name="familyAndTypeName">The family and type name.</param>
    /// <param name="dividingCategoryMode">The DividingCategoryMode to be retrieved (floor, roof or ceiling).</param>
    /// <param name="includeLinkedModels">if set to <c>true</c> [include linked models].</param>
    public List<T> DividingElementItemsByFiltering<T>(string familyAndTypeName, DividingCategoryMode dividingCategoryMode, bool includeLinkedModels = false) where T : BimListItem<T>, IListItem<T>, new()
    {

        var items = new List<T>();
        var revitDocument = app.GetDocument();
        // As in FrameItemsByFiltering, this throws if StateManager is null, and the active view
        // limits the query only when LimitToVisible is set.
        var viewId = app.StateManager!.Definitions.LimitToVisible ? revitDocument.ActiveView.Id : null;

        // Floors and Roofs are tested explicitly, so every other DividingCategoryMode value, not
        // only Ceilings, ends up in the ceiling branch.
        if (dividingCategoryMode == DividingCategoryMode.Floors)
        {
            // Elements are collected by class rather than category, so only elements of the Floor
            // class are returned.
            var floors = revitDocument.GetElementsDataOfClass<Floor>(includeLinkedModels, viewId);

            if (floors?.Count > 0)
            {
                if (familyAndTypeName == GeneralStrings.Type_AllTypes)
                {
                    // Here ?? -1 turns a missing link instance id into -1, so host floors get the
                    // same marker that the pre-selection paths use.
                    items = floors
                        .Select(d => d.Element.CreateItem<T>(d.LinkInstanceId?.GetValue() ?? -1, null))
                        .ToList();
                }
                else
                {
                    items = floors
                        .Where(d => d.Element.Name == familyAndTypeName.GetTypeNameMinusFamilyName())
                        .Select(d => d.Element.CreateItem<T>(d.LinkInstanceId?.GetValue() ?? -1, null))
                        .ToList();
                }
            }
        }
        else if (dividingCategoryMode == DividingCategoryMode.Roofs)
        {
            // RoofBase is a base class, so roofs of any subclass are collected together in this
            // branch.
            var roof = revitDocument.GetElementsDataOfClass<RoofBase>(includeLinkedModels, viewId);

            if (roof?.Count > 0)
            {
                if (familyAndTypeName == GeneralStrings.Type_AllTypes)
                {
                    items = roof
                        .Select(d => d.Element.CreateItem<T>(d.LinkInstanceId?.GetValue() ?? -1, null))
                        .ToList();
                }
                else
                {
                    items = roof
                        .Where(d => d.Element.Name == familyAndTypeName.GetTypeNameMinusFamilyName())
                        .Select(d => d.Element.CreateItem<T>(d.LinkInstanceId?.GetValue() ?? -1, null))
                        .ToList();
                }
            }
        }
        else
        {
            // Ceilings use the same all-types or name-filter logic and the same -1 fallback as the
            // floor and roof branches.
            var ceiling = revitDocument.GetElementsDataOfClass<Ceiling>(includeLinkedModels, viewId);

            if (ceiling?.Count > 0)
            {
                if (familyAndTypeName == GeneralStrings.Type_AllTypes)
                {
                    items = ceiling
                        .Select(d => d.Element.CreateItem<T>(d.LinkInstanceId?.GetValue() ?? -1, null))
                        .ToList();
                }
                else
                {
                    items = ceiling
                        .Where(d => d.Element.Name == familyAndTypeName.GetTypeNameMinusFamilyName())
                        .Select(d => d.Element.CreateItem<T>(d.LinkInstanceId?.GetValue() ?? -1, null))
                        .ToList();
                }
            }
        }

        // If the chosen query returned nothing, items is still the empty list created at the
        // start.
        return items;
    }

}
