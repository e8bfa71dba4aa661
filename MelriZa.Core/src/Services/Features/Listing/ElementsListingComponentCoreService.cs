/*
 * Feeds model elements of one chosen category into the first list control of an elements listing
 * component. The elements come from a caller-supplied collection or from Retriever calls that pick
 * or filter by category. component.Data holds the shared state: CategoryName, RetrievalMode and
 * IncludeLinkedModels. SetCollections refreshes the category names kept in
 * ParametersManager.Storage and can select one. RetrieveElements refuses to run while the
 * placeholder category is selected, and otherwise lets the interaction choose between add, remove
 * and fill.
 */
using System.Collections.Generic;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;
using MelriZa.Services.Features.Base;

namespace MelriZa.Services.Features.Listing
{
    public class ElementsListingComponentCoreService<T> : BaseViewCoreService, IListingComponentCoreService
        where T : BimListItem<T>, IListItem<T>, new()
    {
        private readonly IElementsListingComponent<T> component;
        private readonly IListControl<T> listControl;

        public ElementsListingComponentCoreService(
            IApp app,
            IElementsListingComponent<T> component
        ) : base(app)
        {
            this.component = component;
            // A missing owner, a missing control, or a control of another item type leaves this
            // null, and the list operations below then do nothing.
            listControl = component.ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<T>;
        }

        public void SetInitialValues()
        {
            listControl?.SetListInitialValues(StatusStrings.Elements, true);
            SetRetrievalMode(RetrievalMode.Filtering);
            component.Data.IncludeLinkedModels = false;
        }

        public List<RetrievalCategory> GetCategories()
        {
            // The single All entry is reported as this component's category scope; this class
            // itself never reads it.
            return new List<RetrievalCategory>() { RetrievalCategory.All };
        }

        public void SetCollections(
            bool selectFirstOrDefault = false,
            bool update = false
        )
        {
            // update defaults to false here, so the stored category names are reused unless the
            // caller asks for a refresh.
            SetCategories(selectFirstOrDefault, update);
        }

        public void SetRetrievalMode(RetrievalMode mode)
        {
            component.Data.RetrievalMode = mode;
            component.ApplyMenuItemTemplateToDropDownButton(component.Data.RetrievalMode.ToString(), nameof(component.Data.RetrievalMode));
        }

        public void RetrieveElements(
            ListInteraction listInteraction,
            ICollection<T> items = null
        )
        {
            // This check comes before everything else, supplied items included. While the
            // placeholder category is selected, nothing reaches the list, and the user gets an
            // info dialog instead.
            if (component.Data.CategoryName == GeneralStrings.Category_SelectCategory)
            {
                App.DialogLauncher.ShowOkDialog(
                    MessageStrings.CategorySelectionRequired,
                    DialogType.Info
                );

                return;
            }

            // The third message depends on IncludeLinkedModels when this method is called; the
            // middle entry stays null.
            List<string> messages = new List<string>{
                StatusStrings.RetrievingElements,
                null,
                component.Data.IncludeLinkedModels
                    ? NoRetrievedLinkedElementsMessage
                    : NoRetrievedElementsMessage
            };

            // Supplied items skip the Retriever and the retrieval mode: Add appends, Remove
            // removes, and any other interaction refills the list with them.
            if (items != null)
            {
                if (listInteraction == ListInteraction.Add)
                    listControl?.Service?.AddItemsToList(
                        messages: messages,
                        additionalItems: items
                    );
                else if (listInteraction == ListInteraction.Remove)
                    listControl?.Service?.RemoveItemsFromList(
                        messages: messages,
                        itemsToBeRemoved: items
                    );
                else
                    listControl?.Service?.FillList(
                        messages: messages,
                        fillingItems: items
                    );
                return;
            }

            if (component.Data.RetrievalMode == RetrievalMode.Picking)
            {
                // CategoryName and the interaction are handed to the picking call, and the list
                // service applies its result according to the same interaction.
                listControl?.Service?.PickItemsAndEditList(
                    messages: messages,
                    retrievalFunction: () => App.Retriever.GetItemsOfCategoryByPicking<T>(
                        component.Data.CategoryName,
                        listInteraction,
                        component.Data.IncludeLinkedModels),
                    listInteraction: listInteraction
                );
            }
            else
            {
                // Filtering Remove matches rows by property name: nameof yields the string
                // "CategoryName", and the value is the selected category itself. Selecting the
                // all-categories entry sets isFromAllAttributes instead. Add and fill defer the
                // query to lambdas that read CategoryName and IncludeLinkedModels when invoked.
                if (listInteraction == ListInteraction.Add)
                    listControl?.Service?.AddItemsToListByFunction(
                        messages: messages,
                        getAdditionalItems: () => App.Retriever.GetItemsOfCategoryByFiltering<T>(
                            component.Data.CategoryName,
                            component.Data.IncludeLinkedModels)
                    );
                else if (listInteraction == ListInteraction.Remove)
                    listControl?.Service?.RemoveItemsFromListByPropertyValue(
                        isFromAllAttributes: component.Data.CategoryName == GeneralStrings.Category_AllCategories,
                        propertyName: nameof(component.Data.CategoryName),
                        targetedPropertyValue: component.Data.CategoryName
                    );
                else
                    listControl?.Service?.FillListByFunction(
                        messages: messages,
                        getFillingItems: () => App.Retriever.GetItemsOfCategoryByFiltering<T>(
                            component.Data.CategoryName,
                            component.Data.IncludeLinkedModels)
                    );
            }
        }

        private void SetCategories(
            bool selectFirstOrDefault = false,
            bool update = true
        )
        {
            // Only with update true are the stored names replaced by the model's category names;
            // otherwise the existing list is kept.
            if (update)
                App.ParametersManager.Storage.CategoryNames = App.Retriever.GetModelCategoriesNames();

            // No all entry is prepended here. The fallback therefore takes whatever name the
            // Retriever listed first, and an empty list leaves CategoryName null.
            if (selectFirstOrDefault
                || component.Data.CategoryName == null)
                component.Data.CategoryName = App.ParametersManager.Storage.CategoryNames.FirstOrDefault();
        }
    }
}
