/*
 * Fills and edits the floor listing panel's list from the model. SetInitialValues starts in
 * filtering mode with linked models excluded, and SetCollections rebuilds the floor type names
 * into shared storage and fills TypeName when it is unset. RetrieveFloors reads TypeName,
 * RetrievalMode and IncludeLinkedModels from component.Data and sends supplied, picked or filtered
 * items to the first list control's service. Because of this, the type names should be set before
 * retrieving, so that TypeName holds an entry from the list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;
using MelriZa.Services.Features.Base;

namespace MelriZa.Services.Features.Listing
{
    /// <summary>
    /// Drives a listing panel for floors, picked by type name.
    /// </summary>
    public class FloorsListingComponentCoreService<T> : BaseViewCoreService, IListingComponentCoreService
        where T : BimListItem<T>, IListItem<T>, new()
    {
        /// <summary>
        /// Holds the panel's Data, which every method here reads or writes, and applies the
        /// drop-down templates.
        /// </summary>
        private readonly IFloorsListingComponent<T> component;
        private readonly IListControl<T> listControl;

        public FloorsListingComponentCoreService(
            IApp app,
            IFloorsListingComponent<T> component
        ) : base(app)
        {
            this.component = component;
            // Only the first list control is used. A null value turns the list calls into no-ops.
            listControl = component.ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<T>;
        }

        public void SetInitialValues()
        {
            listControl?.SetListInitialValues(StatusStrings.Floors, true);
            SetRetrievalMode(RetrievalMode.Filtering);
            // With linked models off, the nothing-found text in RetrieveFloors is the local one
            // until the panel changes this flag.
            component.Data.IncludeLinkedModels = false;
        }

        public List<RetrievalCategory> GetCategories()
        {
            // Only local floor types are listed.
            return new List<RetrievalCategory>() { RetrievalCategory.InstancedLocalFloorTypes };
        }

        /// <summary>
        /// Callers that need fresh floor types from the model must pass update as true.
        /// </summary>
        public void SetCollections(
            bool selectFirstOrDefault = false,
            bool update = false
        )
        {
            // update defaults to false here, although SetFloorTypes defaults it to true.
            SetFloorTypes(selectFirstOrDefault, update);
        }

        public void SetRetrievalMode(RetrievalMode mode)
        {
            component.Data.RetrievalMode = mode;
            // The enum name picks the template, so renaming a RetrievalMode member changes which
            // template is looked up.
            component.ApplyMenuItemTemplateToDropDownButton(component.Data.RetrievalMode.ToString(), nameof(component.Data.RetrievalMode));
        }

        /// <summary>
        /// Adds, removes or replaces list rows for the current floor type, according to
        /// listInteraction.
        /// </summary>
        public void RetrieveFloors(
            ListInteraction listInteraction,
            ICollection<T> items = null
        )
        {
            // Entries are read by position; the third holds the nothing-found text, which depends
            // on linked models.
            List<string> messages = new List<string>{
                StatusStrings.RetrievingElements,
                null,
                component.Data.IncludeLinkedModels
                    ? NoRetrievedLinkedElementsMessage
                    : NoRetrievedElementsMessage
            };

            // Supplied items override the retrieval mode; any other interaction refills the list.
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

                // Without this return, supplied items would also trigger a pick or a filter and
                // change the list a second time.
                return;
            }

            // The pick receives listInteraction as well, so the selection behaves differently for
            // add, remove and replace.
            if (component.Data.RetrievalMode == RetrievalMode.Picking)
            {
                listControl?.Service?.PickItemsAndEditList(
                    messages: messages,
                    retrievalFunction: () => App.Retriever.FloorItemsByPicking<T>(component.Data.TypeName,
                        listInteraction,
                        component.Data.IncludeLinkedModels),
                    listInteraction: listInteraction
                );
            }
            else
            {
                // Add appends filtered items. Remove queries nothing: it drops rows whose Name
                // equals the selected type name minus its family name, or matches all rows when
                // the all-types entry is selected. Any other interaction refills the list from the
                // filter.
                if (listInteraction == ListInteraction.Add)
                    listControl?.Service?.AddItemsToListByFunction(
                        messages: messages,
                        getAdditionalItems: () => App.Retriever.FloorItemsByFiltering<T>(
                            component.Data.TypeName,
                            component.Data.IncludeLinkedModels)
                    );
                else if (listInteraction == ListInteraction.Remove)
                    listControl?.Service?.RemoveItemsFromListByPropertyValue(
                        isFromAllAttributes: component.Data.TypeName == GeneralStrings.Type_AllTypes,
                        propertyName: "Name",
                        targetedPropertyValue: App.Retriever.GetTypeNameMinusFamilyName(component.Data.TypeName)
                    );
                else
                    listControl?.Service?.FillListByFunction(
                        messages: messages,
                        getFillingItems: () => App.Retriever.FloorItemsByFiltering<T>(
                            component.Data.TypeName,
                            component.Data.IncludeLinkedModels)
                );
            }
        }

        private void SetFloorTypes(
            bool selectFirstOrDefault = false,
            bool update = true
        )
        {
            // Unlike the boundary types, the floor type refresh takes no linked-model flag.
            if (update)
                App.Retriever.UpdateInstancedFloorTypes();

            // The all-types entry is always first, so a null or forced selection lands on it.
            var typeNames = new ObservableCollection<string>() { GeneralStrings.Type_AllTypes };
            // The retriever's names follow the all-types entry. When no floor types exist, the
            // list holds only that entry.
            typeNames.AddRange(App.Retriever.GetInstancedlFamilyPlusFloorTypeNames());
            // Other code can read this shared storage, and the selection below is read back from
            // it.
            App.ParametersManager.Storage.InstancedFloorTypeNames = typeNames;

            // A forced selection overrides a type the user already chose. For example, a TypeName
            // of a specific floor type with selectFirstOrDefault true becomes Type_AllTypes.
            if (selectFirstOrDefault
                || component.Data.TypeName == null)
                component.Data.TypeName = App.ParametersManager.Storage.InstancedFloorTypeNames.FirstOrDefault();
        }
    }
}
