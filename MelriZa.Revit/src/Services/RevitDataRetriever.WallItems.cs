/*
 * Collects wall-related elements from the active Revit model and turns each one into a list item
 * of a type the caller chooses. Wall picking first tries the current selection in the host
 * document, then falls back to an interactive pick in the host viewport, which can target linked
 * models. Category filtering instead gathers walls, columns, structural columns, framing and
 * foundations, optionally limited to the active view. Both paths keep only elements whose Name
 * equals the type part of familyAndTypeName, unless the all-types string is passed. Both build
 * items with CreateItem, passing the link instance id for linked elements.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services.Host;
using MelriZa.Enums;
using MelriZa.Extensions;
using MelriZa.Filters;
using MelriZa.Model.Data;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;

namespace MelriZa.Services;

/// <summary>
/// Service to retrieve Revit data
/// </summary>
public partial class RevitDataRetriever : IDataRetriever
{
    #region IDataRetriever implementation

    /// <summary>
    /// Retrieves a list of wall items based on the current wall type selected in the UI document and
    /// the list interaction provided by the user
    /// </summary>
    public List<T> BasicWallItemsByPicking<T>(string familyAndTypeName, ListInteraction listInteraction,
        bool includeLinkedModels = false, bool includeCurtainWalls = false)
        where T : BimListItem<T>, IListItem<T>, new()
    {
        List<T> items = [];
        var uiDoc = app.GetUIDocument();

        // pre select
        if (listInteraction == ListInteraction.PreSelection)
        {
            // Preselection only reads element ids from the host document, so linked elements are
            // never taken from it, even when includeLinkedModels is set.
            var sel = uiDoc.Selection.GetElementIds();
            if (sel != null && sel.Count > 0)
            {
                foreach (var eid in sel)
                {
                    // Each id is handled in its own try block, so an element that fails to resolve
                    // or convert is skipped and the loop goes on to the rest.
                    try
                    {
                        var elem = uiDoc.Document.GetElement(eid);
                        if (familyAndTypeName == GeneralStrings.Type_AllTypes ||
                            elem.Name == familyAndTypeName.GetTypeNameMinusFamilyName())
                        {
                            if (elem is Wall)
                            {
                                // When includeCurtainWalls is true, both branches add the wall, so
                                // every wall is kept. When it is false, a wall is kept only if its
                                // type kind is neither Curtain nor Stacked, and a wall whose
                                // WallType is null passes. FaceWall elements are added only when
                                // curtain walls are excluded.
                                if (includeCurtainWalls && ((Wall)elem).WallType?.Kind is WallKind.Curtain or WallKind.Stacked)
                                    items.Add(((Wall)elem).CreateItem<T>());

                                else if (includeCurtainWalls || (((Wall)elem).WallType?.Kind is not WallKind.Curtain &&
                                                                 ((Wall)elem).WallType?.Kind is not WallKind.Stacked))
                                    items.Add(((Wall)elem).CreateItem<T>());
                            }
                            else if (!includeCurtainWalls && elem is FaceWall)
                                items.Add(elem.CreateItem<T>());
                        }
                    }
                    catch
                    {
                        /* ignored */
                    }
                }
            }

            // If the preselection held no matching walls, the method goes on to interactive
            // picking instead of returning an empty list.
            if (items.Count > 0)
                return items;
        }

        // explicity picking
        IList<Reference>? pickedReferences = null;

        // PickObjects throws when the user cancels. The catch leaves pickedReferences null, so the method
        // returns the still-empty list instead of failing.
        try
        {
            // Linked picking uses ObjectType.LinkedElement with a filter built on the host
            // document. Host picking uses ObjectType.Element. Each filter is limited to the walls
            // category.
            if (includeLinkedModels)
            {
                app.StateManager?.FocusOnHostViewport(MessageStrings.SelectLinkedWalls);
                pickedReferences = uiDoc.Selection.PickObjects(ObjectType.LinkedElement,
                    new LinkedElementsSelectionFilter(uiDoc.Document, BuiltInCategory.OST_Walls, false),
                    MessageStrings.SelectLinkedWalls);
            }
            else
            {
                app.StateManager?.FocusOnHostViewport(MessageStrings.SelectWalls);
                pickedReferences = uiDoc.Selection.PickObjects(ObjectType.Element, new ElementsSelectionFilter(BuiltInCategory.OST_Walls, true),
                    MessageStrings.SelectWalls);
            }
        }
        catch { /* ignored */ }

        // This runs after the try/catch, so main-container focus is restored whether the pick
        // finished, was cancelled or threw.
        app.StateManager?.RestoreMainContainerFocus();

        // After a successful pick, each reference is resolved to its element and link data. Here
        // only the Curtain kind is dropped when includeCurtainWalls is false, so stacked walls
        // pass, unlike in preselection.
        if (pickedReferences == null)
            return items;

        // get elements
        if (familyAndTypeName == GeneralStrings.Type_AllTypes)
            items.AddRange(pickedReferences.Select(r => uiDoc.Document.GetElementDataFromRerence<Element>(r, includeLinkedModels))
                .Where(d => (d.Element is Wall w && (includeCurtainWalls || w.WallType?.Kind is not WallKind.Curtain)) || (!includeCurtainWalls && d.Element is FaceWall))
                .Select(d => d.Element.CreateItem<T>(d.LinkInstanceId?.GetValue())));
        else
            items.AddRange(pickedReferences.Select(r => uiDoc.Document.GetElementDataFromRerence<Element>(r, includeLinkedModels))
                .Where(d => d.Element.Name == familyAndTypeName.GetTypeNameMinusFamilyName() &&
                            ((d.Element is Wall w && (includeCurtainWalls || w.WallType?.Kind is not WallKind.Curtain)) || (!includeCurtainWalls && d.Element is FaceWall)))
                .Select(d => d.Element.CreateItem<T>(d.LinkInstanceId?.GetValue())));

        // The list can be empty when nothing picked matched the type name or the wall filters.
        return items;
    }

    /// <summary>
    /// Lists walls, columns, structural columns, framing and foundations, optionally from linked models,
    /// filtered by type name or all types.
    /// </summary>
    public List<T> BasicWallBeamColumnItemsByFiltering<T>(string familyAndTypeName, bool includeLinkedModels = false)
        where T : BimListItem<T>, IListItem<T>, new()
    {
        List<T> items = [];
        List<ElementData<Element>> elementsData = [];
        var doc = app.GetDocument();
        // The active view id is passed only when LimitToVisible is set. Otherwise null is passed
        // and the collection is not tied to a view.
        var idView = app.StateManager.Definitions.LimitToVisible ? doc.ActiveView.Id : null;

        // get all elements
        List<BuiltInCategory> builtInCategories =
        [
            BuiltInCategory.OST_Walls, BuiltInCategory.OST_Columns, BuiltInCategory.OST_StructuralColumns, BuiltInCategory.OST_StructuralFraming,
            BuiltInCategory.OST_StructuralFoundation
        ];
        // One call collects all five categories and returns local elements and linked elements as
        // separate sets.
        var elementsDataCollection = doc.GetElementsDataCollectionByModelCategorie(builtInCategories, includeLinkedModels, idView);

        // filter elements
        elementsData.AddRange(elementsDataCollection.LocalElements?.Where(e => e.Element.IsElementFromCategory(BuiltInCategory.OST_Walls))!);
        // Elements are appended category by category, with local ones before linked ones in each
        // category. The result is therefore grouped as walls, columns, structural columns,
        // framing, then foundations. Linked sets are added only when includeLinkedModels is true.
        if (includeLinkedModels) elementsData.AddRange(elementsDataCollection.LinkedElements?.Where(e => e.Element.IsElementFromCategory(BuiltInCategory.OST_Walls))!);
        elementsData.AddRange(elementsDataCollection.LocalElements?.Where(e => e.Element.IsElementFromCategory(BuiltInCategory.OST_Columns))!);
        if (includeLinkedModels) elementsData.AddRange(elementsDataCollection.LinkedElements?.Where(e => e.Element.IsElementFromCategory(BuiltInCategory.OST_Columns))!);
        elementsData.AddRange(elementsDataCollection.LocalElements?.Where(e => e.Element.IsElementFromCategory(BuiltInCategory.OST_StructuralColumns))!);
        if (includeLinkedModels) elementsData.AddRange(elementsDataCollection.LinkedElements?.Where(e => e.Element.IsElementFromCategory(BuiltInCategory.OST_StructuralColumns))!);
        elementsData.AddRange(elementsDataCollection.LocalElements?.Where(e => e.Element.IsElementFromCategory(BuiltInCategory.OST_StructuralFraming))!);
        if (includeLinkedModels) elementsData.AddRange(elementsDataCollection.LinkedElements?.Where(e => e.Element.IsElementFromCategory(BuiltInCategory.OST_StructuralFraming))!);
        elementsData.AddRange(elementsDataCollection.LocalElements?.Where(e => e.Element.IsElementFromCategory(BuiltInCategory.OST_StructuralFoundation))!);
        if (includeLinkedModels) elementsData.AddRange(elementsDataCollection.LinkedElements?.Where(e => e.Element.IsElementFromCategory(BuiltInCategory.OST_StructuralFoundation))!);

        // With nothing collected, the initial empty list is returned.
        if (elementsData?.Count > 0)
        {
            // Unlike picking, this path applies no curtain, stacked or FaceWall checks. Every
            // collected element is kept, or only those whose Name equals the type part of
            // familyAndTypeName.
            if (familyAndTypeName == GeneralStrings.Type_AllTypes)
                items = elementsData.Select(d => d.Element.CreateItem<T>(d.LinkInstanceId?.GetValue())).ToList();
            else items = elementsData.Where(d => d.Element.Name == familyAndTypeName.GetTypeNameMinusFamilyName()).Select(d => d.Element.CreateItem<T>(d.LinkInstanceId?.GetValue())).ToList();
        }

        // The list is empty when no collected element matched the type name.
        return items;
    }

    #endregion
}
