/*
 * Feeds door or window frame items into the first list control of a frames listing component,
 * either from a supplied collection or through Retriever picking and filtering calls. FrameMode in
 * component.Data chooses doors or windows. The frame retrieval and type-name calls receive it as a
 * flag that is true only for Doors. Changing FrameMode empties the list and rebuilds the type-name
 * drop-down in ParametersManager.Storage. TypeName, RetrievalMode and IncludeLinkedModels complete
 * the shared state. Picking happens only while the tree list is at its first level.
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
    public class FramesListingComponentCoreService<T> : BaseViewCoreService, IListingComponentCoreService
        where T : BimListItem<T>, IListItem<T>, new()
    {
        private readonly IFramesListingComponent<T> component;
        private readonly IListControl<T> listControl;

        public FramesListingComponentCoreService(
            IApp app,
            IFramesListingComponent<T> component
        ) : base(app)
        {
            this.component = component;
            // Only the first list control is used. This field may be null, so every use of it is
            // null-conditional.
            listControl = component.ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<T>;
        }

        public void SetInitialValues()
        {
            listControl?.SetListInitialValues(StatusStrings.Frames, true);
            SetRetrievalMode(RetrievalMode.Filtering);
            // If FrameMode is already Doors, this only reapplies the drop-down template. Otherwise
            // it empties the list and selects the first door type name.
            SetFrameMode(FrameMode.Doors);
            component.Data.IncludeLinkedModels = false;
        }

        public List<RetrievalCategory> GetCategories()
        {
            // Only local door and window type categories are reported to callers; this class does
            // not read them.
            return new List<RetrievalCategory>() {
                RetrievalCategory.InstancedLocalDoorTypes,
                RetrievalCategory.InstancedLocalWindowTypes
            };
        }

        public void SetCollections(
            bool selectFirstOrDefault = false,
            bool update = false
        )
        {
            // update defaults to false for public calls, so no model refresh happens unless
            // requested.
            SetInstancedFrameTypes(selectFirstOrDefault, update);
        }

        public void SetRetrievalMode(RetrievalMode mode)
        {
            component.Data.RetrievalMode = mode;
            // The enum name is the template key, e.g. RetrievalMode.Filtering gives "Filtering".
            component.ApplyMenuItemTemplateToDropDownButton(component.Data.RetrievalMode.ToString(), nameof(component.Data.RetrievalMode));
        }

        public void SetFrameMode(FrameMode mode)
        {
            // Selecting the current mode again only applies its drop-down template, so the list is
            // kept.
            if (mode != component.Data.FrameMode)
            {
                component.Data.FrameMode = mode;
                component.ApplyMenuItemTemplateToDropDownButton(component.Data.FrameMode.ToString(), nameof(component.Data.FrameMode));
                // The list is emptied because rows of the other kind would no longer match the
                // mode. The type names are then rebuilt for the new mode without refreshing from
                // the model, and the first of them (all types) is selected, since the previous
                // TypeName belongs to the other mode.
                listControl?.Service?.EmptyList();
                SetCollections(true, false);
            }
            else
            {
                // mode equals Data.FrameMode in this branch, so this reapplies the current
                // template.
                component.ApplyMenuItemTemplateToDropDownButton(mode.ToString(), nameof(component.Data.FrameMode));
            }
        }

        public void RetrieveFrames(
            ListInteraction listInteraction,
            ICollection<T> items = null
        )
        {
            // The third message is fixed from IncludeLinkedModels at call time; the middle entry
            // is null.
            List<string> messages = new List<string>{
                StatusStrings.RetrievingElements,
                null,
                component.Data.IncludeLinkedModels
                    ? NoRetrievedLinkedElementsMessage
                    : NoRetrievedElementsMessage
            };

            // Supplied items bypass the Retriever, the frame mode and the list level: Add appends,
            // Remove removes, any other interaction refills.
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

            // Picking needs a non-null control whose TreeList is at ListLevel.One, since a null
            // control makes the comparison false. In Picking mode at any other level, the call
            // falls through to the filtering branches below. The early return keeps filtering from
            // also running after a pick.
            if (listControl?.TreeList.Level == ListLevel.One)
                if (component.Data.RetrievalMode == RetrievalMode.Picking)
                {
                    // FrameMode.Windows, or any mode other than Doors, passes false as the doors
                    // flag.
                    listControl?.Service?.PickItemsAndEditList(
                        messages: messages,
                        retrievalFunction: () => App.Retriever.FrameItemsByPicking<T>(
                            component.Data.TypeName,
                            listInteraction,
                            component.Data.FrameMode == FrameMode.Doors,
                            component.Data.IncludeLinkedModels),
                        listInteraction: listInteraction
                    );
                    return;
                }

            // Remove takes the selected family-plus-type entry, reduces it with
            // GetTypeNameMinusFamilyName, and matches that against each row's Name. The all-types
            // entry sets isFromAllAttributes instead. Add and fill read TypeName, FrameMode and
            // IncludeLinkedModels only when their lambdas run.
            if (listInteraction == ListInteraction.Add)
                listControl?.Service?.AddItemsToListByFunction(
                    messages: messages,
                    getAdditionalItems: () => App.Retriever.FrameItemsByFiltering<T>(
                        component.Data.TypeName,
                        component.Data.FrameMode == FrameMode.Doors,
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
                    getFillingItems: () => App.Retriever.FrameItemsByFiltering<T>(
                        component.Data.TypeName,
                        component.Data.FrameMode == FrameMode.Doors,
                        component.Data.IncludeLinkedModels)
                );
        }

        private void SetInstancedFrameTypes(
            bool selectFirstOrDefault = false,
            bool update = true
        )
        {
            // With update true, the Retriever first refreshes instanced frame types for doors
            // (true) or windows (false).
            if (update)
                App.Retriever.UpdateInstancedFrameTypes(component.Data.FrameMode == FrameMode.Doors);

            // The all-types entry heads the list, ahead of the family-plus-type names for the
            // current mode. For example, names [X, Y] become [all types, X, Y].
            var typeNames = new ObservableCollection<string>() { GeneralStrings.Type_AllTypes };
            typeNames.AddRange(App.Retriever.GetInstancedFamilyPlusFrameTypeNames(component.Data.FrameMode == FrameMode.Doors));
            App.ParametersManager.Storage.InstancedFrameTypeNames = typeNames;

            // A null TypeName is filled even without selectFirstOrDefault, so the drop-down starts
            // on the all-types entry.
            if (selectFirstOrDefault
                || component.Data.TypeName == null)
                component.Data.TypeName = App.ParametersManager.Storage.InstancedFrameTypeNames.FirstOrDefault();
        }
    }
}
