/*
 * Drives the parts listing, which lists either dividing elements such as ceilings, floors or
 * roofs, or parts, depending on the component's Edition. SetCollections fills two combo-box
 * collections in shared storage: dividing element type names for the current category mode, and
 * part material names. RetrieveElements routes override, add and remove requests by edition and
 * retrieval mode to the list control's service, mostly at list level one. RetrievePartsInLevelTwo
 * and RemovePartsFromDividingElements work on the children of listed dividing elements at level
 * two, the former through the parts host operation created in the constructor. The component's
 * Data carries the selected names, modes and linked-models flag that every method reads.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.Services.Host.Operations;
using MelriZa.Abstractions.Interfaces.UI.Components.Listing;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Enums.MainStructure;
using MelriZa.Extensions;
using MelriZa.Model.Dtos.Features.EditionOperation;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Services.Features.Base;
using Strings = MelriZa.Resources.Strings;

namespace MelriZa.Services.Features.Listing
{
    /// <summary>
    /// View module service to change the properties of the listed items after 
    /// using the control buttons in the PartsListingControl.
    /// </summary>
    /// <typeparam name="T">BimListItem</typeparam>
    public class PartsListingComponentCoreService<T> : BaseViewCoreService, IListingComponentCoreService 
        where T : BimListItem<T>, IListItem<T>, new()
    {
        public PartsListingComponentCoreService(IApp app, IPartsListingComponent<T> component) : base(app)
        {
            this.component = component;

            listControl = component.ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<T>;

            // The host operation is created once per service and is used only by
            // RetrievePartsInLevelTwo to build division groups for listed dividing elements.
            partsOperation = app.OperationInitializer.InitializeHostOperation<IPartsOperation<T>, T>();
        }

        /// <summary>
        /// Sets the texts in the control title and empty list message.
        /// </summary>
        public void SetInitialValues()
        {
            // The list title reads Elements when editing by dividing elements and Parts otherwise;
            // the same choice feeds the status subject in RetrieveElements.
            listControl?.SetListInitialValues(
                component.Data.Edition == Edition.EditByDividingElements ? 
                Strings.StatusStrings.Elements : 
                Strings.StatusStrings.Parts);

            SetRetrievalMode(RetrievalMode.Filtering);

            // If the category mode is already Ceilings, this only refreshes the drop-down button;
            // otherwise it also empties the list.
            SetDividingCategoryMode(DividingCategoryMode.Ceilings);

            // Linked models start excluded; RetrievePartsInLevelTwo and
            // RemovePartsFromDividingElements use the linked-models message regardless of this
            // flag.
            component.Data.IncludeLinkedModels = false;
        }
        
        /// <summary>
        /// Gets the categories required for the listing.
        /// </summary>
        public List<RetrievalCategory> GetCategories() => new List<RetrievalCategory>
        {
            RetrievalCategory.InstancedCeilingTypes,
            RetrievalCategory.InstancedFloorTypes,
            RetrievalCategory.InstancedRoofTypes,
            RetrievalCategory.InstancedLocalPartsMaterials
        };

        /// <summary>
        /// Sets the <see cref="ICollection{T}"/> of the combo-boxes.
        /// </summary>
        public void SetCollections(bool selectFirstOrDefault = false, bool update = false)
        {
            // Type names come first and materials second; each collection is built independently,
            // and both share the same selectFirstOrDefault and update flags.
            SetInstancedDividingElementTypes(selectFirstOrDefault, update);
            SetPartMaterials(selectFirstOrDefault, update);
        }

        /// <summary>
        /// Changes to a new mode.
        /// </summary>
        /// <param name="mode">Retrieval mode</param>
        public void SetRetrievalMode(RetrievalMode mode)
        {
            component.Data.RetrievalMode = mode;

            component.ApplyMenuItemTemplateToDropDownButton(
                component.Data.RetrievalMode.ToString(),
                "RetrievalMode");
        }

        /// <summary>
        /// Changes to a new mode.
        /// </summary>
        /// <param name="mode">Retrieval mode</param>
        public void SetDividingCategoryMode(DividingCategoryMode mode)
        {
            // Reselecting the current mode only refreshes the button and returns before the list
            // is emptied, so the listed items are kept.
            if (mode == component.Data.DividingCategoryMode)
            {
                component.ApplyMenuItemTemplateToDropDownButton(
                    mode.ToString(),
                    "DividingCategoryMode");
                return;
            }

            component.Data.DividingCategoryMode = mode;

            component.ApplyMenuItemTemplateToDropDownButton(
                component.Data.DividingCategoryMode.ToString(),
                "DividingCategoryMode");

            // A new category mode empties the list because the listed items belong to the previous
            // category; the type-name collection is not rebuilt here, so SetCollections must run
            // to match the new mode.
            listControl?.Service?.EmptyList();
        }
        
        /// <summary>
        /// Retrieves the elements and adds them to the list control.
        /// </summary>
        /// <param name="listInteraction">Override, add or remove items from list</param>
        public void RetrieveElements(ListInteraction listInteraction, ICollection<T> items = null)
        {
            // The subject follows the Edition as in the title, and the last text is the
            // empty-result message that matches the linked-models flag.
            var statusStrings = new List<string>
            {
                Strings.StatusStrings.RetrievingElements,
                component.Data.Edition == Edition.EditByDividingElements ?
                    Strings.StatusStrings.Elements : Strings.StatusStrings.Parts,
                component.Data.IncludeLinkedModels ?
                    NoRetrievedLinkedElementsMessage : NoRetrievedElementsMessage
            };

            // Given items are applied directly with the service defaults; any interaction other
            // than Add or Remove replaces the list content.
            if (items != null) 
            {
                if (listInteraction == ListInteraction.Add) 
                {
                    listControl?.Service?.AddItemsToList(statusStrings, items);
                }
                else if (listInteraction == ListInteraction.Remove) 
                {
                    listControl?.Service?.RemoveItemsFromList(statusStrings, items);
                }
                else
                {
                    listControl?.Service?.FillList(statusStrings, items);
                }
            }
            else if (component.Data.RetrievalMode == RetrievalMode.Picking) 
            {
                // An Override pick turns the result toward level zero, while Add or Remove pass
                // ListLevel.None; this value is given to the service as turnToLevel.
                var parentItemOverrideOption = 
                    listInteraction == ListInteraction.Override ? ListLevel.Zero : ListLevel.None;

                if (component.Data.Edition == Edition.EditByDividingElements)
                {
                    // Picking dividing elements filters by type name, interaction, category mode
                    // and the linked-models flag.
                    listControl?.Service?.PickItemsAndEditList(
                        statusStrings,
                        () => App.Retriever.DividingElementItemsByPicking<T>(
                            component.Data.DividingElementTypeName,
                            listInteraction, 
                            component.Data.DividingCategoryMode,
                            component.Data.IncludeLinkedModels),
                        listInteraction,
                        turnToLevel: parentItemOverrideOption);
                }
                else 
                {
                    // Picking parts uses only the material name and interaction, so the
                    // linked-models flag has no effect here.
                    listControl?.Service?.PickItemsAndEditList(
                        statusStrings,
                        () => App.Retriever.PartItemsByPicking<T>(
                            component.Data.PartMaterialName, listInteraction),
                        listInteraction);
                }
            }
            else 
            {
                if (component.Data.Edition == Edition.EditByDividingElements)
                {
                    // In filtering mode Add appends the filtered items, targeting level one.
                    if (listInteraction == ListInteraction.Add)
                    {
                        listControl?.Service?.AddItemsToListByFunction(
                            statusStrings,
                            () => App.Retriever.DividingElementItemsByFiltering<T>(
                                component.Data.DividingElementTypeName,
                                component.Data.DividingCategoryMode,
                                component.Data.IncludeLinkedModels),
                            true, null, targetedLevel: ListLevel.One);
                    }
                    else if (listInteraction == ListInteraction.Remove)
                    {
                        // Removal by filtering retrieves nothing: items are matched on Name
                        // against the type name with its family name stripped, and the first
                        // argument is true only when the all-types entry is selected.
                        listControl?.Service?.RemoveItemsFromListByPropertyValue(
                            component.Data.DividingElementTypeName == Strings.GeneralStrings.Type_AllTypes, 
                            "Name", 
                            App.Retriever.GetTypeNameMinusFamilyName(
                                component.Data.DividingElementTypeName));
                    }
                    else 
                    {
                        // Override refills the list at level one with dividing elements of the
                        // selected type and category.
                        listControl?.Service?.FillListByFunction(
                            statusStrings,
                            () => App.Retriever.DividingElementItemsByFiltering<T>(
                                component.Data.DividingElementTypeName,
                                component.Data.DividingCategoryMode,
                                component.Data.IncludeLinkedModels),
                            false, null, ListLevel.One);
                    }
                }
                else 
                {
                    if (listInteraction == ListInteraction.Add)
                    {
                        // Added parts are retrieved by material name alone and are appended at
                        // level one.
                        listControl?.Service?.AddItemsToListByFunction(
                            statusStrings,
                            () => App.Retriever.PartItemsByFiltering<T>(
                                component.Data.PartMaterialName),
                            true, null, targetedLevel: ListLevel.One);
                    }
                    else if(listInteraction == ListInteraction.Remove)
                    {
                        // Listed parts are matched on Name against the material name, and the
                        // first argument is true only when the all-materials entry is selected.
                        listControl?.Service?.RemoveItemsFromListByPropertyValue(
                            component.Data.PartMaterialName == Strings.GeneralStrings.Material_AllMaterials, 
                            "Name", 
                            component.Data.PartMaterialName);
                    }
                    else 
                    {
                        // Override refills the list with parts of the selected material using the
                        // service defaults.
                        listControl?.Service?.FillListByFunction(
                            statusStrings, 
                            () => App.Retriever.PartItemsByFiltering<T>(
                                component.Data.PartMaterialName));
                    }
                }
            }
        }
        
        /// <summary>
        /// Retrieves all the parts that match the filter and adds them 
        /// as children of the listed dividing elements.
        /// </summary>
        public void RetrievePartsInLevelTwo(
            ListInteraction listInteraction, 
            ICollection<T> items = null)
        {
            // The linked-models empty-result message is used whatever the component's flag says.
            var statusStrings = new List<string>
            {
                Strings.StatusStrings.RetrievingElements,
                Strings.StatusStrings.Parts,
                NoRetrievedLinkedElementsMessage
            };

            // With items given, only Remove acts, removing them at level two; any other
            // interaction with items does nothing.
            if (items != null) 
            {
                if (listInteraction == ListInteraction.Remove) 
                {
                    listControl?.Service?.RemoveItemsFromList(
                        statusStrings, items,
                        true, null, true, ListLevel.Two);
                }
            }
            else
            {
                // The operation data is reached through the list owner as an edition view, and the
                // selected material name is copied into it before either branch runs, so the
                // operation works with the same material as the combo-box.
                var data = ((component.ListOwner as IEditionView<T>)?.OperationComponent.GetData()
                    as PartsEditionData);

                data.PartMaterialName = component.Data.PartMaterialName;

                if (listInteraction == ListInteraction.Add)
                {
                    // The parts operation receives the currently listed items, the edition data
                    // and the list service, and its result is added with targeted level one.
                    listControl?.Service?.AddItemsToListByFunction(
                        statusStrings,
                        () => partsOperation.SetDivisionGroupsForDividingElements(true, listControl.Data.ListedItems, data, listControl.Service),
                        true, null, targetedLevel: ListLevel.One);
                }    
                else if (listInteraction == ListInteraction.Remove)
                {
                    // Matching parts are removed at level two by Name, and the first argument is
                    // true only when the all-materials entry is selected.
                    listControl?.Service?.RemoveItemsFromListByPropertyValue(
                        component.Data.PartMaterialName == Strings.GeneralStrings.Material_AllMaterials, 
                        "Name", 
                        component.Data.PartMaterialName,
                        null, false, true, ListLevel.Two);
                }
            }
        }

        /// <summary>
        /// Removes all the parts materials matching the filter from 
        /// the dividing elements.
        /// </summary>
        public void RemovePartsFromDividingElements()
        {
            // The subject text is null here, unlike the other status lists.
            var statusStrings = new List<string>
            {
                Strings.StatusStrings.RetrievingElements,
                null,
                NoRetrievedLinkedElementsMessage
            };

            // Parts of the selected material are picked for removal, and the list is edited at
            // level two; this always removes and never adds.
            listControl?.Service?.PickItemsAndEditList(
                statusStrings,
                () => App.Retriever.PartItemsByPicking<T>(
                    component.Data.PartMaterialName,
                    ListInteraction.Remove),
                ListInteraction.Remove,
                true, null, ListLevel.None, ListLevel.Two, false, false);
        }

        #region Private Methods

        /// <summary>
        /// Retrieves all the floor types in the model and stores them in
        /// two list according to the DividingCategoryMode property, instanced or not.
        /// </summary>
        private void SetInstancedDividingElementTypes(
            bool selectFirstOrDefault = false, bool update = true)
        {
            // The category mode decides which instanced types the retriever refreshes; with update
            // false its existing names are reused.
            if (update)
            {
                App.Retriever.UpdateInstancedDividingElementTypes(
                    component.Data.DividingCategoryMode, false);
            }

            // ApplyChanges the ComboBox Collection.
            var instancedDividingElementTypeNames = new ObservableCollection<string>
            {
                Strings.GeneralStrings.Type_AllTypes
            };
            
            // The names follow the all-types entry; for example, with ceiling types X and Y in
            // ceilings mode the collection is all types, X, Y.
            instancedDividingElementTypeNames.AddRange(
                App.Retriever.GetInstancedFamilyPlusDivindingElementTypeNames(
                    component.Data.DividingCategoryMode));

            App.ParametersManager.Storage.InstancedDividingElementTypeNames = 
                instancedDividingElementTypeNames;

            // A reset always selects the all-types entry, because it is first in the collection.
            if (selectFirstOrDefault || component.Data.DividingElementTypeName == null)
            {
                component.Data.DividingElementTypeName = 
                    App.ParametersManager.Storage.InstancedDividingElementTypeNames.FirstOrDefault();
            }
        }

        /// <summary>
        /// Retrieves all the material names in the model and stores them 
        /// in an Observable Collection to be shown in a combo-box.
        /// </summary>
        private void SetPartMaterials(bool selectFirstOrDefault = false, bool update = true)
        {           
            if (update)
            {
                // With update false the retriever's existing material names are reused.
                App.Retriever.UpdateInstancedLocalPartMaterials();
            }

            // ApplyChanges the ComboBox Collection.
            var instancedLocalPartMaterialNames = new ObservableCollection<string>
            {
                Strings.GeneralStrings.Material_AllMaterials
            };

            // The names follow the all-materials entry, so a reset below always selects it.
            instancedLocalPartMaterialNames.AddRange(App.Retriever.GetInstancedPartMaterialNames());

            App.ParametersManager.Storage.InstancedLocalPartMaterialNames =
                instancedLocalPartMaterialNames;
            
            if (selectFirstOrDefault || component.Data.PartMaterialName == null ) 
            { 
                component.Data.PartMaterialName =
                    App.ParametersManager.Storage.InstancedLocalPartMaterialNames.FirstOrDefault();
            }
        }

        #endregion

        #region Constructor fields

        private readonly IPartsListingComponent<T> component;
        private readonly IListControl<T> listControl;

        #endregion

        /// <summary>
        /// Public and read-only, it is set once in the constructor.
        /// </summary>
        public readonly IPartsOperation<T> partsOperation;
    }
}
