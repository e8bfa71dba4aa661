/*
 * Collects Revit elements (dividing-category elements, parts, floors, walls and wall types) and
 * either returns them as they are or wraps them as generic list items through CreateItem. The
 * filtering methods scan the document, limited to the active view when
 * StateManager.Definitions.LimitToVisible is set. The picking methods try the user's current
 * selection first when in Selection mode and return only if something matched. Otherwise they
 * focus the host viewport, run PickObjects with a category filter, restore focus to the main
 * container, and map the picked references. The storage getters expose the shared local sets held
 * by the storage field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Services.Host;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Filters;
using MelriZa.Model;
using MelriZa.Model.Data;
using MelriZa.Model.Tree.Items.Generic;

using MelriZa.Extensions;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Resources.Strings;

namespace MelriZa.Services
{
    public partial class RevitDataRetriever : IDataRetriever
    {
        /// <summary>
        /// Picks or reuses selected elements of the category given by the dividing mode. Items from
        /// the existing selection are created with id -1, while picked items get the link instance
        /// id, if any, from GetElementDataFromRerence. Passing GeneralStrings.Type_AllTypes skips
        /// the type-name match. When nothing in the selection matches, the method falls through to
        /// interactive picking instead of returning an empty list.
        /// </summary>
        public List<T> DividingElementItemsByPicking<T>(
            string familyAndTypeName,
            ListInteraction listInteraction,
            DividingCategoryMode dividingCategoryMode,
            bool includeLinkedModels = false)
            where T : BimListItem<T>, IListItem<T>, new()
        {
            List<T> foundItems = new();

            var uiDocument = app.GetUIDocument();

            // This one category drives both the selection check and the pick filter, so both paths
            // accept the same kind of element.
            BuiltInCategory category = GetCategory(dividingCategoryMode);

            if (listInteraction == ListInteraction.Selection)
            {
                ICollection<ElementId> selectionIds = uiDocument.Selection.GetElementIds();
                // An empty or null selection goes straight to picking, even in Selection mode.
                if (selectionIds != null && selectionIds.Count > 0)
                {
                    foreach (ElementId singleElementId in selectionIds)
                    {
                        // Any element that throws, for example one whose Category is null and is
                        // dereferenced with the bang operator, is skipped, and the rest of the
                        // loop continues.
                        try
                        {
                            Element singleElement = uiDocument.Document.GetElement(singleElementId);

                            // An element is kept only if it passes both the name test and the
                            // category test. Category ids are compared as long values against the
                            // BuiltInCategory cast.
                            if (familyAndTypeName == GeneralStrings.Type_AllTypes
                                || singleElement.Name == familyAndTypeName.GetTypeNameMinusFamilyName())
                                if (singleElement.Category!.Id.GetValue() == (long)category)
                                    foundItems.Add(singleElement.CreateItem<T>(-1));
                        }
                        catch
                        {
                            // ignored
                        }
                    }

                    // Returning here stops the picking prompt from appearing when the prior
                    // selection already yielded items.
                    if (foundItems.Count > 0)
                        return foundItems;
                }
            }

            // Stays null if PickObjects throws. In the Revit API, cancelling the pick with Esc
            // throws OperationCanceledException, so a cancelled pick reaches the null check below.
            IList<Reference>? pickedReferences = null;
            // The prompt text depends on both the mode and whether linked models are targeted. The
            // same text is shown in the viewport and in the pick prompt.
            string selectMessage = GetSelectionMessage(dividingCategoryMode, includeLinkedModels);
            try
            {
                // Linked picking uses ObjectType.LinkedElement with a filter that needs the host
                // document to resolve link instances. Host picking uses ObjectType.Element.
                if (includeLinkedModels)
                {
                    app.StateManager?.FocusOnHostViewport(selectMessage);
                    pickedReferences = uiDocument.Selection.PickObjects(
                        ObjectType.LinkedElement,
                        new LinkedElementsSelectionFilter(uiDocument.Document, category, onlyBasicWalls: true),
                        selectMessage);
                }
                else
                {
                    app.StateManager?.FocusOnHostViewport(selectMessage);
                    pickedReferences = uiDocument.Selection.PickObjects(
                        ObjectType.Element,
                        new ElementsSelectionFilter(category, onlyBasicWalls: false),
                        selectMessage);
                }
            }
            catch (Exception)
            {
                // ignored
            }

            // Runs after both a successful pick and a swallowed exception, so the main container
            // always gets focus back once picking ends.
            app.StateManager?.RestoreMainContainerFocus();

            // A cancelled or failed pick returns the empty list built so far, never null.
            if (pickedReferences == null)
                return foundItems;

            // With all types, every picked reference is kept regardless of name. Otherwise only
            // elements whose Name equals the result of GetTypeNameMinusFamilyName on the requested
            // string are added.
            if (familyAndTypeName == GeneralStrings.Type_AllTypes)
                foundItems
                    .AddRange(
                        pickedReferences.Select(r => uiDocument.Document
                            .GetElementDataFromRerence<Element>(r, includeLinkedModels))
                            ?.Select(d => 
                                d.Element.CreateItem<T>(d.LinkInstanceId?.GetValue()))!);
            else
                foundItems
                    .AddRange(
                        pickedReferences.Select(r => uiDocument.Document
                            .GetElementDataFromRerence<Element>(r, includeLinkedModels))
                            .Where(d => d.Element.Name == familyAndTypeName.GetTypeNameMinusFamilyName())
                            .Select(d =>
                                d.Element.CreateItem<T>(d.LinkInstanceId?.GetValue())));

            // Holds either picked items only or nothing, because selection results return earlier.
            return foundItems;
        }

        /// <summary>
        /// Returns a list of BimListItem objects for the specified Part Types selected by filtering.
        /// </summary>
        /// <param name="materialName">Name of the part type to filter on.</param>
        /// <typeparam name="T">BimListItem child class type</typeparam>
        /// <returns>List of BimListItem child class type objects</returns>
        public List<T> PartItemsByFiltering<T>(string materialName)
            where T : BimListItem<T>, IListItem<T>, new()
        {
            // Starts empty, so a document without parts yields an empty list rather than null.
            List<T> foundItems = new();

            var doc = app.GetDocument();
            // A null view id means the whole document is collected. A view id restricts collection
            // to elements in the active view.
            ElementId? activeViewId = app.StateManager.Definitions.LimitToVisible ? doc.ActiveView.Id : null;
            // Only host-model parts are collected, and the result is materialised so Count can be
            // checked.
            List<Part> parts = doc.GetElementsOfClass<Part>(includeLinkedModels: false, activeViewId).ToList();
            if (parts?.Count > 0)
            {
                // The all-materials constant keeps every part, and any other string must equal the
                // part's material name exactly.
                if (materialName == GeneralStrings.Material_AllMaterials)
                {
                    foundItems = parts.Select(p => 
                        p.CreateItem<T>(-1)).ToList();
                }
                else
                {
                    // Parts with no material are dropped, because the null-conditional yields
                    // null, which never equals a material name.
                    foundItems = parts
                        .Where(p => p.Material?.Name == materialName)
                        .Select(p =>
                            p.CreateItem<T>(-1))
                        .ToList();
                }
            }

            return foundItems;
        }

        /// <summary>
        /// Returns a list of BimListItem objects for the specified Part Types selected through user interaction.
        /// </summary>
        /// <param name="materialName">The Part name of the type of parts to select.</param>
        /// <param name="listInteraction">The method to add items: ListInteraction.Selection (previously picked Parts)
        /// OR ListInteraction.Pick (use Pick Many by Category).</param>
        /// <typeparam name="T">BimListItem child class type</typeparam>
        /// <returns>List of BimListItem child class type objects</returns>
        public List<T> PartItemsByPicking<T>(string materialName, ListInteraction listInteraction)
            where T : BimListItem<T>, IListItem<T>, new()
        {
            // Unlike the floor and dividing methods, the selection is read before the interaction
            // mode is checked. The mode still gates whether it is used.
            List<T> foundItems = new();

            var uiDocument = app.GetUIDocument();

            ICollection<ElementId> selectionIds = uiDocument.Selection.GetElementIds();
            // In Pick mode the selection is ignored and the user is always prompted.
            if (selectionIds != null && selectionIds.Count > 0 && listInteraction == ListInteraction.Selection)
            {
                foreach (ElementId singleElementId in selectionIds)
                {
                    try
                    {
                        Element? singleElement = uiDocument.Document.GetElement(singleElementId);
                        if (materialName == GeneralStrings.Material_AllMaterials)
                        {
                            // Non-Part elements in the selection are silently ignored, whichever
                            // material is requested.
                            if (singleElement is Part part)
                                foundItems.Add(part.CreateItem<T>(-1));
                        }
                        else
                        {
                            // Material is accessed without a null check here. A part that throws
                            // on it is skipped by the catch below, and the loop carries on.
                            if (singleElement is Part part
                                && part.Material.Name == materialName)
                                foundItems.Add(part.CreateItem<T>(-1));
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                }

                // Matching selected parts end the method. Otherwise the user is asked to pick
                // parts.
                if (foundItems?.Count > 0)
                    return foundItems;
            }

            IList<Reference>? pickedReferences = null;
            try
            {
                app.StateManager?.FocusOnHostViewport(MessageStrings.SelectParts);
                // Picking is limited to the Parts category, which is what lets the references
                // below be cast directly to Part.
                pickedReferences = uiDocument.Selection.PickObjects(
                    ObjectType.Element,
                    new ElementsSelectionFilter(BuiltInCategory.OST_Parts, onlyBasicWalls: true),
                    MessageStrings.SelectParts);
            }
            catch (Exception)
            {
                // ignored
            }

            // Focus is restored whether the pick completed or was cancelled.
            app.StateManager?.RestoreMainContainerFocus();

            if (pickedReferences == null)
                return foundItems!;

            // Picked parts are created with id -1, like selected ones, because this path never
            // targets linked models.
            if (materialName == GeneralStrings.Material_AllMaterials)
                foundItems!
                    .AddRange(
                        pickedReferences.Select(r => (Part)uiDocument.Document
                            .GetElement(r))!
                            .Select(p =>
                                p.CreateItem<T>(-1)));
            else
                foundItems!
                    .AddRange(
                        pickedReferences.Select(r => (Part)uiDocument.Document
                            .GetElement(r))
                            .Where(p => p.Material?.Name == materialName)
                            .Select(p =>
                                p.CreateItem<T>(-1)));

            return foundItems!;
        }

        /// <summary>
        /// Returns a list of BimListItem objects for the specified Floor Types selected by filtering.
        /// </summary>
        /// <param name="familyAndTypeName">The Floor name of the type of floors to filter on.</param>
        /// <typeparam name="T">BimListItem child class type</typeparam>
        /// <returns>List of BimListItem child class type objects</returns>
        public List<T> FloorItemsByFiltering<T>(string familyAndTypeName, bool includeLinkedModels = false)
            where T : BimListItem<T>, IListItem<T>, new()
        {
            // Floors from linked models are included only when includeLinkedModels is true. Each
            // entry then carries the link instance id used as the item id.
            List<T> foundItems = new();

            var doc = app.GetDocument();
            ElementId? activeViewId = app.StateManager.Definitions.LimitToVisible ? doc.ActiveView.Id : null;
            // The data-returning collector is used instead of GetElementsOfClass so that each
            // floor keeps its link instance id alongside the element.
            var floors = doc.GetElementsDataOfClass<Floor>(includeLinkedModels, activeViewId);
            if (floors?.Count > 0)
            {
                // With all types, every collected floor becomes an item. Otherwise a floor is kept
                // only when its Name matches the type part of the requested string.
                if (familyAndTypeName == GeneralStrings.Type_AllTypes)
                {
                    foundItems
                        .AddRange(
                            floors.Select(d => 
                                d.Element.CreateItem<T>(d.LinkInstanceId?.GetValue())));
                }
                else
                {
                    foundItems
                        .AddRange(
                            floors
                                .Where(d =>
                                    d.Element.Name == familyAndTypeName.GetTypeNameMinusFamilyName())
                                .Select(d =>
                                    d.Element.CreateItem<T>(d.LinkInstanceId?.GetValue())));
                }
            }

            return foundItems;
        }

        /// <summary>
        /// Returns a list of BimListItem objects for the specified Floor Types selected through user interaction.
        /// </summary>
        /// <param name="familyAndTypeName">The Floor name of the type of floors to filter on.</param>
        /// <param name="listInteraction">The method to add items: ListInteraction.Selection (previously picked Floors)
        /// OR ListInteraction.Pick (use Pick Many by Category).</param>
        /// <typeparam name="T">BimListItem child class type</typeparam>
        /// <returns>List of BimListItem child class type objects</returns>
        public List<T> FloorItemsByPicking<T>(string familyAndTypeName, ListInteraction listInteraction, bool includeLinkedModels = false)
            where T : BimListItem<T>, IListItem<T>, new()
        {
            // Same flow as the dividing picker, but fixed to the Floors category with
            // floor-specific prompt messages.
            List<T> foundItems = new();

            var uiDocument = app.GetUIDocument();

            if (listInteraction == ListInteraction.Selection)
            {
                ICollection<ElementId> selectionIds = uiDocument.Selection.GetElementIds();
                if (selectionIds != null && selectionIds.Count > 0)
                {
                    foreach (ElementId singleElementId in selectionIds)
                    {
                        try
                        {
                            Element? singleElement = uiDocument.Document.GetElement(singleElementId);

                            // The Floor type check replaces a category-id check, so non-floor
                            // elements in the selection are skipped before any name comparison.
                            if (singleElement is Floor
                                && (familyAndTypeName == GeneralStrings.Type_AllTypes
                                    || singleElement.Name == familyAndTypeName.GetTypeNameMinusFamilyName()))
                                foundItems.Add(singleElement.CreateItem<T>(-1));
                        }
                        catch
                        {
                            // ignored
                        }
                    }

                    if (foundItems.Count > 0)
                        return foundItems;
                }
            }

            // Null after a cancelled or failed pick, which ends the method with the current empty
            // list.
            IList<Reference>? pickedReferences = null;
            try
            {
                // Linked picking shows SelectLinkedFloors and host picking shows SelectFloors.
                // Each message is used both for the viewport focus and as the pick prompt.
                if (includeLinkedModels)
                {
                    app.StateManager?.FocusOnHostViewport(MessageStrings.SelectLinkedFloors);
                    pickedReferences = uiDocument.Selection.PickObjects(
                        ObjectType.LinkedElement,
                        new LinkedElementsSelectionFilter(uiDocument.Document, BuiltInCategory.OST_Floors, onlyBasicWalls: true),
                        MessageStrings.SelectLinkedFloors);
                }
                else
                {
                    app.StateManager?.FocusOnHostViewport(MessageStrings.SelectFloors);
                    pickedReferences = uiDocument.Selection.PickObjects(
                        ObjectType.Element,
                        new ElementsSelectionFilter(BuiltInCategory.OST_Floors, onlyBasicWalls: false),
                        MessageStrings.SelectFloors);
                }
            }
            catch (Exception)
            {
                // ignored
            }

            app.StateManager?.RestoreMainContainerFocus();

            if (pickedReferences == null)
                return foundItems;

            // The Floor check is repeated on the resolved element, so any non-floor that the
            // filter lets through is dropped before an item is created.
            if (familyAndTypeName == GeneralStrings.Type_AllTypes)
                foundItems
                    .AddRange(pickedReferences.Select(r => 
                            uiDocument.Document.GetElementDataFromRerence<Element>(r, includeLinkedModels))
                        .Where(d => d.Element is Floor)
                        .Select(d =>
                            d.Element.CreateItem<T>(d.LinkInstanceId?.GetValue()))!);
            else
                foundItems
                    .AddRange(
                        pickedReferences.Select(r => 
                                uiDocument.Document.GetElementDataFromRerence<Element>(r, includeLinkedModels))
                            .Where(
                                d => d.Element is Floor 
                                    && d.Element.Name == familyAndTypeName.GetTypeNameMinusFamilyName())
                            .Select(d =>
                                d.Element.CreateItem<T>(d.LinkInstanceId?.GetValue())!));

            return foundItems;
        }

        /// <summary>
        /// Returns a list of BimListItem objects for the specified Host Wall Types selected by filtering.
        /// </summary>
        /// <typeparam name="T">BimListItem child class type</typeparam>
        /// <returns>List of BimListItem child class type objects</returns>
        public List<T>? WallTypeItemsByFiltering<T>(bool includeLinkedModels = false)
            where T : BimListItem<T>, IListItem<T>, new()
        {
            // Returns null rather than an empty list when there is no document. Callers must
            // handle null as well as an empty list.
            var doc = app.GetDocument();
            if (doc == null)
                return null;

            // Wall types are not filtered by the active view or by name. Every WallType found,
            // including linked ones when requested, becomes an item with id -1.
            var types = doc.GetElementsOfClass<WallType>(includeLinkedModels);
            if (types == null)
                return null;

            var foundItems = 
                types.Select(t =>
                    t.CreateItem<T>(-1));

            if (foundItems == null)
                return null;

            // Materialises the lazy projection, so CreateItem runs for every type at this point.
            return foundItems.ToList();
        }

        /// <summary>
        /// Returns the Document in context.
        /// </summary>
        /// <returns>The active Document</returns>
        public Document GetActiveDocument()
        {
            // Forwards to the application wrapper, so the result follows whatever document it
            // currently considers active.
            return app.GetDocument();
        }

        public HashSet<Level> GetLocalLevels()
        {
            // The set is returned exactly as storage exposes it, with no filtering or copying done
            // here.
            return storage.LocalLevels;
        }

        public HashSet<WallTypeData> GetLocalWallTypesData()
        {
            return storage.LocalWallTypesData;
        }

        public HashSet<ElementType> GetLocalProfileTypes()
        {
            return storage.LocalProfileTypes;
        }

        public HashSet<Material> GetLocalMaterials()
        {
            return storage.LocalMaterials;
        }

        /// <summary>
        /// If the storage set is null, the null-conditional drops the data without error. HashSet
        /// semantics ignore an entry equal to one already present.
        /// </summary>
        public void AddWallTypeData(WallTypeData wallTypeData)
        {
            storage.LocalWallTypesData?.Add(wallTypeData);
        }

        /// <summary>
        /// Returns a list of all Walls of the type in the family name specified.
        /// </summary>
        /// <param name="familyAndTypeName">Type of wall and the family name combined together by " : " to allow for
        /// filtering
        /// walls of a particular family name.</param>
        /// <returns>List of Wall objects filtered by the family name specified.</returns>
        public List<Wall> BasicWallsAndCurtainByFiltering(string familyAndTypeName)
        {
            // Returns raw Wall elements from the host model only, not list items, and respects the
            // LimitToVisible setting.
            var doc = app.GetDocument();
            ElementId? activeViewId = app.StateManager.Definitions.LimitToVisible ? doc.ActiveView.Id : null;
            var walls = new List<Wall>();
            walls
                .AddRange(doc.GetElementsOfClass<Wall>(includeLinkedModels: false, activeViewId));
            if (walls?.Count > 0)
            {
                // With all types, only walls whose category id is the built-in Walls category, or
                // whose category name is exactly "Curtain Wall", are returned.
                if (familyAndTypeName == GeneralStrings.Type_AllTypes)
                {
                    // With all types, only walls in the built-in walls category, or whose category
                    // name is exactly "Curtain Wall", are kept.
                    return walls.Where(w => w.Category.Id.GetValue() == (long)BuiltInCategory.OST_Walls
                            || w.Category.Name is "Curtain Wall")
                        .ToList();
                }

                // A specific type is matched on WallType.Name with no category restriction, so any
                // wall whose type name matches is returned.
                return walls
                    .Where(w => w.WallType.Name == familyAndTypeName.GetTypeNameMinusFamilyName())
                    .ToList();
            }

            // Reached only when no walls were collected, so this returns the empty list.
            return walls!;
        }

        /// <summary>
        /// Returns a list of all Parts of the material in the type specified.
        /// </summary>
        /// <param name="materialName">The name of the material to be filtered on.</param>
        /// <returns>List of Parts filtered by material.</returns>
        public List<Part> PartsRetrievalByFiltering(string materialName)
        {
            // Same collection and material rule as PartItemsByFiltering, but returns the Part
            // elements themselves instead of wrapped items.
            var doc = app.GetDocument();
            var activeViewId = app.StateManager.Definitions.LimitToVisible ? doc.ActiveView.Id : null;
            var parts = new List<Part>();
            var foundParts = doc.GetElementsOfClass<Part>(includeLinkedModels: false, activeViewId);
            if (foundParts?.Count > 0)
            {
                if (materialName == GeneralStrings.Material_AllMaterials)
                {
                    // All parts found are returned unchanged when the all-materials constant is
                    // given.
                    parts.AddRange(foundParts);
                }
                else
                {
                    // Parts with a null material never match a named material and are left out.
                    parts.AddRange(foundParts
                        .Where(p => p.Material?.Name == materialName));
                }
            }

            return parts;
        }
    }
}
