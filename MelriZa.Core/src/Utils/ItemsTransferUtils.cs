/*
 * Maps the items in the active listing component to the ids a loaded feature should receive, then
 * hands the checked items to that component's service once the feature is loaded. Both public
 * methods choose a branch by testing which listing interface the main control's ListingComponent
 * implements, in the same order. The private helpers turn the component's current mode into the
 * item categories to keep. SendItemsToLoadedFeature sends only checked items whose Uid appears in
 * the storedValidItemIds it is given.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;
using MainStructure = MelriZa.Enums.MainStructure;

namespace MelriZa.Utils {
    /// <summary>
    /// Helpful transfer operations set.
    /// </summary>
    public static class ItemsTransferUtils<T> where T: BimListItem<T>, IListItem<T>, new() {
        public static ObservableCollection<string> GetIdsToSendToLoadedFeatureAndProperToolTip<TM>
            (IEnumerable<T> allListedItems, TM mainUserControl, bool includeLinkedModels) where TM : class, IMainListOwnerUserControl<T> {
            // Stays null when there is no listing component or the component matches none of the
            // interfaces below.
            ObservableCollection<string> ids = null;
            IListingComponent component = mainUserControl.ListingComponent;
            if (component == null) {
                return ids;
            }

            // The include-linked-models choice is written into the component data only when that
            // option is offered.
            if (component != null && component.GetData().MakeLinkedModelsOptionAvailable) {
                component.GetData().IncludeLinkedModels = includeLinkedModels;
            }
            // Only the first interface the component matches is used, so
            // IElementsListingComponent, tested last, applies only when none of the earlier ones
            // do.
            if (component is IBoundariesListingComponent<T>) {
                // Boundaries take walls, columns, structural columns and structural framings
                // alike, with no mode check.
                ids = new ObservableCollection<string>(allListedItems?
                    .Where(i => i.ArqerCategory == ArqerCategory.BasicWalls ||
                                i.ArqerCategory == ArqerCategory.Columns ||
                                i.ArqerCategory == ArqerCategory.StructuralColumns ||
                                i.ArqerCategory == ArqerCategory.StructuralFramings)
                    .Select(i => i.Uid));
            } else if (component is IFloorsListingComponent<T>) {
                ids = new ObservableCollection<string>(allListedItems?
                    .Where(i => i.ArqerCategory == ArqerCategory.Floors)
                    .Select(i => i.Uid));
            } else if (component is IFramesListingComponent<T> framesListingComponent) {
                ArqerCategory category = GetCategory(framesListingComponent);
                ids = new ObservableCollection<string>(allListedItems?
                    .Where(i => i.ArqerCategory == category)
                    .Select(i => i.Uid));
            } else if (component is ILinesListingComponent<T> linesListingComponent) {
                ArqerCategory category = GetCategory(linesListingComponent);
                IEnumerable<T> items = allListedItems?.Where(i => i.ArqerCategory == category);

                // For CAD imports, the listed items are replaced by graphic style items filtered
                // by the first item's name and the linked-models flag; when no CAD item is listed,
                // the filtered list is kept as it is.
                if (category == ArqerCategory.CADImport && items?.FirstOrDefault() is T firstItem) {
                    items = mainUserControl.App?.Retriever?.GraphicStyleItemsByFiltering<T>(firstItem.Name, includeLinkedModels);
                }

                ids = new ObservableCollection<string>(items?.Select(i => i.Uid));
            } else if (component is IPartsListingComponent<T> partsListingComponent) {
                ArqerCategory category = GetCategory(partsListingComponent);
                ids = new ObservableCollection<string>(allListedItems?
                    .Where(i => i.ArqerCategory == category)
                    .Select(i => i.Uid));
            } else if (component is IRoomsListingComponent<T>) {
                ids = new ObservableCollection<string>(allListedItems?
                    .Where(i => i.ArqerCategory == ArqerCategory.Rooms)
                    .Select(i => i.Uid));
            } else if (component is ISolidsElementsListingComponent<T>) {
                // Solids and generic elements send every listed item without category filtering.
                ids = new ObservableCollection<string>(allListedItems?
                    .Select(i => i.Uid));
            } else if (component is IWallsListingComponent<T> wallsListingComponent) {
                // Walls may map to several categories or to none, and none leaves the collection
                // empty.
                List<ArqerCategory> categories = GetCategories(wallsListingComponent);
                ids = new ObservableCollection<string>(allListedItems?
                    .Where(i => categories.Any(c => c == i.ArqerCategory))
                    .Select(i => i.Uid));
            } else if (component is IElementsListingComponent<T>) {
                ids = new ObservableCollection<string>(allListedItems?
                    .Select(i => i.Uid));
            }
            return ids;
        }

        /// <summary>
        /// Being async void, the method returns to its caller at the first await, so the caller
        /// does not see when the retrieval runs.
        /// </summary>
        public static async void SendItemsToLoadedFeature<TM>(ListInteraction listInteraction,
            ICollection<T> checkedListedItems, ICollection<string> storedValidItemIds, TM mainUserControl, 
            Direction direction = Direction.None) where TM : class, IMainListOwnerUserControl<T> {
            IListingComponent component = mainUserControl.ListingComponent;
            if (component == null) {
                return;
            }
            Action retrievalAction = null;
            // A checked item whose Uid is missing from storedValidItemIds is left out.
            List<T> validItems = checkedListedItems.Where(i => storedValidItemIds.Contains(i.Uid))?.ToList();
            if (component is IBoundariesListingComponent<T> boundariesListingComponent) {
                // Boundaries always use Override, whatever listInteraction is passed.
                retrievalAction = () => boundariesListingComponent.Service.RetrieveBoundaries(ListInteraction.Override, validItems);
            } else if (component is IFloorsListingComponent<T> floorsListingComponent) {
                retrievalAction = () => floorsListingComponent.Service.RetrieveFloors(listInteraction, validItems);
            } else if (component is IFramesListingComponent<T> framesListingComponent) {
                retrievalAction = () => framesListingComponent.Service.RetrieveFrames(listInteraction, validItems);
            } else if (component is ILinesListingComponent<T> linesListingComponent) {
                retrievalAction = () => linesListingComponent.Service.RetrieveLines(listInteraction, validItems);
            } else if (component is IPartsListingComponent<T> partsListingComponent) {
                retrievalAction = () => partsListingComponent.Service.RetrieveElements(listInteraction, validItems);
            } else if (component is IRoomsListingComponent<T> roomsListingComponent) {
                retrievalAction = () => roomsListingComponent.Service.RetrieveRooms(listInteraction, validItems);
            } else if (component is ISolidsElementsListingComponent<T> solidsElementsListingComponent) {
                // In TLFilter retrieval mode with a solids operation component, the operation
                // service lists interactions from the items' IdValue values instead of the listing
                // service retrieving elements.
                if (solidsElementsListingComponent.Data.InteractionRetrievalMode == RetrievalMode.TLFilter && mainUserControl.OperationComponent is ISolidsOperationComponent<T> solidsOperationComponent) {
                    retrievalAction = ()=> solidsOperationComponent.Service.ListInteractions(validItems?.Select(i => i.IdValue).ToList());
                } else {
                    retrievalAction = () => solidsElementsListingComponent.Service.RetrieveElements(listInteraction, validItems);
                }
            } else if (component is IWallsListingComponent<T> wallsListingComponent) {
                retrievalAction = () => wallsListingComponent.Service.RetrieveWalls(listInteraction, validItems);
            } else if (component is IElementsListingComponent<T> elementsListingComponent) {
                retrievalAction = () => elementsListingComponent.Service.RetrieveElements(listInteraction, validItems);
            }
            // Each branch only builds an action. Nothing reaches a service until the feature has
            // loaded, and LoadFeature returning false drops the action without a dialog.
            if (retrievalAction != null && validItems?.Count > 0) {
                if (await mainUserControl.App.StateManager.FeaturesStorage.LoadFeature<TM>(direction, false)) {
                    retrievalAction.Invoke();
                }
            } else {
                // Reached both when no branch matched and when no checked item was valid.
                mainUserControl.App.DialogLauncher.ShowOkDialog(MessageStrings.NoElementsToSend, DialogType.Failure);
            }
        }

        #region Private
        #region Enum Categories
        private static ArqerCategory GetCategory(IFramesListingComponent<T> framesListingComponent) {
            // Any frame mode other than Doors maps to Windows.
            return framesListingComponent.Data.FrameMode == FrameMode.Doors ? ArqerCategory.Doors : ArqerCategory.Windows;
        }

        private static ArqerCategory GetCategory(ILinesListingComponent<T> linesListingComponent) {
            // CAD mode takes precedence over the lines source name; a source other than the model
            // lines label means separation lines.
            return linesListingComponent.Data.IsCADMode ? ArqerCategory.CADImport : linesListingComponent.Data.LinesSourceName == GeneralStrings.LinesMode_ModelLines ? ArqerCategory.ModelLines : ArqerCategory.SeparationLines;
        }

        private static ArqerCategory GetCategory(IPartsListingComponent<T> partsListingComponent) {
            // Editing by material overrides the dividing mode. An unmapped dividing mode yields
            // None, so only items whose category is None would match.
            if (partsListingComponent.Data.Edition == MainStructure.Edition.EditByMaterial) return ArqerCategory.Parts;
            switch (partsListingComponent.Data.DividingCategoryMode) {
                case DividingCategoryMode.Floors:
                    return ArqerCategory.Floors;
                case DividingCategoryMode.Ceilings:
                    return ArqerCategory.Ceilings;
                case DividingCategoryMode.Roofs:
                    return ArqerCategory.Roofs;
                default:
                    return ArqerCategory.None;
            }
        }

        /// <summary>
        /// Dividing-elements edition yields one category or an empty list. Split and AdjustHeight
        /// include curtain walls alongside basic walls, and every other edition keeps basic walls
        /// only.
        /// </summary>
        private static List<ArqerCategory> GetCategories(IWallsListingComponent<T> wallsListingComponent) {
            List<ArqerCategory> categories = new List<ArqerCategory>();
            if (wallsListingComponent.Data.Edition == MainStructure.Edition.EditByDividingElements) {
                switch (wallsListingComponent.Data.DividingCategoryMode) {
                    case DividingCategoryMode.Floors:
                        categories.Add(ArqerCategory.Floors);
                        break;
                    case DividingCategoryMode.Ceilings:
                        categories.Add(ArqerCategory.Ceilings);
                        break;
                    case DividingCategoryMode.Roofs:
                        categories.Add(ArqerCategory.Roofs);
                        break;
                    default:
                        break;
                }
            } else {
                if(wallsListingComponent.Data.Edition == MainStructure.Edition.Split || wallsListingComponent.Data.Edition == MainStructure.Edition.AdjustHeight) {
                    categories.Add(ArqerCategory.BasicWalls);
                    categories.Add(ArqerCategory.CurtainWalls);
                } else {
                    categories.Add(ArqerCategory.BasicWalls);
                }
            }
            return categories;
        }
        #endregion
        #endregion
    }
}
