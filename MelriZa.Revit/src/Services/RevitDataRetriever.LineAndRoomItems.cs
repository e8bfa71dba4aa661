/*
 * Builds lists of tree items of type T from Revit model lines, rooms, room separation lines and
 * walls, taking them from the current selection, from an interactive pick or from a collection
 * over the whole document. The picking methods share one sequence. In UseSelection mode they first
 * read the current selection and return at once if any element matched. Otherwise they focus the
 * host viewport, call PickObjects with a category filter for host or linked elements, restore
 * focus, and turn the resolved references into items. The filtering methods collect elements by
 * class, passing the active view id only when the state manager's LimitToVisible is set. They then
 * filter by level or type name, and every item is made through CreateItem<T> on the element.
 */
using System.Collections.Generic;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Extensions;
using MelriZa.Filters;
using MelriZa.Model.Data;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;
using MelriZa.Enums;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using MelriZa.Abstractions.Interfaces.Services.Host;

namespace MelriZa.Services
{
    public partial class RevitDataRetriever : IDataRetriever
    {
        /// <summary>
        /// The category comes from selectedLinesSource. Only the room-separator mode string picks
        /// room separation lines; any other value, null included, picks ordinary lines. An empty
        /// list comes back when the pick fails or is cancelled.
        /// </summary>
        public List<T> ModelLineItemsRetrievalByPicking<T>(string selectedLinesSource, ListInteraction listInteraction, bool includeLinkedModels = false) where T : BimListItem<T>, IListItem<T>, new()
        {
            var elements = new List<T>();
            var uIDocument = app.GetUIDocument();

            BuiltInCategory builtinCategory = selectedLinesSource == GeneralStrings.LinesMode_RoomSeparators ?
                                     BuiltInCategory.OST_RoomSeparationLines : BuiltInCategory.OST_Lines;

            // If the current selection is empty or nothing in it matches, control falls through to
            // interactive picking instead of returning an empty list.
            if (listInteraction == ListInteraction.UseSelection)
            {
                // With no UI document, the null-conditional chains make both selection and refs
                // null, so the method ends with an empty list.
                var selection = uIDocument?.Selection?.GetElementIds();
                if (selection != null && selection.Count > 0)
                {
                    foreach (var elementId in selection)
                    {
                        try
                        {
                            // An id that does not resolve to a ModelCurve gives null and is
                            // skipped. An exception for one id, such as a curve with a null
                            // Category, is swallowed so the rest of the selection is still read.
                            var elInSelection = uIDocument?.Document?.GetElement(elementId!) as ModelCurve;
                            // Built-in category enum values equal the ids of their categories, so
                            // the enum cast to long is compared with the id's value.
                            if (elInSelection != null && elInSelection.Category.Id.GetValue() == (long)builtinCategory)
                            {
                                // Selection items are always created with these fixed arguments,
                                // whereas picked items pass the link instance id value.
                                var data = elInSelection.CreateItem<T>(-1, null);
                                elements.Add(data);
                            }
                        }
                        catch { }
                    }
                    if (elements.Count > 0)
                    {
                        return elements;
                    }
                }
            }

            // refs stays null when PickObjects throws, for example when the user cancels with
            // Escape, which the Revit API reports as an exception. By this point elements is
            // always empty, so an empty list is returned.
            IList<Reference>? refs = null;
            try
            {
                // Linked picking uses ObjectType.LinkedElement and a filter given the host
                // document. Host picking uses ObjectType.Element with a category-only filter.
                if (includeLinkedModels)
                {
                    app.StateManager?.FocusOnHostViewport(MessageStrings.SelectLinkedLines);
                    refs = uIDocument?.Selection?.PickObjects(ObjectType.LinkedElement,
                    new LinkedElementsSelectionFilter(uIDocument.Document, builtinCategory), MessageStrings.SelectLinkedLines);
                }
                else
                {
                    app.StateManager?.FocusOnHostViewport(MessageStrings.SelectLines);
                    refs = uIDocument?.Selection?.PickObjects(ObjectType.Element,
                    new ElementsSelectionFilter(builtinCategory), MessageStrings.SelectLines);
                }
            }
            catch { }
            // Runs whether picking succeeded or threw, because the exception is caught above, so
            // focus is always handed back.
            app.StateManager?.RestoreMainContainerFocus();
            if (refs == null)
            {
                return elements;
            }
            // References that do not resolve to a ModelCurve come back null and are dropped. The
            // category is not checked again here, so only the pick filter enforces it. A host
            // element has a null LinkInstanceId, so CreateItem receives null.
            elements.AddRange(refs.Select(r => uIDocument.Document.GetElementDataFromRerence<ModelCurve>(r, includeLinkedModels))
                .Where(d => d != null)
                .Select(d => {
                    var e = d!.Element;
                    var linkInstId = d.LinkInstanceId;
                    return e.CreateItem<T>(linkInstId?.GetValue());
                }));
            return elements;
        }

        /// <summary>
        /// Involves no selection or picking. It gathers every Room from the document, and from
        /// links when requested, then keeps rooms by level.
        /// </summary>
        public List<T> RoomItemsByFiltering<T>(string roomLevelName, bool includeLinkedModels = false) where T : BimListItem<T>, IListItem<T>, new()
        {
            var elements = new List<T>();
            var doc = app.GetDocument();
            var visibleOnActiveView = app.StateManager.Definitions.LimitToVisible ? doc.ActiveView.Id : null;
            var dataList = doc.GetElementsDataOfClass<Room>(includeLinkedModels, visibleOnActiveView);
            if (dataList?.Count > 0)
            {
                // Both branches drop rooms whose Level is null. The named-level branch uses
                // ordinal, case-sensitive string equality, so "Level 1" keeps only rooms whose
                // level name is exactly "Level 1".
                if (roomLevelName == GeneralStrings.Level_AllLevels)
                {
                    elements = dataList.Where(d => ((SpatialElement)d.Element)?.Level != null)
                        .Select(d => {
                            var e = d.Element;
                            var linkInstId = d.LinkInstanceId;
                            return e.CreateItem<T>(linkInstId?.GetValue());
                        }).ToList();
                }
                else
                {
                    elements = dataList.Where(d => ((SpatialElement)d.Element)?.Level?.Name == roomLevelName)
                        .Select(d => {
                            var e = d.Element;
                            var linkInstId = d.LinkInstanceId;
                            return e.CreateItem<T>(linkInstId?.GetValue());
                        }).ToList();
                }
            }
            return elements;
        }

        /// <summary>
        /// Works like line picking but with the rooms category. The level filter is applied to both
        /// the selection and the picked results.
        /// </summary>
        public List<T> RoomItemsByPicking<T>(string roomLevelName, ListInteraction listInteraction, bool includeLinkedModels = false) where T : BimListItem<T>, IListItem<T>, new()
        {
            var elements = new List<T>();
            var uIDocument = app.GetUIDocument();

            if (listInteraction == ListInteraction.UseSelection)
            {
                var selection = uIDocument.Selection.GetElementIds();
                if (selection != null && selection.Count > 0)
                {
                    foreach (var elementId in selection)
                    {
                        try
                        {
                            // Elements that are not rooms, and rooms without a level, are skipped.
                            // An exception for one id is swallowed like in the lines method.
                            var elInSelection = uIDocument.Document.GetElement(elementId) as Room;
                            if (elInSelection != null && elInSelection.Level != null)
                            {
                                if (roomLevelName == GeneralStrings.Level_AllLevels ||
                                    elInSelection.Level.Name == roomLevelName)
                                {
                                    var data = elInSelection.CreateItem<T>(-1, null);
                                    elements.Add(data);
                                }
                            }
                        }
                        catch { }
                    }
                    // If the selection holds rooms but none is on the requested level, the user is
                    // asked to pick instead.
                    if (elements.Count > 0)
                    {
                        return elements;
                    }
                }
            }

            IList<Reference>? refs = null;
            try
            {
                if (includeLinkedModels)
                {
                    app.StateManager?.FocusOnHostViewport(MessageStrings.SelectLinkedRooms);
                    refs = uIDocument.Selection.PickObjects(ObjectType.LinkedElement,
                    new LinkedElementsSelectionFilter(uIDocument.Document, BuiltInCategory.OST_Rooms), MessageStrings.SelectLinkedRooms);
                }
                else
                {
                    app.StateManager?.FocusOnHostViewport(MessageStrings.SelectRooms);
                    refs = uIDocument.Selection.PickObjects(ObjectType.Element,
                    new ElementsSelectionFilter(BuiltInCategory.OST_Rooms), MessageStrings.SelectRooms);
                }
            }
            catch { }
            app.StateManager?.RestoreMainContainerFocus();
            if (refs == null)
            {
                return elements;
            }

            // The level filter runs after picking, so a picked room on another level is silently
            // left out. Picking three rooms where only one is on the chosen level returns one
            // item.
            if (roomLevelName == GeneralStrings.Level_AllLevels)
            {
                elements.AddRange(refs.Select(r => uIDocument.Document.GetElementDataFromRerence<Room>(r, includeLinkedModels))
                .Where(d => d != null && ((SpatialElement)d.Element)?.Level != null)
                .Select(d => {
                    var e = d!.Element;
                    var linkInstId = d.LinkInstanceId;
                    return e.CreateItem<T>(linkInstId?.GetValue());
                }));
            }
            else
            {
                elements.AddRange(refs.Select(r => uIDocument.Document.GetElementDataFromRerence<Room>(r, includeLinkedModels))
                .Where(d => d != null && ((SpatialElement)d.Element)?.Level?.Name == roomLevelName)
                .Select(d => {
                    var e = d!.Element;
                    var linkInstId = d.LinkInstanceId;
                    return e.CreateItem<T>(linkInstId?.GetValue());
                }));
            }
            return elements;
        }

        /// <summary>
        /// Matches the room-separator case of ModelLineItemsRetrievalByPicking, with the category
        /// fixed. Unlike that method, it checks the category again after references are resolved.
        /// </summary>
        public List<T> RoomSeparationLineItemsRetrievalByPicking<T>(ListInteraction listInteraction, bool includeLinkedModels = false) where T : BimListItem<T>, IListItem<T>, new()
        {
            var elements = new List<T>();
            var uIDocument = app.GetUIDocument();

            if (listInteraction == ListInteraction.UseSelection)
            {
                var selection = uIDocument.Selection.GetElementIds();
                if (selection != null && selection.Count > 0)
                {
                    foreach (var elementId in selection)
                    {
                        try
                        {
                            var elInSelection = uIDocument.Document.GetElement(elementId) as ModelCurve;
                            if (elInSelection != null && elInSelection.Category.Id.GetValue() == (long)BuiltInCategory.OST_RoomSeparationLines)
                            {
                                var data = elInSelection.CreateItem<T>(-1, null);
                                elements.Add(data);
                            }
                        }
                        catch { }
                    }
                    if (elements.Count > 0)
                    {
                        return elements;
                    }
                }
            }

            // As in the other picking methods, a failed or cancelled pick leaves refs null and
            // returns the empty list.
            IList<Reference>? refs = null;
            try
            {
                if (includeLinkedModels)
                {
                    app.StateManager?.FocusOnHostViewport(MessageStrings.SelectLinkedRoomSeparators);
                    refs = uIDocument.Selection.PickObjects(ObjectType.LinkedElement,
                    new LinkedElementsSelectionFilter(uIDocument.Document, BuiltInCategory.OST_RoomSeparationLines), MessageStrings.SelectLinkedRoomSeparators);
                }
                else
                {
                    app.StateManager?.FocusOnHostViewport(MessageStrings.SelectRoomSeparators);
                    refs = uIDocument.Selection.PickObjects(ObjectType.Element,
                    new ElementsSelectionFilter(BuiltInCategory.OST_RoomSeparationLines), MessageStrings.SelectRoomSeparators);
                }
            }
            catch { }
            app.StateManager?.RestoreMainContainerFocus();
            if (refs == null)
            {
                return elements;
            }
            // Resolved curves are also kept only when they are room separation lines, as in the
            // selection above.
            elements.AddRange(refs.Select(r => uIDocument.Document.GetElementDataFromRerence<ModelCurve>(r, includeLinkedModels))
                .Where(d => d != null && d.Element.Category.Id.GetValue() == (long)BuiltInCategory.OST_RoomSeparationLines)
                .Select(d => {
                    var e = d!.Element;
                    var linkInstId = d.LinkInstanceId;
                    return e.CreateItem<T>(linkInstId?.GetValue());
                }));
            return elements;
        }

        /// <summary>
        /// Gathers Wall and FaceWall instances for the document, and for links when requested.
        /// includeCurtainWalls controls only whether FaceWall items are added: they are added when
        /// it is false. Wall instances are not filtered by kind.
        /// </summary>
        public List<T> BasicWallItemsByFiltering<T>(string familyAndTypeName, bool includeLinkedModels = false, bool includeCurtainWalls = false) where T : BimListItem<T>, IListItem<T>, new()
        {
            var elements = new List<T>();

            var doc = app.GetDocument();
            var visibleOnActiveView = app.StateManager.Definitions.LimitToVisible ? doc.ActiveView.Id : null;
            List<ElementData<Wall>> wallsDataList = new List<ElementData<Wall>>();
            List<ElementData<FaceWall>> faceWallsDataList = new List<ElementData<FaceWall>>();
            // The two collections are kept apart because Wall and FaceWall are matched on
            // different type properties below.
            wallsDataList.AddRange(doc.GetElementsDataOfClass<Wall>(includeLinkedModels, visibleOnActiveView));
            faceWallsDataList.AddRange(doc.GetElementsDataOfClass<FaceWall>(includeLinkedModels, visibleOnActiveView));

            // FaceWall items are considered only when at least one Wall was found. A model with
            // face walls but no walls therefore yields an empty list.
            if (wallsDataList?.Count > 0)
            {
                if (familyAndTypeName == GeneralStrings.Type_AllTypes)
                {
                    // Walls are kept by the built-in walls category, not by class alone.
                    elements.AddRange(wallsDataList.Where(d => d.Element.Category.Id.GetValue() == (long)BuiltInCategory.OST_Walls)
                        .Select(d => {
                            var e = d.Element;
                            var linkInstId = d.LinkInstanceId;
                            return e.CreateItem<T>(linkInstId?.GetValue());
                        }));
                    // In all-types mode, FaceWall items are added without any filter.
                    if (!includeCurtainWalls)
                    {
                        elements.AddRange(faceWallsDataList.Select(d => {
                            var e = d.Element;
                            var linkInstId = d.LinkInstanceId;
                            return e.CreateItem<T>(linkInstId?.GetValue());
                        }));
                    }
                }
                else
                {
                    // Wall instances are matched on the WallType name, the type part of the family and type name.
                    elements.AddRange(wallsDataList.Where(d => d.Element.Category.Id.GetValue() == (long)BuiltInCategory.OST_Walls && d.Element.WallType.Name == familyAndTypeName.GetTypeNameMinusFamilyName())
                        .Select(d => {
                            var e = d.Element;
                            var linkInstId = d.LinkInstanceId;
                            return e.CreateItem<T>(linkInstId?.GetValue());
                        }));
                    // Unlike the wall branch, the family name here is compared with the whole
                    // familyAndTypeName string, not the stripped type part. When
                    // includeCurtainWalls is true, no FaceWall items are added in either branch.
                    if (!includeCurtainWalls)
                    {
                        // FaceWall instances are matched on the family name of their type, not a
                        // type name.
                        elements.AddRange(faceWallsDataList.Where(d => d.Element.GetWallType()?.FamilyName == familyAndTypeName)
                        .Select(d => {
                            var e = d.Element;
                            var linkInstId = d.LinkInstanceId;
                            return e.CreateItem<T>(linkInstId?.GetValue());
                        }));
                    }
                }
            }
            // Wall items always come before FaceWall items in the returned list.
            return elements;
        }
    }
}
