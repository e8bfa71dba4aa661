/*
 * Feeds boundary items into the first list control of a boundaries listing component. The items
 * come either from a collection the caller supplies or from the Retriever's BasicWallBeamColumn
 * picking and filtering calls. Shared state lives in component.Data: RetrievalMode, TypeName and
 * IncludeLinkedModels steer each retrieval, and SetInitialValues resets mode and linked-model
 * inclusion. SetCollections rebuilds the type-name drop-down held in ParametersManager.Storage and
 * can select its first entry, which RetrieveBoundaries then uses as the filter.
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
    public class BoundariesListingComponentCoreService<T> : BaseViewCoreService, IListingComponentCoreService
        where T : BimListItem<T>, IListItem<T>, new()
    {
        private readonly IBoundariesListingComponent<T> component;
        private readonly IListControl<T> listControl;

        public BoundariesListingComponentCoreService(
            IApp app,
            IBoundariesListingComponent<T> component
        ) : base(app)
        {
            this.component = component;
            // Only the first control returned by the owner is used. With no owner, no control, or
            // a control of another item type, the field is null and every list call below does
            // nothing.
            listControl = component.ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<T>;
        }

        public void SetInitialValues()
        {
            listControl?.SetListInitialValues(StatusStrings.Boundaries, true);
            SetRetrievalMode(RetrievalMode.Filtering);
            component.Data.IncludeLinkedModels = false;
        }

        public List<RetrievalCategory> GetCategories()
        {
            // These four categories are only reported to callers; nothing in this class reads
            // them.
            return new List<RetrievalCategory>() {
                RetrievalCategory.InstancedBasicWallTypes,
                RetrievalCategory.InstancedColumnTypes,
                RetrievalCategory.InstancedStructuralColumnTypes,
                RetrievalCategory.InstancedStructuralFramingTypes
            };
        }

        public void SetCollections(
            bool selectFirstOrDefault = false,
            bool update = false
        )
        {
            // Public calls default update to false, so type names are rebuilt from what the
            // Retriever already holds unless a refresh is requested. SetBoundaryTypes' own default
            // of true applies only to direct calls.
            SetBoundaryTypes(selectFirstOrDefault, update);
        }

        public void SetRetrievalMode(RetrievalMode mode)
        {
            component.Data.RetrievalMode = mode;
            // The template key is the enum name, e.g. RetrievalMode.Picking gives "Picking",
            // paired with the property name "RetrievalMode".
            component.ApplyMenuItemTemplateToDropDownButton(component.Data.RetrievalMode.ToString(), nameof(component.Data.RetrievalMode));
        }

        public void RetrieveBoundaries(
            ListInteraction listInteraction,
            ICollection<T> items = null
        )
        {
            // The third message is chosen once, here, from IncludeLinkedModels at call time; the
            // middle entry is deliberately left null.
            List<string> messages = new List<string>{
                StatusStrings.RetrievingElements,
                null,
                component.Data.IncludeLinkedModels
                    ? NoRetrievedLinkedElementsMessage
                    : NoRetrievedElementsMessage
            };

            // A supplied collection bypasses the Retriever and RetrievalMode: Add appends it,
            // Remove takes it out, and any other interaction replaces the list with it.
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
                // The interaction goes both to the picking call and to the list service, so this
                // one branch serves Add, Remove and fill alike.
                listControl?.Service?.PickItemsAndEditList(
                    messages: messages,
                    retrievalFunction: () => App.Retriever.BasicWallBeamColumnItemsByPicking<T>(
                        component.Data.TypeName,
                        listInteraction,
                        component.Data.IncludeLinkedModels),
                    listInteraction: listInteraction
                );
            }
            else
            {
                // In filtering mode, Add and fill pass lambdas that read TypeName and
                // IncludeLinkedModels when the list service invokes them. Remove queries nothing:
                // it drops rows whose Name equals the selected type name minus its family name.
                // When the all-types entry is selected, it sets isFromAllAttributes instead.
                if (listInteraction == ListInteraction.Add)
                    listControl?.Service?.AddItemsToListByFunction(
                        messages: messages,
                        getAdditionalItems: () => App.Retriever.BasicWallBeamColumnItemsByFiltering<T>(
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
                        getFillingItems: () => App.Retriever.BasicWallBeamColumnItemsByFiltering<T>(
                            component.Data.TypeName,
                            component.Data.IncludeLinkedModels)
                    );
            }
        }

        protected void SetBoundaryTypes(
            bool selectFirstOrDefault = false,
            bool update = true
        )
        {
            // Only with update true does the Retriever re-read instanced boundary types, honouring
            // IncludeLinkedModels; otherwise its earlier results are listed.
            if (update)
                App.Retriever.UpdateInstancedBoundaryTypes(component.Data.IncludeLinkedModels);

            // The all-types entry is put first. For example, retriever names [A, B] give [all
            // types, A, B], so the first-entry fallback below selects all types.
            var typeNames = new ObservableCollection<string>() { GeneralStrings.Type_AllTypes };
            typeNames.AddRange(App.Retriever.GetInstancedFamilyPlusBoundaryTypeNames());
            App.ParametersManager.Storage.InstancedBoundaryTypeNames = typeNames;

            // A null TypeName is replaced even when selectFirstOrDefault is false, so a first call
            // leaves the all-types entry selected.
            if (selectFirstOrDefault
                || component.Data.TypeName == null)
                component.Data.TypeName = App.ParametersManager.Storage.InstancedBoundaryTypeNames.FirstOrDefault();
        }
    }
}
