/*
 * Recursive helpers over trees of IListItem collections, where each item holds its own Children
 * collection, plus text formatters for room items. Each tree method takes a targetedLevel counted
 * from the collection it is first called on (0) and passes recursiveLevel down as it descends into
 * Children; in most of them isRecursive widens the work from exactly that level to that level and
 * every deeper one. Items are selected by IdValue or by a property read through reflection by
 * name, and the add and remove methods report through an out success flag seeded from
 * currentSuccess.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Model.Tree.Items;

namespace MelriZa.Extensions
{
    public static class ListItemExtensions
    {
        /// <summary>
        /// Returns the flat list of items exactly targetedLevel steps below this collection, across
        /// every branch; for example targetedLevel 2 returns the children of the children of every
        /// root item, and 0 returns a new list of this collection's own items. Branches that end
        /// before that depth add nothing.
        /// </summary>
        public static List<T> GetCollectionAtLevel<T>(this ICollection<T> originalCollection, int targetedLevel = 0,
            int recursiveLevel = 0) where T : IListItem<T>, new()
        {
            var items = new List<T>();

            if (recursiveLevel == targetedLevel)
            {
                items.AddRange(originalCollection);
            }
            else
            {
                recursiveLevel++;

                foreach (var item in originalCollection)
                    if (item.Children.Count > 0)
                        items.AddRange(item.Children.GetCollectionAtLevel(targetedLevel, recursiveLevel));
            }

            return items;
        }

        /// <summary>
        /// Merges collectionToAdd into the tree at targetedLevel, matching items by element id and
        /// link instance (each retrieved item has a new Uid);
        /// collectionToAdd is mutated, because matched items are taken out of it and whatever stays
        /// unmatched is appended as new items.
        /// </summary>
        public static void AddItemsToCollection<T>(this ICollection<T> originalCollection, ICollection<T> collectionToAdd,
            bool currentSuccess, out bool success, int targetedLevel = 0, int recursiveLevel = 0,
            bool isRecursive = false) where T : IListItem<T>, new()
        {
            // success keeps the incoming value unless something is appended at the targeted level,
            // so through the chain of calls it can only go from false to true.
            success = currentSuccess;

            var nextRecursiveLevel = recursiveLevel + 1;
            // Resolved by name on T; when T has no such property this is null, both GetValue calls
            // yield null, Equals(null, null) is true, and items then match on IdValue alone.
            var linkInstanceProperty = typeof(T).GetProperty(nameof(ElementItem.LinkInstanceIdValue));

            if (collectionToAdd != null && collectionToAdd.Count > 0)
            {
                var itemsToRemoveFromCollectionToAdd = new List<T>();

                foreach (var originalCollectionItem in originalCollection)
                {
                    // At the targeted level each existing item looks for its counterpart among the
                    // incoming items; above it, the incoming items are pushed down into every
                    // child collection instead.
                    if (recursiveLevel == targetedLevel)
                    {
                        // Gathers the children of the matched incoming item; with isRecursive they
                        // are merged into this item's children by a call at the same
                        // recursiveLevel, so the same matching applies one generation down and
                        // unmatched children become new children.
                        var itemsToAddAsChildren = new List<T>();

                        foreach (var itemToAdd in collectionToAdd)
                        {
                            if (originalCollectionItem.IdValue == itemToAdd.IdValue &&
                                Equals(linkInstanceProperty?.GetValue(originalCollectionItem), linkInstanceProperty?.GetValue(itemToAdd)))
                            {
                                if (itemToAdd.Children.Count > 0)
                                    itemsToAddAsChildren.AddRange(itemToAdd.Children);

                                itemsToRemoveFromCollectionToAdd.Add(itemToAdd);

                                // Each existing item takes at most the first incoming item that
                                // matches it.
                                break;
                            }
                        }

                        // The matched item's children are merged into the existing item's children,
                        // which may start out empty.
                        if (isRecursive && itemsToAddAsChildren.Count > 0)
                            originalCollectionItem.Children.AddItemsToCollection(itemsToAddAsChildren, success,
                                out success, targetedLevel, recursiveLevel, isRecursive);
                    }
                    else
                    {
                        if (originalCollectionItem.Children != null)
                        {
                            // Each existing item gets its own list of Duplicate(true) results, so
                            // matches found under one branch are removed from that list only and
                            // the caller's collectionToAdd is not changed at this level; for
                            // example three root items above the target send three separate lists
                            // down.
                            var clonedCollection = collectionToAdd.Select(i => i.Duplicate(true)).ToList();

                            originalCollectionItem.Children.AddItemsToCollection(clonedCollection, success,
                                out success, targetedLevel, nextRecursiveLevel, isRecursive);
                        }
                    }
                }

                // Matched items are removed only after every loop over collectionToAdd has
                // finished, because changing a List while foreach enumerates it throws.
                if (itemsToRemoveFromCollectionToAdd?.Count > 0)
                    collectionToAdd.RemoveRange(itemsToRemoveFromCollectionToAdd);

                // Whatever is still unmatched is new at this level and is appended beside the
                // existing items; for example adding ids 4 and 7 with equal link instances to a
                // level holding 4 merges 4 and appends 7.
                if (recursiveLevel == targetedLevel && collectionToAdd != null && collectionToAdd.Count > 0)
                {
                    originalCollection.AddRange(collectionToAdd);
                    success = true;
                }
            }
        }

        /// <summary>
        /// Removes every item whose IdValue equals the IdValue of any item in collectionToRemove;
        /// other properties, the link instance included, are not compared.
        /// </summary>
        public static void RemoveItemsFromCollection<T>(this ICollection<T> originalCollection,
            ICollection<T> collectionToRemove, bool currentSuccess, out bool success, bool removeEmptyParents,
            int targetedLevel = 0, int recursiveLevel = 0, bool isRecursive = false) where T : IListItem<T>, new()
        {
            success = currentSuccess;

            if (collectionToRemove?.Count > 0)
            {
                // Without isRecursive only the exact targeted level is filtered; with it, the
                // targeted level and every deeper one, so targetedLevel 1 filters children,
                // grandchildren and so on but never the roots.
                if (isRecursive && (recursiveLevel >= targetedLevel) ||
                    !isRecursive && recursiveLevel == targetedLevel)
                {
                    // ToList collects the matches before RemoveRange runs, so the collection is
                    // not changed while Where is still reading it.
                    var itemsToRemove = originalCollection.Where(i =>
                            collectionToRemove.Any(rI => rI.IdValue == i.IdValue))
                        .ToList();

                    if (itemsToRemove?.Count > 0)
                    {
                        originalCollection.RemoveRange(itemsToRemove);
                        success = true;
                    }
                }

                // Recursive mode descends at every level, those above the target included;
                // non-recursive mode descends only while still above the target. Items removed
                // just above are already gone, so their subtrees are not visited.
                if (isRecursive || !isRecursive && recursiveLevel < targetedLevel)
                {
                    var parentsToRemove = new List<T>();

                    recursiveLevel++;

                    foreach (var item in originalCollection)
                        if (item.Children.Count > 0)
                        {
                            item.Children.RemoveItemsFromCollection(collectionToRemove,
                                success, out success, removeEmptyParents, targetedLevel, recursiveLevel,
                                isRecursive);

                            // A parent is dropped only when it had children before this pass and
                            // has none after it; items that were leaves from the start stay.
                            // Because the check follows the recursive call, emptied branches
                            // collapse from the bottom up.
                            if (removeEmptyParents && item.Children.Count <= 0)
                                parentsToRemove.Add(item);
                        }

                    if (parentsToRemove.Count > 0)
                    {
                        originalCollection.RemoveRange(parentsToRemove);
                        success = true;
                    }
                }
            }
        }

        /// <summary>
        /// Same level and descent rules as RemoveItemsFromCollection, but items match on the value
        /// of a property looked up by name, and no success flag is returned.
        /// </summary>
        public static void RemoveItemsFromCollectionByPropertyValue<T, T1>(this ICollection<T> originalCollection,
            string propertyName, T1 targetedPropertyValue, bool invertLogic, bool removeEmptyParents,
            int targetedLevel = 0, int recursiveLevel = 0, bool isRecursive = false) where T : IListItem<T>, new()
        {
            var itemsToRemove = new List<T>();

            var propertyInfo = typeof(T).GetProperty(propertyName);

            if (isRecursive && (recursiveLevel >= targetedLevel) || !isRecursive && recursiveLevel == targetedLevel)
            {
                foreach (var item in originalCollection)
                {
                    // An unknown propertyName leaves propertyInfo null, so no item matches.
                    var propertyValue = propertyInfo?.GetValue(item, null);

                    // Items whose property is null are never removed, even with invertLogic. The
                    // comparison uses the boxed value's Equals, so the types must agree: an int
                    // property holding 5 does not equal a targetedPropertyValue of 5L.
                    if (propertyValue != null)
                        if (invertLogic && !propertyValue.Equals(targetedPropertyValue) ||
                            !invertLogic && propertyValue.Equals(targetedPropertyValue))
                            itemsToRemove.Add(item);
                }

                if (itemsToRemove?.Count > 0)
                    originalCollection.RemoveRange(itemsToRemove);
            }

            if (isRecursive || !isRecursive && recursiveLevel < targetedLevel)
            {
                var parentsToRemove = new List<T>();

                recursiveLevel++;

                foreach (var item in originalCollection)
                    if (item.Children.Count > 0)
                    {
                        item.Children.RemoveItemsFromCollectionByPropertyValue(propertyName,
                            targetedPropertyValue, invertLogic, removeEmptyParents, targetedLevel, recursiveLevel,
                            isRecursive);

                        if (removeEmptyParents && item.Children.Count <= 0)
                            parentsToRemove.Add(item);
                    }

                if (parentsToRemove.Count > 0)
                    originalCollection.RemoveRange(parentsToRemove);
            }
        }

        public static void RemoveItemsFromCollectionByValueOfFunction<T, T1>(this ICollection<T> originalCollection,
            Func<T, T1> getValueFunction, T1 targetedValue, bool invertLogic, bool removeEmptyParents,
            int targetedLevel = 0, int recursiveLevel = 0, bool isRecursive = false) where T : IListItem<T>, new()
        {
            var itemsToRemove = new List<T>();

            if (isRecursive && (recursiveLevel >= targetedLevel) || !isRecursive && recursiveLevel == targetedLevel)
            {
                // Together the two conditions add an item when the function result equals
                // targetedValue with invertLogic false, or differs from it with invertLogic true;
                // with invertLogic true and an equal value the outer test already fails. A null
                // function result throws on Equals.
                foreach (var item in originalCollection)
                    if (!invertLogic || !getValueFunction.Invoke(item).Equals(targetedValue))
                        if (invertLogic || getValueFunction.Invoke(item).Equals(targetedValue)) itemsToRemove.Add(item);

                if (itemsToRemove?.Count > 0)
                    originalCollection.RemoveRange(itemsToRemove);
            }

            if (isRecursive || !isRecursive && recursiveLevel < targetedLevel)
            {
                var parentsToRemove = new List<T>();

                recursiveLevel++;

                foreach (var item in originalCollection)
                    if (item.Children.Count > 0)
                    {
                        item.Children.RemoveItemsFromCollectionByValueOfFunction(getValueFunction,
                            targetedValue, invertLogic, removeEmptyParents, targetedLevel, recursiveLevel,
                            isRecursive);

                        // Emptied parents collapse from the bottom up here as in
                        // RemoveItemsFromCollection.
                        if (removeEmptyParents && item.Children.Count <= 0)
                            parentsToRemove.Add(item);
                    }

                if (parentsToRemove.Count > 0)
                    originalCollection.RemoveRange(parentsToRemove);
            }
        }

        /// <summary>
        /// Items of this collection come before those found beneath them, each child collection's
        /// results following in turn; with isRecursive and targetedLevel 0 the whole tree is
        /// searched.
        /// </summary>
        public static List<T> GetItemsFromCollectionByPropertyValue<T>(this ICollection<T> collection,
            string propertyName, object targetedPropertyValue, bool invertLogic, int targetedLevel = 0,
            int recursiveLevel = 0, bool isRecursive = false) where T : IListItem<T>, new()
        {
            var items = new List<T>();

            if (isRecursive && recursiveLevel >= targetedLevel || !isRecursive && recursiveLevel == targetedLevel)
            {
                var propertyInfo = typeof(T).GetProperty(propertyName);

                foreach (var item in collection)
                {
                    var propertyValue = propertyInfo?.GetValue(item, null);

                    // A null property value never matches, so with invertLogic items whose
                    // property is null are still left out.
                    if (propertyValue != null)
                        if (invertLogic && !propertyValue.Equals(targetedPropertyValue) ||
                            !invertLogic && propertyValue.Equals(targetedPropertyValue))
                            items.Add(item);
                }
            }

            if (isRecursive || !isRecursive && recursiveLevel < targetedLevel)
            {
                recursiveLevel++;

                foreach (var item in collection)
                    if (item.Children?.Count > 0)
                        items.AddRange(item.Children.GetItemsFromCollectionByPropertyValue(propertyName,
                            targetedPropertyValue, invertLogic, targetedLevel, recursiveLevel, isRecursive));
            }

            return items;
        }

        /// <summary>
        /// Like the single-value search, except that an item matches when its property value is
        /// contained in targetedPropertyValues.
        /// </summary>
        public static List<T> GetItemsFromCollectionByPropertyValues<T, T1>(this ICollection<T> collection,
            string propertyName, ICollection<T1> targetedPropertyValues, bool invertLogic, int targetedLevel = 0,
            int recursiveLevel = 0, bool isRecursive = false) where T : IListItem<T>, new()
        {
            var items = new List<T>();

            if (isRecursive && recursiveLevel >= targetedLevel || !isRecursive && recursiveLevel == targetedLevel)
            {
                var propertyInfo = typeof(T).GetProperty(propertyName);

                foreach (var item in collection)
                {
                    var propertyValue = propertyInfo?.GetValue(item, null);

                    // The type pattern skips null values and values not of type T1, so with T1
                    // long an int property never matches in either mode.
                    if (propertyValue is T1 typedValue)
                        if (invertLogic && !targetedPropertyValues.Contains(typedValue) ||
                            !invertLogic && targetedPropertyValues.Contains(typedValue))
                            items.Add(item);
                }
            }

            if (isRecursive || !isRecursive && recursiveLevel < targetedLevel)
            {
                recursiveLevel++;

                foreach (var item in collection)
                    if (item.Children.Count > 0)
                        items.AddRange(item.Children.GetItemsFromCollectionByPropertyValues(propertyName,
                            targetedPropertyValues, invertLogic, targetedLevel, recursiveLevel, isRecursive));
            }

            return items;
        }

        /// <summary>
        /// Assigns the same propertyValue to every item at the selected levels, with no filtering.
        /// </summary>
        public static void SetPropertyValueForItemsInCollection<T>(this ICollection<T> collection, string propertyName,
            object propertyValue, bool invertLogic, int targetedLevel = 0, int recursiveLevel = 0,
            bool isRecursive = false) where T : IListItem<T>, new()
        {
            if (isRecursive && recursiveLevel >= targetedLevel || !isRecursive && recursiveLevel == targetedLevel)
            {
                var propertyInfo = typeof(T).GetProperty(propertyName);

                // SetValue throws when propertyValue cannot be assigned to the property's type; an
                // unknown propertyName leaves propertyInfo null and nothing is set.
                foreach (var item in collection) propertyInfo?.SetValue(item, propertyValue);
            }

            if (isRecursive || !isRecursive && recursiveLevel < targetedLevel)
            {
                recursiveLevel++;

                foreach (var item in collection)
                    if (item.Children.Count > 0)
                        item.Children.SetPropertyValueForItemsInCollection(propertyName, propertyValue, invertLogic,
                            targetedLevel, recursiveLevel, isRecursive);
            }
        }

        /// <summary>
        /// Builds one semicolon-separated line with no trailing separator: name and wall type in
        /// multiple-walls mode, otherwise name, inner finish material and finish thickness,
        /// followed by twelve floor, ceiling, door and window fields, giving 14 or 15 fields.
        /// </summary>
        public static string RoomItemToCSVString(this RoomItem item, bool isMultipleWallsMode)
        {
            var stringValue = string.Empty;

            if (isMultipleWallsMode)
                stringValue += item.Name + ";" + item.WallTypeName + ";";
            else
                stringValue += item.Name + ";" + item.InnerFinishMaterialName + ";" +
                               item.FinishThicknessParam.ValueAsString + ";";

            // Each of floor, ceiling, door and window adds its type name, its elevation and an
            // outline or horizontal offset, in that order.
            stringValue += item.FloorTypeName + ";" +
                           item.FloorElevationParam.ValueAsString + ";" +
                           item.FloorOutlineOffsetParam.ValueAsString + ";" +
                           item.CeilingTypeName + ";" +
                           item.CeilingElevationParam.ValueAsString + ";" +
                           item.CeilingOutlineOffsetParam.ValueAsString + ";" +
                           item.DoorTypeName + ";" +
                           item.DoorElevationParam.ValueAsString + ";" +
                           item.DoorHorizontalOffsetParam.ValueAsString + ";" +
                           item.WindowTypeName + ";" +
                           item.WindowElevationParam.ValueAsString + ";" +
                           item.WindowHorizontalOffsetParam.ValueAsString;

            return stringValue;
        }

        /// <summary>
        /// Display form with the same fields in the same order as RoomItemToCSVString, joined by
        /// dashes instead of semicolons.
        /// </summary>
        public static string RoomItemToString(this RoomItem item, bool isMultipleWallsMode)
        {
            var stringValue = string.Empty;

            if (isMultipleWallsMode)
                stringValue += item.Name + " – " +
                               item.WallTypeName + " – ";
            else
                stringValue += item.Name + " – " +
                               item.InnerFinishMaterialName + " – " +
                               item.FinishThicknessParam.ValueAsString + " – ";

            stringValue += item.FloorTypeName + " – " +
                           item.FloorElevationParam.ValueAsString + " – " +
                           item.FloorOutlineOffsetParam.ValueAsString + " – " +
                           item.CeilingTypeName + " – " +
                           item.CeilingElevationParam.ValueAsString + " – " +
                           item.CeilingOutlineOffsetParam.ValueAsString + " – " +
                           item.DoorTypeName + " – " +
                           item.DoorElevationParam.ValueAsString + " – " +
                           item.DoorHorizontalOffsetParam.ValueAsString + " - " +
                           item.WindowTypeName + " – " +
                           item.WindowElevationParam.ValueAsString + " - " +
                           item.WindowHorizontalOffsetParam.ValueAsString;

            return stringValue;
        }
    }
}
