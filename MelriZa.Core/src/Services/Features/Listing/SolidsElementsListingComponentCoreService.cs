/*
 * Drives a solid-elements listing component with a two-level list. Elements of the selected
 * category can be filled, added or removed from items that are passed in, picked in the model, or
 * filtered through App.Retriever. Level-two retrieval runs an interaction checker over the listed
 * items. A consequence callback then sets the matching Allow flags on the component data, which
 * enable the join, unjoin, switch, cut and remove-cut actions. Every list call goes through the
 * first list control of the component's owner using ?., so a missing control or service turns the
 * call into a no-op. SetCategories caches the model's category names in parameter storage and
 * selects the first name when none is set.
 */
using System.Collections.Generic;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;
using MelriZa.Services.Features.Base;
using static MelriZa.Enums.ListInteraction;
using static MelriZa.Resources.Strings.MessageStrings;
using static MelriZa.Services.Features.Listing.ListingService;

namespace MelriZa.Services.Features.Listing
{
    public class SolidsElementsListingComponentCoreService<T> : BaseViewCoreService, IListingComponentCoreService
        where T : BimListItem<T>, IListItem<T>, new()
    {

        private readonly ISolidsElementsListingComponent<T> component;
        private readonly IListControl<T> listControl;
        /// <summary>
        /// Created once in the constructor; InteractionCheckFunction uses it to find intersecting,
        /// cuttable, joined or cutting items.
        /// </summary>
        public readonly IInteractionChecker<T> interactionChecker;

        public SolidsElementsListingComponentCoreService(
            IApp app,
            ISolidsElementsListingComponent<T> component)
            : base(app) 
        {
            this.component = component;
            // Only the first list control is used. If the owner, its controls, or an
            // IListControl<T> among them is missing, listControl stays null.
            listControl = component.ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<T>;
            interactionChecker = app.OperationInitializer.InitializeHostOperation<IInteractionChecker<T>, T>();
        }
        /// <summary>
        /// Sets the list title to the elements label, starts in filtering mode, and leaves linked
        /// models out by default.
        /// </summary>
        public void SetInitialValues()
        {
            listControl?.SetListInitialValues(StatusStrings.Elements, true);
            SetRetrievalMode(RetrievalMode.Filtering);
            component.Data.IncludeLinkedModels = false;
        }

        // Set categories components
        public List<RetrievalCategory> GetCategories() =>
            new List<RetrievalCategory> { RetrievalCategory.All };
        /// <summary>
        /// update is false by default here, while SetCategories itself defaults to true, so the
        /// cached category names are refreshed only when a caller asks for it.
        /// </summary>
        public void SetCollections(bool selectFirstOrDefault = false, bool update = false)
        {
            SetCategories(selectFirstOrDefault, update);
        }
        /// <summary>
        /// The new modifier hides the base member, so a call made through a BaseViewCoreService
        /// reference runs the base version, not this one. The drop-down button shows the mode
        /// through its enum name.
        /// </summary>
        public new void SetRetrievalMode(RetrievalMode mode)
        {
            component.Data.RetrievalMode = mode;
            component.ApplyMenuItemTemplateToDropDownButton(component.Data.RetrievalMode.ToString(), DropDownButtonFeature.RetrievalMode.ToString());
        }


        public void RetrieveElements(ListInteraction listInteraction, ICollection<T> items = null)
        {
            // The placeholder "select category" value stops retrieval with an info dialog before
            // any list call runs.
            if (component.Data.CategoryName == GeneralStrings.Category_SelectCategory)
            {
                App.DialogLauncher.ShowOkDialog(MessageStrings.CategorySelectionRequired, DialogType.Info);
                return;
            }
            // The third message is the empty-result text; it depends on whether linked models are
            // included in the search.
            var plannedOperations = new List<string> { StatusStrings.RetrievingElements, StatusStrings.Elements, component.Data.IncludeLinkedModels ? NoRetrievedLinkedElementsMessage : NoRetrievedElementsMessage };

            // Filtering
            if (items != null)
            {
                // When items are passed in, the model is not queried: Add appends them, Remove
                // drops them, and any other interaction replaces the list with them.
                if (listInteraction == Add)
                {
                    listControl?.Service?.AddItemsToList(
                        plannedOperations,
                        items, true, null, ListLevel.None, ListLevel.One, true, true);
                }
                else if (listInteraction == Remove)
                {
                    listControl?.Service?.RemoveItemsFromList(
                        plannedOperations, items, true, null, false, ListLevel.One, false); ;
                }
                else
                {
                    listControl?.Service?.FillList(
                        plannedOperations, items, false, null, ListLevel.None, false);
                }
            }
            // Add or fill by picking
            else if (component.Data.RetrievalMode == RetrievalMode.Picking)
            {
                // Picking passes the interaction to both the retriever and the list service, so
                // the same picked items serve add, remove or fill.
                listControl?.Service?.PickItemsAndEditList(
                    plannedOperations,
                    () => App.Retriever.GetItemsOfCategoryByPicking<T>(component.Data.CategoryName, listInteraction, component.Data.IncludeLinkedModels),
                    listInteraction, true, null, ListLevel.None, ListLevel.One, false, true);
            }
            // Add or fill by filtering
            else
            {
                // Add by filtering
                if (listInteraction == Add)
                {
                    // The retriever call is deferred in a lambda, so it runs when the list service
                    // invokes it and reads the category and linked-model flag at that time.
                    listControl?.Service?.AddItemsToListByFunction(
                        plannedOperations,
                        () => App.Retriever.GetItemsOfCategoryByFiltering<T>(
                            component.Data.CategoryName, component.Data.IncludeLinkedModels),
                            true, null, ListLevel.None, ListLevel.One, true, true);
                }
                // Remove by filtering
                else if (listInteraction == Remove)
                {
                    // Removing by filtering does not query the model. It drops level-one items
                    // whose CategoryName equals the selection, and the first argument is true when
                    // the all-categories entry is selected.
                    listControl?.Service?.RemoveItemsFromListByPropertyValue<string>(
                        component.Data.CategoryName == GeneralStrings.Category_AllCategories, nameof(ISolidsElementsListingData<T>.CategoryName), component.Data.CategoryName
                        , null, false, false, ListLevel.One, false);
                }
                // Fill by variable number - filtering
                else
                {
                    listControl?.Service?.FillListByFunction(
                        plannedOperations,
                        () => App.Retriever.GetItemsOfCategoryByFiltering<T>(
                            component.Data.CategoryName, 
                            component.Data.IncludeLinkedModels),
                        false, null, ListLevel.None, false);
                }
            }
        }

        /// <summary>
        /// Adds or removes level-two interacting elements. A category and an interaction category
        /// must both be chosen; a missing interaction category shows a failure dialog instead of an
        /// info dialog.
        /// </summary>
        public void RetrieveElementsInLevelTwo(ListInteraction listInteraction, ICollection<T> items = null)
        {
            if (component.Data.CategoryName == GeneralStrings.Category_SelectCategory)
            {
                App.DialogLauncher.ShowOkDialog(MessageStrings.CategorySelectionRequired, DialogType.Info);
                return;
            }
            if (component.Data.InteractionCategoryName == GeneralStrings.Category_SelectCategory)
            {
                App.DialogLauncher.ShowCancelDialog(MessageStrings.CategorySelectionRequired, DialogType.Failure);
                return;
            }

            var plannedOperations = new List<string> { StatusStrings.RetrievingElements, StatusStrings.InteractingElements, NoRetrievedLinkedElementsMessage};

            // Only filter by filtering
            if (items != null)
            {
                // With passed items, only Remove changes the list; Add or Override with items
                // returns without doing anything.
                if (listInteraction == Remove)
                {
                    listControl?.Service?.RemoveItemsFromList(
                        plannedOperations, items, true, null, true, ListLevel.Two, false); ;
                }
                return;
            }
            // Between add or remove when the runtime function is called, place a consequence
            if (listInteraction == Add)
            {
                // Add runs InteractionCheckFunction and passes InteractionCheckConsequence as the
                // callback, so the Allow flags are set after the checked items reach the list.
                listControl?.Service?.AddItemsToListByFunction(
                    plannedOperations,
                    () => InteractionCheckFunction(listInteraction),
                    true, InteractionCheckConsequence, ListLevel.None, ListLevel.One, true, true);
            }
            // Remove by filtering
            else if (listInteraction == Remove)
            {
                // Level-two items are matched on their CategoryName property against the
                // interaction category, not the main category.
                listControl?.Service?.RemoveItemsFromListByPropertyValue<string>(
                    component.Data.InteractionCategoryName == GeneralStrings.Category_AllCategories, nameof(ISolidsElementsListingData<T>.CategoryName), component.Data.InteractionCategoryName
                    , null, false, true, ListLevel.Two, false);
            }
        }


        /// <summary>
        /// Picks elements of the interaction category, including linked models when that option is
        /// set, and removes them from level two.
        /// </summary>
        public void RemoveInteractingElementsByPicking()
        {
            var plannedOperations = new List<string> { StatusStrings.RetrievingElements, StatusStrings.InteractingElements, NoRetrievedLinkedElementsMessage };
            listControl?.Service?.PickItemsAndEditList(
                plannedOperations,
                () => App.Retriever.GetItemsOfCategoryByPicking<T>(
                    component.Data.InteractionCategoryName, ListInteraction.Remove, component.Data.IncludeLinkedModels),
                    ListInteraction.Remove, true, null, ListLevel.None, ListLevel.Two, false, false);
        }




        /// <summary>
        /// Builds the interaction result. For Add it checks all listed items; for any other
        /// interaction it checks only the checked ones.
        /// </summary>
        private ICollection<T> InteractionCheckFunction(ListInteraction listInteraction)
        {
            ICollection<T> checkedItems = null;
            ICollection<T> items = listInteraction == Add ? listControl.Data.ListedItems : listControl.Data.CheckedListedItems;

            // Intersections, CanCut and CanBeCut go to one checker method, and Joined, Cut and
            // BeingCut go to the other. For any other Interaction value no checker runs and
            // checkedItems stays null.
            if (component.Data.Interaction == SolidsInteraction.Intersections ||
                component.Data.Interaction == SolidsInteraction.CanCut ||
                component.Data.Interaction == SolidsInteraction.CanBeCut)
            {
                checkedItems = interactionChecker.GetIntersectingOrCanCutItems(items, component.Data);
            }
            else if (component.Data.Interaction == SolidsInteraction.Joined ||
                component.Data.Interaction == SolidsInteraction.Cut ||
                component.Data.Interaction == SolidsInteraction.BeingCut)
            {
                checkedItems = interactionChecker.GetJoinedOrCuttingItems(items, component.Data);
            }
            // In filter mode with limiting ids, keep only the children whose id is among them
            if (component.Data.InteractionRetrievalMode == RetrievalMode.TLFilter && component.Data.LimitingIds != null)
            {
                foreach (var item in checkedItems)
                {
                    item.Children = item.Children?.Where(i => component.Data.LimitingIds.Contains(i.IdValue)).ToList();
                }
            }
            return checkedItems;
        }

        /// <summary>
        /// Sets Allow flags to true but never clears them. The Interaction values in the two if
        /// chains do not overlap, so each value sets at most one group: Intersections enables join,
        /// Joined enables unjoin and switch, CanCut and CanBeCut enable cut, and Cut and BeingCut
        /// enable switch and remove-cut.
        /// </summary>
        private void InteractionCheckConsequence()
        {
            if (component.Data.Interaction == SolidsInteraction.Intersections)
            {
                component.Data.AllowPerformJoin = true;
                
            }
            else if (component.Data.Interaction == SolidsInteraction.Joined)
            {
                component.Data.AllowPerformUnjoin = true;
                component.Data.AllowPerformSwitch = true;
            }
            if (component.Data.Interaction == SolidsInteraction.CanCut ||
                component.Data.Interaction == SolidsInteraction.CanBeCut)
            {
                component.Data.AllowPerformCut = true;
            }
            else if (component.Data.Interaction == SolidsInteraction.Cut ||
                component.Data.Interaction == SolidsInteraction.BeingCut)
            {
                component.Data.AllowPerformSwitch = true;
                component.Data.AllowPerformRemoveCut = true;
            }
        }

        private void SetCategories(bool selectFirstOrDefault = false, bool update = true)
        {
            // With update, the model's category names are fetched again and replace the stored
            // list.
            if (update) App.ParametersManager.Storage.CategoryNames = App.Retriever.GetModelCategoriesNames(false);
            // FirstOrDefault gives null when the stored list is empty, which leaves CategoryName
            // null.
            if (selectFirstOrDefault || component.Data.CategoryName == null) component.Data.CategoryName = App.ParametersManager.Storage.CategoryNames.FirstOrDefault();
        }
    }
}
