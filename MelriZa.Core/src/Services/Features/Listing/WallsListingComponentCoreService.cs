/*
 * Drives a walls listing component that serves several edition modes. Edition selects the sources:
 * Split and AdjustHeight include curtain walls. AdjustHeight lists dividing elements, of the kind
 * set by DividingCategoryMode, in level one. A loose-walls component takes its walls from the
 * wall-end operation. In AdjustHeight, level two is filled by the walls operation, which groups
 * walls under the listed dividing elements using the operation component's
 * WallHeightAdjustmentData. SetCollections rebuilds the dividing-element and wall type name lists
 * in parameter storage, each headed by the all-types entry so that it is the default selection.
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
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Enums;
using MelriZa.Enums.MainStructure;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Model.Dtos.Features.EditionOperation;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;
using MelriZa.Services.Features.Base;
using static MelriZa.Enums.ListInteraction;
using static MelriZa.Enums.MainStructure.Edition;
using static MelriZa.Resources.Strings.GeneralStrings;
using static MelriZa.Resources.Strings.MessageStrings;
using static MelriZa.Services.Features.Listing.ListingService;


namespace MelriZa.Services.Features.Listing
{
    public class WallsListingComponentCoreService<T> : BaseViewCoreService, IListingComponentCoreService
        where T : BimListItem<T>, IListItem<T>, new()
    {

        private readonly IWallsListingComponent<T> component;
        private readonly IListControl<T> listControl;

        /// <summary>
        /// Host operation that builds division groups for RetrieveWallsInLevelTwo.
        /// </summary>
        public readonly IWallsOperation<T> wallsOperation;
        /// <summary>
        /// Host operation that returns walls with a loose end for loose-walls components.
        /// </summary>
        public readonly IWallEndOperation<T> WallEndOperation;

        public WallsListingComponentCoreService(
            IApp app,
            IWallsListingComponent<T> component) : base(app)
        {
            this.component = component;
            // Only the first list control is used. If none of the owner's controls is an
            // IListControl<T>, listControl is null and the list calls that use ?. become no-ops.
            listControl = component.ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<T>;
            WallEndOperation = app.OperationInitializer.InitializeHostOperation<IWallEndOperation<T>, T>();
            wallsOperation = app.OperationInitializer.InitializeHostOperation<IWallsOperation<T>, T>();
        }

        /// <summary>
        /// If the dividing mode is already Ceilings, SetDividingCategoryMode only refreshes the
        /// drop-down; otherwise it also empties the list.
        /// </summary>
        public void SetInitialValues()
        {
            listControl?.SetListInitialValues(StatusStrings.Walls, true);
            SetRetrievalMode(RetrievalMode.Filtering);
            SetDividingCategoryMode(DividingCategoryMode.Ceilings);
            component.Data.IncludeLinkedModels = false;
        }
        // Set categories components
        public List<RetrievalCategory> GetCategories() 
        {
            // Meaning, Levels two elements
            var retrievalCategoryName = component.Data.Edition == Split || component.Data.Edition == AdjustHeight
                ? RetrievalCategory.InstancedWallAndCurtainTypes
                : RetrievalCategory.InstancedWallTypes;
            // For example, with Edition Split the fourth entry is InstancedWallAndCurtainTypes;
            // with any edition other than Split or AdjustHeight it is InstancedWallTypes.
            return new List<RetrievalCategory>
            {
                RetrievalCategory.InstancedCeilingTypes, // Ceilings are in element level one
                RetrievalCategory.InstancedFloorTypes,
                RetrievalCategory.InstancedRoofTypes, // Roofs are in element level one
                retrievalCategoryName // Family and types are in element level two 
            };
        }

        /// <summary>
        /// Dividing-element types are refreshed first, then wall types. update is false by default
        /// here, although both helpers default to true.
        /// </summary>
        public void SetCollections(bool selectFirstOrDefault = false, bool update = false)
        {
            SetInstancedDividingElementTypes(selectFirstOrDefault, update);
            SetInstancedWallTypes(selectFirstOrDefault, update);
        }
        /// <summary>
        /// The new modifier hides the base member, so calls made through a BaseViewCoreService
        /// reference run the base version instead.
        /// </summary>
        public new void SetRetrievalMode(RetrievalMode mode)
        {
            component.Data.RetrievalMode = mode;
            component.ApplyMenuItemTemplateToDropDownButton(component.Data.RetrievalMode.ToString(), DropDownButtonFeature.RetrievalMode.ToString());
        }

        /// <summary>
        /// Changing the mode empties the list so that elements of the previous dividing category do
        /// not stay listed. Choosing the same mode only reapplies the drop-down template.
        /// </summary>
        public void SetDividingCategoryMode(DividingCategoryMode mode)
        {
            if (mode != component.Data.DividingCategoryMode)
            {
                component.Data.DividingCategoryMode = mode;
                component.ApplyMenuItemTemplateToDropDownButton(component.Data.DividingCategoryMode.ToString(), "DividingCategoryMode");
                // Empties the list only when a list control is present, like the other list
                // calls.
                listControl?.Service?.EmptyList(true);
            }
            else
            {
                component.ApplyMenuItemTemplateToDropDownButton(mode.ToString(), "DividingCategoryMode");
            }
        }

        public void RetrieveWalls(ListInteraction listInteraction, ICollection<T> items = null)
        {
            // Curtain walls are included only for Split and AdjustHeight, matching the category
            // choice in GetCategories.
            bool includeCurtainWall = component.Data.Edition == Split || component.Data.Edition ==AdjustHeight;
            // EditByDividingElements labels the list as elements and every other edition labels it
            // as walls; the last message depends on whether linked models are searched.
            var plannedOperations = new List<string> { StatusStrings.RetrievingElements, component.Data.Edition == EditByDividingElements ? StatusStrings.Elements :  StatusStrings.Walls, component.Data.IncludeLinkedModels ? NoRetrievedLinkedElementsMessage : NoRetrievedElementsMessage };

            // A loose-walls component always takes this branch and returns. Passed items and the
            // retrieval mode are ignored here.
            if (component is ILooseWallsListingComponent<T>)
            {
                // Add by wall ends list
                if (listInteraction == Add)
                {
                    // The wall-end query is deferred in a lambda and reads the type name and the
                    // lower-or-higher-walls flag when the list service runs it.
                    listControl?.Service.AddItemsToListByFunction(
                        plannedOperations,
                         () => WallEndOperation.GetWallsWithLooseEnd(
                             component.Data.WallTypeName, component.Data.IsLooseByLowerOrHigherWalls, false), true, null, ListLevel.None, ListLevel.One, true, true);
                }
                // Remove by wall ends list
                else if (listInteraction == Remove)
                {
                    // Listed items match on Name against the type name with its family part
                    // removed by the retriever; the all-types entry sets the first argument to
                    // true.
                    listControl?.Service.RemoveItemsFromListByPropertyValue<string>(
                        component.Data.WallTypeName == Type_AllTypes, nameof(IMainStructureElementListingData<T>.Name), App.Retriever.GetTypeNameMinusFamilyName(component.Data.WallTypeName)
                        , null, false, false, ListLevel.One, false);
                }
                // Fill by variable number - wall end list
                else
                {
                    listControl?.Service.FillListByFunction(
                        plannedOperations,
                        () => WallEndOperation.GetWallsWithLooseEnd(
                            component.Data.WallTypeName, component.Data.IsLooseByLowerOrHigherWalls, false), false, null, ListLevel.None, false);
                }
                return;
            }
            // Filtering
            if (items != null)
            {
                // Once explicit items are given, a LooseWalls source is switched to plain Walls.
                if (component.Data.SourceElements == SourceElements.LooseWalls) component.Data.SourceElements = SourceElements.Walls;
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
                    // Unlike the retrieval branches, a fill from passed items targets
                    // ListLevel.One with the first flag set to true.
                    listControl?.Service?.FillList(
                        plannedOperations, items, true, null, ListLevel.One, false);
                }
            }
            // Add or fill by picking
            else if (component.Data.RetrievalMode == RetrievalMode.Picking)
            {
                // Override maps to ListLevel.None and any other interaction maps to Undefined.
                // Only the AdjustHeight picking call uses this value; the wall picking call always
                // passes ListLevel.None.
                var listLevel = listInteraction == ListInteraction.Override ? ListLevel.None : ListLevel.Undefined;
                // AdjustHeight picks dividing elements of the selected type and category mode
                // instead of walls.
                if (component.Data.Edition == AdjustHeight)
                {
                    listControl?.Service?.PickItemsAndEditList(
                        plannedOperations,
                        () => App.Retriever.DividingElementItemsByPicking<T>(
                            component.Data.DividingElementTypeName, listInteraction, component.Data.DividingCategoryMode, component.Data.IncludeLinkedModels),
                        listInteraction, true, null, listLevel, ListLevel.One, false, true);
                }
                else
                {
                    listControl?.Service?.PickItemsAndEditList(
                        plannedOperations,
                        () => App.Retriever.BasicWallItemsByPicking<T>(
                            component.Data.WallTypeName, listInteraction, component.Data.IncludeLinkedModels, includeCurtainWall),
                        listInteraction, true, null, ListLevel.None, ListLevel.One, false, true);

                }
            }
            // Add or fill by filtering
            else
            {
                // Filtering repeats the picking split: AdjustHeight queries dividing elements, and
                // any other edition queries walls, adding curtain walls for Split.
                if (component.Data.Edition == AdjustHeight)
                {
                    // Add by filtering
                    if (listInteraction == Add)
                    {
                        listControl?.Service?.AddItemsToListByFunction(
                            plannedOperations,
                            () => App.Retriever.DividingElementItemsByFiltering<T>(
                                component.Data.DividingElementTypeName, component.Data.DividingCategoryMode, component.Data.IncludeLinkedModels),
                            true, null, ListLevel.None, ListLevel.One, true, true);
                    }
                    // Remove by filtering
                    else if (listInteraction == Remove)
                    {
                        // Removal matches Name against the dividing-element type name with its
                        // family part stripped.
                        listControl?.Service?.RemoveItemsFromListByPropertyValue<string>(
                            component.Data.DividingElementTypeName == Type_AllTypes, nameof(IMainStructureElementListingData<T>.Name), App.Retriever.GetTypeNameMinusFamilyName(component.Data.DividingElementTypeName)
                            , null, false, false, ListLevel.One, false);
                    }
                    // Fill by variable number - filtering
                    else
                    {
                        // The AdjustHeight fill passes ListLevel.One where the wall fill below
                        // passes ListLevel.None.
                        listControl?.Service?.FillListByFunction(
                            plannedOperations,
                            () => App.Retriever.DividingElementItemsByFiltering<T>(
                                component.Data.DividingElementTypeName, 
                                component.Data.DividingCategoryMode,
                                component.Data.IncludeLinkedModels),
                            false, null, ListLevel.One, false);
                    }
                }
                else
                {
                    // Add by filtering
                    if (listInteraction == Add)
                    {
                        listControl?.Service?.AddItemsToListByFunction(
                            plannedOperations,
                            () => App.Retriever.BasicWallItemsByFiltering<T>(
                                component.Data.WallTypeName, component.Data.IncludeLinkedModels, includeCurtainWall),
                            true, null, ListLevel.None, ListLevel.One, true, true);
                    }
                    // Remove by filtering
                    else if (listInteraction == Remove)
                    {
                        listControl?.Service?.RemoveItemsFromListByPropertyValue<string>(
                        component.Data.WallTypeName == Type_AllTypes, nameof(IMainStructureElementListingData<T>.Name), App.Retriever.GetTypeNameMinusFamilyName(component.Data.WallTypeName)
                        , null, false, false, ListLevel.One, false);
                    }
                    // Fill by variable number - filtering
                    else
                    {
                        listControl?.Service?.FillListByFunction(
                            plannedOperations,
                            () => App.Retriever.BasicWallItemsByFiltering<T>(
                                component.Data.WallTypeName, component.Data.IncludeLinkedModels, includeCurtainWall),
                            false, null, ListLevel.None, false);
                    }
                }
            }
        }

        /// <summary>
        /// With passed items, only Remove acts on level two; Override does nothing in either
        /// branch.
        /// </summary>
        public void RetrieveWallsInLevelTwo(ListInteraction listInteraction, ICollection<T> items = null)
        {
            var plannedOperations = new List<string> { StatusStrings.RetrievingElements, StatusStrings.Walls, NoRetrievedLinkedElementsMessage };
            // Only filter by filtering
            if (items != null)
            {
                if (listInteraction == Remove)
                {
                    listControl?.Service?.RemoveItemsFromList(
                        plannedOperations, items, true, null, true, ListLevel.Two, false); 
                }
            }
            // Add or remove by filtering
            else
            {
                // The list owner must be an IEditionView<T> whose operation data is a
                // WallHeightAdjustmentData; the cast and the TypeName assignment below depend on
                // this.
                var wallHeightAdjustmentData = ((IEditionView<T>)component.ListOwner).OperationComponent.GetData() as WallHeightAdjustmentData;
                // The selected wall type is written into the shared adjustment data before the
                // lambda runs, so the walls operation groups only walls of that type.
                wallHeightAdjustmentData.TypeName = component.Data.WallTypeName;

                // Add by filtering
                if (listInteraction == Add)
                {
                    // The lambda reads ListedItems when it is invoked, so the dividing elements
                    // listed at that moment get their division groups.
                    listControl?.Service?.AddItemsToListByFunction(
                        plannedOperations,
                        () => wallsOperation.SetDivisionGroupsForDividingElements(true, listControl.Data.ListedItems, wallHeightAdjustmentData, listControl.Service),
                        true, null, ListLevel.None, ListLevel.One, true, true);
                }
                // Remove by filtering
                else if (listInteraction == Remove)
                {
                    // The fifth argument is true here and false in the level-one removals, and
                    // level two is the target.
                    listControl?.Service?.RemoveItemsFromListByPropertyValue<string>(
                        component.Data.WallTypeName == Type_AllTypes, nameof(IMainStructureElementListingData<T>.Name), App.Retriever.GetTypeNameMinusFamilyName(component.Data.WallTypeName)
                        , null, false, true, ListLevel.Two, false);
                }
            }
        }


        public void RemoveWallsFromDividingElements()
        {
            var plannedOperations = new List<string> { StatusStrings.RetrievingElements, null /* This list is not used for wall deletion */, NoRetrievedLinkedElementsMessage };
            // Walls are picked by type without linked models or curtain walls and removed from
            // level two under the dividing elements.
            listControl?.Service?.PickItemsAndEditList(
                plannedOperations,
                () => App.Retriever.BasicWallItemsByPicking<T>(
                    component.Data.WallTypeName, ListInteraction.Remove, false, false),
                    ListInteraction.Remove, true, null, ListLevel.None, ListLevel.Two, false, false);
        }



        /// <summary>
        /// Rebuilds the dividing-element type list for the current DividingCategoryMode, refreshing
        /// the retriever's cache first when update is true.
        /// </summary>
        private void SetInstancedDividingElementTypes(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update) App.Retriever.UpdateInstancedDividingElementTypes(component.Data.DividingCategoryMode, false);
            // For example, if the retriever returns names N1 and N2, the stored list becomes the
            // all-types entry, N1, N2. FirstOrDefault therefore picks the all-types entry and
            // never returns null.
            var dividingElementTypeNames = new System.Collections.ObjectModel.ObservableCollection<string> { Type_AllTypes };
            dividingElementTypeNames.AddRange(App.Retriever.GetInstancedFamilyPlusDivindingElementTypeNames(component.Data.DividingCategoryMode));
            App.ParametersManager.Storage.InstancedDividingElementTypeNames = dividingElementTypeNames;
            // An existing selection is kept unless selectFirstOrDefault is set, even when the new
            // list no longer contains it.
            if (selectFirstOrDefault || component.Data.DividingElementTypeName == null) 
                component.Data.DividingElementTypeName = App.ParametersManager.Storage.InstancedDividingElementTypeNames.FirstOrDefault();
        }


        private void SetInstancedWallTypes(bool selectFirstOrDefault = false, bool update = true)
        {
            if (update)
            {
                // The cache refresh depends on the edition: Split and AdjustHeight also load
                // curtain wall types, matching GetCategories and RetrieveWalls.
                if (component.Data.Edition == Split || component.Data.Edition == AdjustHeight)
                {
                    App.Retriever.UpdateInstancedWallAndCurtainTypes(component.Data.IncludeLinkedModels);
                }
                else
                {
                    App.Retriever.UpdateInstancedWallTypes(component.Data.IncludeLinkedModels);
                }
            }
            // The all-types entry is inserted first, so a default selection picks it instead of a
            // specific type.
            var wallTypeNames = new System.Collections.ObjectModel.ObservableCollection<string> { Type_AllTypes};
            wallTypeNames.AddRange(App.Retriever.GetInstancedFamilyPlusWallTypeNames());
            App.ParametersManager.Storage.InstancedWallTypeNames = wallTypeNames;
            if (selectFirstOrDefault || component.Data.WallTypeName == null) component.Data.WallTypeName = App.ParametersManager.Storage.InstancedWallTypeNames.FirstOrDefault();
        }
    }
}
