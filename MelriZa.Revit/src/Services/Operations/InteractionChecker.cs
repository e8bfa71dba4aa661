/*
 * Checks a set of tree items, each backed by a Revit element, against the model elements of one
 * chosen category, and fills each item's Children with the related elements it finds. One path
 * searches geometry: it narrows candidates by bounding box, then by solid or element intersection,
 * and can reach into linked models. The other path reads the cut and join relations that Revit
 * already stores. The geometry path changes view settings inside a transaction group and puts them
 * back before merging the group. Both paths return only items whose element could be resolved and
 * is still valid.
 */
using Autodesk.Revit.DB;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Model.Tree;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Enums;
using MelriZa.Extensions;
using MelriZa.Model.Data;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;
using MelriZa.Utils;

namespace MelriZa.Services.Operations
{
    /// <summary>
    /// The constraints let the checker build child items of the same type T through
    /// CreateItem&lt;T&gt; and read the backing element through GetElementData&lt;T, Element&gt;.
    /// </summary>
    internal class InteractionChecker<T> : IInteractionChecker<T>, IHostOperation where T : BimListItem<T>, IListItem<T>, new()
    {
        readonly IRevitApp app;
        public InteractionChecker(IRevitApp app) { this.app = app; }
        /// <summary>
        /// Runs the geometry search, which finds elements that touch the item or could cut it or be
        /// cut by it. It does not need any cut or join to exist already.
        /// </summary>
        public ICollection<T> GetIntersectingOrCanCutItems(ICollection<T> retrievedElementItems, IInteractionCheckData operationData) =>
            P_GetIntersectingOrCanCutItems(retrievedElementItems, operationData);
        /// <summary>
        /// Lists cuts and joins that already exist in the document. Nothing in this path starts a
        /// transaction.
        /// </summary>
        public ICollection<T> GetJoinedOrCuttingItems(ICollection<T> retrievedElementItems, IInteractionCheckData operationData) =>
            P_GetJoinedOrCuttingItems(retrievedElementItems, operationData);
        private ICollection<T> P_GetIntersectingOrCanCutItems(ICollection<T> retrievedElementItems, IInteractionCheckData operationData)
        {
            List<T> retrievedItems = [];

            // A 3D view is used when one is found, so the section box handling below can apply.
            // Bounding boxes are read from whichever view this gives.
            View? activeView = app.Get3DView() ?? app.GetActiveView();

            // These keep the section box so it can be put back exactly after the search.
            bool cropIsActive = false;
            BoundingBoxXYZ? revitCropBox = null;

            Document doc = app.GetDocument();

            // A null or empty input starts no transactions and returns an empty list.
            if (retrievedElementItems != null && retrievedElementItems.Count > 0)
            {
                using TransactionGroup transGroup = new(doc, TransactionStrings.CheckIntersections);
                // The group gathers the view-setting transactions below and is merged by
                // Assimilate at the end.
                _ = transGroup.Start();

                // The section box is turned off before any bounding box is read from activeView,
                // and it stays off for the whole search.
                if (activeView is View3D activeView3d && activeView3d.IsSectionBoxActive)
                {
                    using Transaction sectionBoxTransaction = new(doc, "Disable Section Box");
                    _ = sectionBoxTransaction.Start();

                    revitCropBox = activeView3d.GetSectionBox();
                    if (revitCropBox != null)
                    {
                        // cropIsActive is set only when a box was read, so the restore step has a
                        // box to apply.
                        activeView3d.IsSectionBoxActive = false;
                        cropIsActive = true;
                    }
                    _ = sectionBoxTransaction.Commit();
                }

                // The parts setting is read from doc.ActiveView, which may not be the view chosen
                // above, and is restored on that same view after the loop.
                PartsVisibility previousPartsVis = doc.ActiveView.PartsVisibility;
                using (Transaction partsVisTransaction = new(doc, "Set Parts Visibility"))
                {
                    _ = partsVisTransaction.Start();
                    doc.ActiveView.PartsVisibility = PartsVisibility.ShowPartsAndOriginal;
                    _ = partsVisTransaction.Commit();
                }

                BuiltInCategory selectedBuiltInCategory = operationData.InteractionCategoryName.GetBuiltInModelCategory();

                // When linked models are included, each entry carries the transform of its link.
                // Host elements carry a null transform.
                List<ElementData<Element>>? categoryElementsData = doc.GetElementsDataOfModelCategory<Element>(selectedBuiltInCategory, operationData.IncludeLinkedModels);

                // Each distinct transform key gives one pass per item. For example, host elements
                // (null) plus elements from one link that share a transform give two passes:
                // [null, linkTransform].
                List<Transform>? currentLinkedTransforms = categoryElementsData
                    .GroupBy(b => b.Transform)
                    .Select(g => g.FirstOrDefault()?.Transform)
                    .ToList();

                // Items whose element can't be resolved, or is no longer valid, are left out of
                // the result.
                foreach (T item in retrievedElementItems)
                {
                    ElementData<Element>? itemElementData = item.GetElementData<T, Element>(doc);

                    Element? itemElement = itemElementData?.Element;

                    if (itemElement != null && itemElement?.IsValidObject == true)
                    {
                        // previousIds starts with the ids of children already listed, so a repeat
                        // check only adds new ones. A new check clears the children and starts
                        // with an empty set.
                        HashSet<long> previousIds = [];
                        if (operationData.IsNewCheck)
                        {
                            item.Children.Clear();
                        }
                        else if (item.Children.Count > 0)
                        {
                            previousIds.AddRange(item?.Children.Select(i => i.IdValue));
                        }

                        List<Element> intersected = [];
                        try
                        {
                            // With no bounding box in this view, the item gets no new children,
                            // but it is still returned.
                            BoundingBoxXYZ? itemBBox = itemElement.get_BoundingBox(activeView);
                            if (itemBBox != null)
                            {
                                Outline bBoxOutline = new(itemBBox.Min, itemBBox.Max);

                                // An item from a link has its box moved by its link transform, so
                                // the box is compared in host coordinates.
                                if (itemElementData.Transform != null)
                                {
                                    itemBBox = itemBBox.GetSortedMinMax(itemElementData.Transform, false);
                                    bBoxOutline = new Outline(itemBBox.Min, itemBBox.Max);
                                }
                                BoundingBoxIntersectsFilter bBoxFilter = new(bBoxOutline);

                                // Each pass tests only the category elements that belong to
                                // this transform.
                                foreach (Transform? transform in currentLinkedTransforms)
                                {
                                    // A non-null key means a linked model. Its candidates are
                                    // tested against a box built from the link transform instead
                                    // of against bBoxFilter.
                                    if (transform != null)
                                    {
                                        // Each transform is applied to the host-coordinate box,
                                        // not to the box from a previous pass.
                                        BoundingBoxXYZ linkBBox = new BoundingBoxXYZ { Min = itemBBox.Min, Max = itemBBox.Max }.GetSortedMinMax(transform, true);
                                        Outline linkOutline = new(linkBBox.Min, linkBBox.Max);
                                        BoundingBoxIntersectsFilter transformBBoxFilter = new(linkOutline);
                                        // Only the candidates stored under this transform are
                                        // tested against this pass's box.
                                        List<Element>? categoryCollector = categoryElementsData?
                                            .Where(d => Equals(d.Transform, transform) && transformBBoxFilter.PassesFilter(d.Element))
                                            .Select(d => d.Element)
                                            .ToList();

                                        if (categoryCollector?.Count > 0)
                                        {
                                            // When adjacency is allowed, or in any of the four cut
                                            // modes, bounding-box overlap is enough. The cut modes
                                            // are checked later with the cut utilities.
                                            if (operationData.IsAdjacencyAllowed || operationData.Interaction == SolidsInteraction.Cut || operationData.Interaction == SolidsInteraction.CanBeCut || operationData.Interaction == SolidsInteraction.CanCut || operationData.Interaction == SolidsInteraction.BeingCut)
                                            {
                                                intersected.AddRange(categoryCollector.Where(e => !e.Equals(itemElement)));
                                            }
                                            else
                                            {
                                                // The solid is first taken into host coordinates, if
                                                // the item comes from a link, and then into the
                                                // link's coordinates with the inverse. This matches
                                                // the candidates of this pass.
                                                Solid? itemSolid = itemElement.GetBiggestSolid(false, false);
                                                if (itemElementData.Transform != null)
                                                {
                                                    itemSolid = SolidUtils.CreateTransformed(itemSolid, itemElementData.Transform);
                                                }
                                                itemSolid = SolidUtils.CreateTransformed(itemSolid, transform.Inverse);

                                                if (itemSolid != null)
                                                {
                                                    ElementIntersectsSolidFilter filter = new(itemSolid);
                                                    intersected.AddRange(categoryCollector.Where(e => !e.Equals(itemElement) && filter.PassesFilter(e)));
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // This is the host pass. Candidates with no transform are
                                        // tested against the item's box in host coordinates.
                                        List<Element>? categoryCollector = categoryElementsData?
                                            .Where(d => d.Transform == null && bBoxFilter.PassesFilter(d.Element))
                                            .Select(d => d.Element)
                                            .ToList();
                                        if (categoryCollector?.Count > 0)
                                        {
                                            if (operationData.IsAdjacencyAllowed || operationData.Interaction == SolidsInteraction.Cut || operationData.Interaction == SolidsInteraction.CanBeCut || operationData.Interaction == SolidsInteraction.CanCut || operationData.Interaction == SolidsInteraction.BeingCut)
                                            {
                                                intersected.AddRange(categoryCollector.Where(e => !e.Equals(itemElement)));
                                            }
                                            else if (itemElementData.Transform != null)
                                            {
                                                // A linked item can't be used directly in an element
                                                // filter against host elements, so its largest solid
                                                // is moved to host coordinates and tested instead.
                                                Solid? itemSolid = SolidUtils.CreateTransformed(itemElement.GetBiggestSolid(false, false), itemElementData.Transform);
                                                if (itemSolid != null)
                                                {
                                                    ElementIntersectsSolidFilter filter = new(itemSolid);
                                                    intersected.AddRange(categoryCollector.Where(e => !e.Equals(itemElement) && filter.PassesFilter(e)));
                                                }
                                            }
                                            else
                                            {
                                                // Host against host: Revit's element intersection
                                                // filter compares the two elements' geometry
                                                // directly.
                                                ElementIntersectsElementFilter eleFilter = new(itemElement);
                                                intersected.AddRange(categoryCollector.Where(e => eleFilter.PassesFilter(e)));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure is logged, and the item keeps whatever reached intersected
                            // before the error.
                            app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Get Intersecting Elements", ex.Message, ex.StackTrace));
                        }

                        if (intersected?.Count > 0)
                        {
                            foreach (Element newElement in intersected)
                            {
                                // In CanCut mode, a candidate is kept if it can cut the item,
                                // or if the item can take a void cut. In CanBeCut mode, a
                                // candidate is kept if the item can cut it, or if the candidate
                                // can take a void cut. All other modes keep every candidate.
                                if ((operationData.Interaction != SolidsInteraction.CanCut && operationData.Interaction != SolidsInteraction.CanBeCut)
                                    || (operationData.Interaction == SolidsInteraction.CanCut && (SolidSolidCutUtils.CanElementCutElement(newElement, itemElement, out _) || InstanceVoidCutUtils.CanBeCutWithVoid(itemElement)))
                                    || (operationData.Interaction == SolidsInteraction.CanBeCut && (SolidSolidCutUtils.CanElementCutElement(itemElement, newElement, out _) || InstanceVoidCutUtils.CanBeCutWithVoid(newElement))))
                                {
                                    // Elements are left out by their structural status, based on
                                    // the two exclude flags.
                                    if (newElement.IsValidByStructuralCondition(operationData.ExcludeStructural, operationData.ExcludeNonStructural))
                                    {
                                        // The same element can appear more than once in
                                        // intersected, for example once from each transform pass;
                                        // it is listed once, and not again on a repeat check.
                                        if (previousIds.Add(newElement.Id.GetValue()))
                                        {
                                            // The -1 passed to CreateItem is the same value used
                                            // by the joined and cutting path.
                                            item.Children.Add(newElement.CreateItem<T>(-1));
                                        }
                                    }
                                }
                            }
                        }
                        // The item is added even when nothing new was found, so the caller gets
                        // back every valid input item.
                        retrievedItems.Add(item);
                    }
                }

                // Restoring happens after every item has been processed, inside the same
                // transaction group.
                using (Transaction partsVisTransaction = new(doc, "Set User Visibility"))
                {
                    _ = partsVisTransaction.Start();
                    doc.ActiveView.PartsVisibility = previousPartsVis;
                    _ = partsVisTransaction.Commit();
                }

                // Both conditions must hold. Only a box that was switched off here is switched on
                // again and given its stored extents.
                if (cropIsActive && revitCropBox != null)
                {
                    using Transaction sectionBoxTransaction = new(doc, "Enable Section Box");
                    _ = sectionBoxTransaction.Start();

                    ((View3D)activeView).IsSectionBoxActive = true;
                    ((View3D)activeView).SetSectionBox(revitCropBox);

                    _ = sectionBoxTransaction.Commit();
                }
                // Assimilate merges the group's transactions into one entry in the document's undo
                // list.
                _ = transGroup.Assimilate();
            }

            // When the input was null or empty, this returns an empty list.
            return retrievedItems;
        }
        private ICollection<T> P_GetJoinedOrCuttingItems(ICollection<T> retrievedElementItems, IInteractionCheckData operationData)
        {
            Document doc = app.GetDocument();
            List<T> retrievedItems = [];
            // The category name is turned into a BuiltInCategory once, then used below to filter
            // the related elements.
            BuiltInCategory selectedBuiltInCategory = operationData.InteractionCategoryName.GetBuiltInModelCategory();
            foreach (T item in retrievedElementItems)
            {
                // Linked items have element data, but only the resolved element is used. The cut
                // and join utilities read it from its own document.
                ElementData<Element>? itemElementData = item?.GetElementData<T, Element>(doc);
                Element? itemElement = itemElementData?.Element;

                if (itemElement != null && itemElement?.IsValidObject == true)
                {
                    // Same rule as the geometry path: a repeat check keeps the existing children
                    // and skips their ids.
                    HashSet<long> previousIds = [];
                    if (operationData.IsNewCheck)
                    {
                        item.Children.Clear();
                    }
                    else if (item.Children.Count > 0)
                    {
                        previousIds.AddRange(item?.Children.Select(i => i.IdValue));
                    }

                    // Whatever was collected before an exception is still used, so a failure in
                    // the void query leaves the solid results in place.
                    List<ElementId> cutList = [];
                    try
                    {
                        // CanCut and Cut collect what cuts the item. CanBeCut and
                        // BeingCut collect what the item cuts. Every other mode
                        // lists the elements joined to the item.
                        if (operationData.Interaction == SolidsInteraction.CanCut || operationData.Interaction == SolidsInteraction.Cut)
                        {
                            cutList.AddRange(SolidSolidCutUtils.GetCuttingSolids(itemElement));
                            cutList.AddRange(InstanceVoidCutUtils.GetCuttingVoidInstances(itemElement));
                        }
                        else if (operationData.Interaction == SolidsInteraction.CanBeCut || operationData.Interaction == SolidsInteraction.BeingCut)
                        {
                            cutList.AddRange(SolidSolidCutUtils.GetSolidsBeingCut(itemElement));
                            cutList.AddRange(InstanceVoidCutUtils.GetElementsBeingCut(itemElement));
                        }
                        else
                        {
                            // The joined-elements query replaces the list, which is still empty at
                            // this point.
                            cutList = [.. JoinGeometryUtils.GetJoinedElements(doc, itemElement)];
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failed query is logged, and the item is still added to the result,
                        // with the related ids gathered so far.
                        app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Get Cutting or Joined Elements", ex.Message, ex.StackTrace));
                    }

                    if (cutList?.Count > 0)
                    {
                        foreach (ElementId? cutOrJoinedId in cutList)
                        {
                            try
                            {
                                // An id can fail to resolve to an element. The exception that
                                // follows is caught below for that id only, and the remaining ids
                                // are still processed.
                                Element? relatedElement = doc.GetElement(cutOrJoinedId);
                                // For example, with existing children {10, 12} and related ids
                                // {12, 15}, only 15 goes on to the structural and category tests.
                                if (!operationData.IsNewCheck && previousIds.Contains(relatedElement.Id.GetValue())) continue;
                                if (!relatedElement.IsValidByStructuralCondition(operationData.ExcludeStructural, operationData.ExcludeNonStructural))
                                {
                                    continue;
                                }

                                // Related elements from other categories are dropped. A join with
                                // a wall is not listed when the chosen category is floors.
                                if (relatedElement.IsElementFromCategory(selectedBuiltInCategory))
                                {
                                    item.Children.Add(relatedElement.CreateItem<T>(-1));
                                }
                            }
                            catch (Exception ex)
                            {
                                // The error is logged for this id only, and the loop moves on to
                                // the next related element.
                                app.ExceptionHandler.AppendToExceptionMessage(MessageUtils.FormatErrorLogMessagePart(string.Empty, "Checking Structural Parameter", ex.Message, ex.StackTrace));
                            }
                        }
                    }

                    // The item is added whether or not a related element passed the filters.
                    retrievedItems.Add(item);
                }
            }
            return retrievedItems;
        }
    }
}
