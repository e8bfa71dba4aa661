/*
 * Implements the cascading filter. Category rows pick element sets, family and type rows narrow
 * them, and parameter rows filter the result. Each selection process asks the retriever for the
 * matching items and, unless told not to, rebuilds the downstream name lists (families from
 * categories, types from families, parameters from the pre-filtered items); rows whose name is no
 * longer offered are moved to the first available one. Add, remove and clear actions edit the row
 * collections in view.Data and rerun the affected part of this cascade with the main container
 * disabled. RetrieveElements then fills, extends or trims the list control through
 * GetFilteredElementItems and prepares IDs and a tooltip for sending to the next main control.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Enums;
using MelriZa.Extensions;
using MelriZa.Model.Dtos.Features.Filter;
using MelriZa.Resources.Strings;
using MelriZa.Services.Lists;
using MelriZa.Utils;

namespace MelriZa.Services.Features;

public partial class FilterViewCoreService<T>
{
    #region Item Selection Process

    /// <summary>
    /// Adds a new <see cref="CategoryItem{T}"/> to <see cref="IFilterView{T}"/>.Data.
    /// </summary>
    public void AddCategoryItem()
    {
        App.StateManager?.DisableMainContainer();
        try
        {
            var categoryItem = new CategoryItem<T>();
            // A new row keeps its default name only when CategoryNames contains it. Otherwise it
            // takes the first available name, or null when no names exist.
            if (categoryItem.CategoryName == null! || !view.Data.CategoryNames.Contains(categoryItem.CategoryName))
            {
                categoryItem.CategoryName = view.Data.CategoryNames?.FirstOrDefault()!;
            }

            view.Data.CategoryItems!.Add(categoryItem);
        }
        finally
        {
            App.StateManager?.EnableMainContainer();
            // Focus moves to the category combo box inside finally, so it happens even when adding
            // the row throws.
            view.CategoriesControl.FocusOnComboBox();
        }
    }

    /// <summary>
    /// Adds a new <see cref="FamilyItem{T}"/> to <see cref="IFilterView{T}"/>.Data.
    /// </summary>
    public void AddFamilyItem()
    {
        App.StateManager?.DisableMainContainer();
        try
        {
            var familyItem = new FamilyItem<T>();
            // Uses the same default-name rule as categories. If FamilyNames is null or empty, the
            // new row's name is null.
            if (familyItem.FamilyName == null! || view.Data.FamilyNames?.Contains(familyItem.FamilyName) != true)
            {
                familyItem.FamilyName = view.Data.FamilyNames?.FirstOrDefault()!;
            }

            view.Data.FamilyItems!.Add(familyItem);
        }
        finally
        {
            App.StateManager?.EnableMainContainer();
            view.FamiliesControl.FocusOnComboBox();
        }
    }

    /// <summary>
    /// Adds a new <see cref="TypeItem{T}"/> to <see cref="IFilterView{T}"/>.Data.
    /// </summary>
    public void AddTypeItem()
    {
        App.StateManager?.DisableMainContainer();
        try
        {
            var typeItem = new TypeItem<T>();
            // Uses the same default-name rule. Type names exist only after family rows have been
            // processed.
            if (typeItem.TypeName == null! || view.Data.TypeNames?.Contains(typeItem.TypeName) != true)
            {
                typeItem.TypeName = view.Data.TypeNames?.FirstOrDefault()!;
            }

            view.Data.TypeItems!.Add(typeItem);
        }
        finally
        {
            App.StateManager?.EnableMainContainer();
            view.TypesControl.FocusOnComboBox();
        }
    }

    /// <summary>
    /// Adds a new <see cref="ParameterItem"/> to <see cref="IFilterView{T}"/>.Data.
    /// </summary>
    public void AddParameterItem()
    {
        App.StateManager?.DisableMainContainer();
        try
        {
            var parameterItem = new ParameterItem();
            if (parameterItem.ParameterName == null! || view.Data.ParameterNames?.Contains(parameterItem.ParameterName) != true)
            {
                parameterItem.ParameterName = view.Data.ParameterNames?.FirstOrDefault()!;
            }

            // The row's values are loaded before it is added to the collection. ShowOperators is
            // true only when a parameter row already exists, so the first row gets false. New rows
            // default to OR, which GetFilteredElementItems treats as appending their matches to
            // the result.
            ParameterSelectionProcess(parameterItem);
            parameterItem.UserInputValue = string.Empty;
            parameterItem.ShowOperators = view.Data.ParameterItems?.Count > 0;
            parameterItem.IsOrOperator = true;
            view.Data.ParameterItems!.Add(parameterItem);
        }
        finally
        {
            App.StateManager?.EnableMainContainer();
            view.ParametersControl.FocusOnComboBox();
        }
    }

    /// <summary>
    /// Removes a <see cref="CategoryItem{T}"/> from <see cref="IFilterView{T}"/>.Data.
    /// </summary>
    public void RemoveCategoryItem()
    {
        App.StateManager?.DisableMainContainer();
        try
        {
            // Always removes the last category row, not a chosen one.
            view.Data?.CategoryItems?.Remove(view.Data.CategoryItems?.LastOrDefault()!);
            // When no category row is left, each row collection is reset to one default row rather
            // than left empty. The family, type and parameter name lists are emptied.
            if (view.Data?.CategoryItems?.Count <= 0)
            {
                view.Data.CategoryItems = [new CategoryItem<T>()];
                view.Data.FamilyItems = [new FamilyItem<T>()];
                view.Data.FamilyNames = [];
                view.Data.TypeItems = [new TypeItem<T>()];
                view.Data.TypeNames = [];
                view.Data.ParameterItems = [new ParameterItem()];
                view.Data.ParameterNames = [];
            }
            else
            {
                // Each CategorySelectionProcess call already rebuilds family, type and parameter
                // names. The explicit calls after each level rebuild them again once every row of
                // that level holds fresh items.
                foreach (var categoryItem in view.Data?.CategoryItems!)
                {
                    CategorySelectionProcess(categoryItem);
                }

                SeFamilyNames();

                if (view.Data?.FamilyItems?.Count > 0)
                {
                    foreach (var familyItem in view.Data.FamilyItems!)
                    {
                        FamilySelectionProcess(familyItem);
                    }
                }

                SetTypeNames();

                if (view.Data?.TypeItems?.Count > 0)
                {
                    foreach (var typeItem in view.Data?.TypeItems!)
                    {
                        TypeSelectionProcess(typeItem);
                    }
                }

                SetParameterNames();
            }
        }
        finally
        {
            App.StateManager?.EnableMainContainer();
        }
    }

    /// <summary>
    /// Removes a <see cref="FamilyItem{T}"/> from <see cref="IFilterView{T}"/>.Data.
    /// </summary>
    public void RemoveFamilyItem()
    {
        App.StateManager?.DisableMainContainer();
        try
        {
            // Removes the last family row.
            view.Data.FamilyItems?.Remove(view.Data.FamilyItems?.LastOrDefault()!);
            // With no family row left, the categories are reprocessed so family, type and
            // parameter names come from the category level. If there are no category rows either,
            // nothing is rebuilt in this branch.
            if (view.Data.FamilyItems?.Count <= 0)
            {
                if (view.Data.CategoryItems?.Count > 0)
                {
                    foreach (var categoryItem in view.Data.CategoryItems!)
                    {
                        CategorySelectionProcess(categoryItem);
                    }

                    SeFamilyNames();
                    SetTypeNames();
                    SetParameterNames();
                }
            }
            else
            {
                // Otherwise the remaining families re-fetch their items, and type and parameter
                // names are rebuilt from them.
                foreach (var familyItem in view.Data.FamilyItems!)
                {
                    FamilySelectionProcess(familyItem);
                }

                SetTypeNames();
                SetParameterNames();
            }

            // Type rows are refreshed in both branches, because their available names may have
            // changed above.
            if (view.Data.TypeItems?.Count > 0)
            {
                foreach (var typeItem in view.Data.TypeItems!)
                {
                    TypeSelectionProcess(typeItem);
                }

                SetParameterNames();
            }
        }
        finally
        {
            App.StateManager?.EnableMainContainer();
        }
    }

    /// <summary>
    /// Removes a <see cref="TypeItem{T}"/> from <see cref="IFilterView{T}"/>.Data.
    /// </summary>
    public void RemoveTypeItem()
    {
        App.StateManager?.DisableMainContainer();
        try
        {
            // Removes the last type row.
            view.Data.TypeItems?.Remove(view.Data.TypeItems?.LastOrDefault()!);
            // When the last type row is gone, the nearest upper level that still has rows is
            // reprocessed, checking families first and then categories. With neither, no names are
            // rebuilt.
            if (view.Data.TypeItems?.Count <= 0)
            {
                if (view.Data.FamilyItems?.Count > 0)
                {
                    foreach (var familyItem in view.Data.FamilyItems!)
                    {
                        FamilySelectionProcess(familyItem);
                    }

                    SetTypeNames();
                    SetParameterNames();
                }
                else if (view.Data.CategoryItems?.Count > 0)
                {
                    foreach (var categoryItem in view.Data.CategoryItems!)
                    {
                        CategorySelectionProcess(categoryItem);
                    }

                    SeFamilyNames();
                    SetTypeNames();
                    SetParameterNames();
                }
            }
            else
            {
                // Otherwise the remaining type rows re-fetch their items and parameter names are
                // rebuilt from them.
                foreach (var typeItem in view.Data.TypeItems!)
                {
                    TypeSelectionProcess(typeItem);
                }

                SetParameterNames();
            }
        }
        finally
        {
            App.StateManager?.EnableMainContainer();
        }
    }

    /// <summary>
    /// Removes a <see cref="ParameterItem"/> from <see cref="IFilterView{T}"/>.Data.
    /// </summary>
    public void RemoveParameterItem()
    {
        App.StateManager?.DisableMainContainer();
        try
        {
            // Only the last parameter row is removed. The other rows, their values and
            // preFilteredItems are left as they are.
            view.Data!.ParameterItems!.Remove(view.Data.ParameterItems?.LastOrDefault()!);
        }
        finally
        {
            App.StateManager?.EnableMainContainer();
        }
    }

    /// <summary>
    /// Clears the collection of <see cref="CategoryItem{T}"/> of a <see cref="IFilterView{T}"/> instance.
    /// </summary>
    public void ClearCategoryItems()
    {
        App.StateManager?.DisableMainContainer();
        try
        {
            // Unlike removing the last category row, this leaves every row collection empty with
            // no default rows.
            view.Data!.CategoryItems = [];
            view.Data.FamilyItems = [];
            view.Data.FamilyNames = [];
            view.Data.TypeItems = [];
            view.Data.TypeNames = [];
            view.Data.ParameterItems = [];
            view.Data.ParameterNames = [];
        }
        finally
        {
            App.StateManager?.EnableMainContainer();
        }
    }

    /// <summary>
    /// Clears the collection of <see cref="FamilyItem{T}"/> of a <see cref="IFilterView{T}"/> instance.
    /// </summary>
    public void ClearFamilyItems()
    {
        App.StateManager?.DisableMainContainer();
        try
        {
            // With no family rows, SetTypeNames finds no names and clears the type rows.
            // SetParameterNames then recomputes preFilteredItems, which falls back to the category
            // rows' items.
            view.Data!.FamilyItems = [];
            SetTypeNames();
            SetParameterNames();
        }
        finally
        {
            App.StateManager?.EnableMainContainer();
        }
    }

    /// <summary>
    /// Clears the collection of <see cref="TypeItem{T}"/> of a <see cref="IFilterView{T}"/> instance.
    /// </summary>
    public void ClearTypeItems()
    {
        App.StateManager?.DisableMainContainer();
        try
        {
            // Pre-filtered items are then taken from the family rows if any exist, otherwise from
            // the category rows.
            view.Data!.TypeItems = [];
            SetParameterNames();
        }
        finally
        {
            App.StateManager?.EnableMainContainer();
        }
    }

    /// <summary>
    /// Clears the collection of <see cref="ParameterItem"/> of a <see cref="IFilterView{T}"/> instance.
    /// </summary>
    public void ClearParameterItems()
    {
        App.StateManager?.DisableMainContainer();
        try
        {
            // Nothing else is recomputed. The next retrieve then returns the pre-filtered items
            // without parameter filtering.
            view.Data!.ParameterItems = [];
        }
        finally
        {
            App.StateManager?.EnableMainContainer();
        }
    }

    /// <summary>
    /// Represents a <see cref="CategoryItem{T}"/> selection process.
    /// </summary>
    /// <param name="categoryItem">The <see cref="CategoryItem{T}"/> to proceed with the selection.</param>
    /// <param name="shouldSetSubItems">The value indicating if the sub-item collections should be fetched.</param>
    public void CategorySelectionProcess(CategoryItem<T> categoryItem, bool shouldSetSubItems = true)
    {
        if (categoryItem == null!)
        {
            return;
        }

        // The placeholder row gets an empty item list and returns early, so downstream names are
        // not rebuilt for it.
        if (categoryItem.CategoryName == GeneralStrings.Category_SelectCategory)
        {
            categoryItem.ItemsOfSelectedCategory = new List<T>();
            return;
        }

        // Items are fetched by category name using the linked-model and sub-category flags from
        // view.Data.
        categoryItem.ItemsOfSelectedCategory = retriever.GetItemsOfCategoryByFiltering<T>(categoryItem.CategoryName, view.Data!.IncludeLinkedModels, view.Data.MustIncludeSubCategories);
        // Passing false leaves the family, type and parameter names untouched.
        if (shouldSetSubItems)
        {
            SeFamilyNames();
            SetTypeNames();
            SetParameterNames();
        }
    }

    /// <summary>
    /// Represents a <see cref="FamilyItem{T}"/> selection process.
    /// </summary>
    /// <param name="familyItem">The selected <see cref="FamilyItem{T}"/>.</param>
    /// <param name="shouldSetSubItems">The value indicating if the sub-item collections should be fetched.</param>
    public void FamilySelectionProcess(FamilyItem<T> familyItem, bool shouldSetSubItems = true)
    {
        if (familyItem == null)
        {
            return;
        }

        // Unlike the category case, there is no placeholder check and no sub-category flag. The
        // row's name is passed to the retriever as it stands.
        familyItem.ItemsOfSelectedFamily = retriever.GetItemsOfFamilyByFiltering<T>(familyItem.FamilyName, view.Data!.IncludeLinkedModels);
        if (shouldSetSubItems)
        {
            // Rebuilds type names first, then parameter names, because parameter names depend on
            // the type rows through preFilteredItems.
            SetTypeNames();
            SetParameterNames();
        }
    }

    /// <summary>
    /// Represents a <see cref="TypeItem{T}"/> selection process.
    /// </summary>
    /// <param name="typeItem">The selected <see cref="TypeItem{T}"/>.</param>
    /// <param name="shouldSetSubItems">The value indicating if the sub-item collections should be fetched.</param>
    public void TypeSelectionProcess(TypeItem<T> typeItem, bool shouldSetSubItems = true)
    {
        if (typeItem == null)
        {
            return;
        }

        // Items are fetched by type name with the linked-model flag.
        typeItem.ItemsOfSelectedType = retriever.GetItemsOfTypeByFiltering<T>(typeItem.TypeName, view.Data!.IncludeLinkedModels);
        if (shouldSetSubItems)
        {
            SetParameterNames();
        }
    }

    /// <summary>
    /// Represents a <see cref="ParameterItem"/> selection process.
    /// </summary>
    /// <param name="parameterItem">The selected <see cref="ParameterItem"/>.</param>
    public void ParameterSelectionProcess(ParameterItem parameterItem)
    {
        if (parameterItem == null!)
        {
            return;
        }

        // The operation fills the row's values through ref from preFilteredItems. That field
        // should be current before this call, as SetParameterNames and SetCollections ensure.
        operation.SetParameterValues(ref parameterItem, preFilteredItems);

        // The selected value is kept only if it is still among the values. Otherwise it becomes
        // the first value, or null when there are none.
        if (parameterItem.SelectedParameterValue == null! || !parameterItem.ParameterValues.Contains(parameterItem.SelectedParameterValue))
        {
            parameterItem.SelectedParameterValue = parameterItem.ParameterValues?.FirstOrDefault()!;
        }
    }

    #endregion

    #region Filtering Process

    /// <summary>
    /// Sets the category names of a <see cref="IFilterView{T}"/> instance to the available names.
    /// </summary>
    public void SetCategoryNames()
    {
        // Uses the sub-category flag from view.Data. If that flag changes, this method must run
        // again to update the offered names.
        view.Data.CategoryNames = retriever.GetModelCategoriesNames(view.Data.MustIncludeSubCategories);
    }

    /// <summary>
    /// Sets the family names of a <see cref="IFilterView{T}"/> instance to the available names.
    /// </summary>
    public void SeFamilyNames()
    {
        // Starts from a new empty list, so names from categories that were removed do not linger.
        view.Data.FamilyNames = [];

        if (view.Data.CategoryItems?.Count > 0)
        {
            // Placeholder rows are skipped and duplicate names are collapsed by GroupBy. For
            // example, rows [Walls, Doors, Walls] query Walls and then Doors once each.
            var uniqueCategories = view.Data.CategoryItems!.Where(i => i.CategoryName != GeneralStrings.Category_SelectCategory)
                .GroupBy(i => i.CategoryName)
                .Select(g => g.FirstOrDefault())
                .ToList();

            foreach (var categoryItem in uniqueCategories!)
            {
                view.Data.FamilyNames.AddRange(retriever.GetFamilyNamesByCategory(categoryItem?.CategoryName!, view.Data.IncludeLinkedModels)!);
                // A separator string is added between category groups but not after the last one.
                // Two categories yield, for example, A1, A2, separator, B1.
                if (categoryItem != uniqueCategories?.Last())
                {
                    view.Data.FamilyNames!.Add("_____________");
                }
            }
        }

        // Family rows whose name is not offered move to the first name, which is the first family
        // of the first unique category.
        if (view.Data.FamilyNames?.Count > 0)
        {
            foreach (var familyItem in view.Data.FamilyItems!)
            {
                if (familyItem.FamilyName == null! || view.Data.FamilyNames?.Contains(familyItem.FamilyName) != true)
                {
                    familyItem.FamilyName = view.Data.FamilyNames?.FirstOrDefault()!;
                }
            }
        }
        else
        {
            // With no family names at all, both the type rows and the family rows are cleared in
            // place.
            view.Data.TypeItems?.Clear();
            view.Data.FamilyItems?.Clear();
        }
    }

    /// <summary>
    /// Sets the type names of a <see cref="IFilterView{T}"/> instance to the available names.
    /// </summary>
    public void SetTypeNames()
    {
        view.Data.TypeNames = [];

        if (view.Data.FamilyItems?.Count > 0)
        {
            // There is no placeholder filter here. Family rows are grouped by name so each family
            // is queried once, with separators added between groups as for families.
            var uniqueFamilies = view.Data.FamilyItems!
                .GroupBy(x => x.FamilyName)
                .Select(y => y.FirstOrDefault())
                .ToList();

            foreach (var familyItem in uniqueFamilies!)
            {
                view.Data.TypeNames?.AddRange(retriever.GetTypeNamesByFamily(familyItem?.FamilyName!, view.Data.IncludeLinkedModels)!);
                if (familyItem != uniqueFamilies.Last())
                {
                    view.Data.TypeNames?.Add("_____________");
                }
            }
        }

        if (view.Data.TypeNames?.Count > 0)
        {
            foreach (var typeItem in view.Data.TypeItems!)
            {
                // Type rows with a missing or unoffered name take the first offered type name.
                if (typeItem.TypeName == null! || view.Data.TypeNames?.Contains(typeItem.TypeName) != true)
                {
                    typeItem.TypeName = view.Data.TypeNames?.FirstOrDefault()!;
                }
            }
        }
        else
        {
            // With no type names, the type rows are cleared in place.
            view.Data.TypeItems?.Clear();
        }
    }

    /// <summary>
    /// Sets the parameter names of a <see cref="IFilterView{T}"/> instance to the available names.
    /// </summary>
    public void SetParameterNames()
    {
        // preFilteredItems is recomputed from the current rows before names are requested. Later
        // value lookups and filtering therefore use the latest selection.
        preFilteredItems = GetPreFilteredItems();

        view.Data.ParameterNames = operation.GetParameterNames(preFilteredItems);

        // When the operation returns no names or null, every parameter row is removed.
        if (view.Data.ParameterNames == null! || view.Data.ParameterNames?.Count <= 0)
        {
            view.Data.ParameterItems!.Clear();
        }
        else if (view.Data.ParameterItems?.Count > 0)
        {
            // Every row is checked, so rows sharing a name are all moved to an available name.
            foreach (var parameterItem in view.Data.ParameterItems!)
            {
                if (parameterItem.ParameterName == null! || view.Data.ParameterNames?.Contains(parameterItem.ParameterName) != true)
                {
                    parameterItem.ParameterName = view.Data.ParameterNames?.FirstOrDefault()!;
                }
            }
        }
    }

    /// <summary>
    /// Sets the <see cref="ParameterItem.IsValueUserInput"/> of a <see cref="ParameterItem"/> instance.
    /// </summary>
    /// <param name="parameterItem">The <see cref="ParameterItem"/> to set.</param>
    public void SetParameterInputType(ParameterItem parameterItem)
    {
        // EqualTo and NotEqualTo use a value picked from the loaded values. Every other condition
        // takes typed input.
        if (parameterItem.Condition is Condition.EqualTo or Condition.NotEqualTo)
        {
            parameterItem.IsValueUserInput = false;
        }
        else
        {
            parameterItem.IsValueUserInput = true;
        }
    }

    /// <summary>
    /// Sets the <see cref="IFilterView{T}"/>.Data.ListInteraction and updates the <see cref="IFilterView{T}"/>.DropDownButton.
    /// </summary>
    /// <param name="interaction">The <see cref="ListInteraction"/> to set.</param>
    public void SetListInteraction(ListInteraction interaction)
    {
        view.Data.ListInteraction = interaction;
        // The interaction's enum name is passed as the menu item text, with "ListInteraction" as
        // the second argument.
        view.ApplyMenuItemTemplateToDropDownButton(view.Data.ListInteraction.ToString(), "ListInteraction");
    }

    /// <summary>
    /// Represents the elements retrieve action.
    /// </summary>
    /// <param name="listInteraction">The <see cref="ListInteraction"/> to apply.</param>
    public void RetrieveElements(ListInteraction listInteraction)
    {
        // Override refills the list, so it needs at least one category row whose name is not the
        // placeholder.
        if (listInteraction == ListInteraction.Override)
        {
            if (!(view.Data.CategoryItems?.Count > 0) || view.Data.CategoryItems.All(c => c.CategoryName == GeneralStrings.Category_SelectCategory))
            {
                App.DialogLauncher!.ShowOkDialog(MessageStrings.CategoryItemRequired, DialogType.Info);
                return;
            }
        }

        // Add and Remove change the existing list, so they need it to already hold items.
        if (listInteraction != ListInteraction.Override)
        {
            if (!(listData?.ListedItemsCount > 0))
            {
                App.DialogLauncher!.ShowOkDialog(MessageStrings.EmptyListFailure, DialogType.Info);
                return;
            }
        }

        // The third progress entry is the no-results message, which differs when linked models are
        // included.
        var progressUpdate = new List<string> { StatusStrings.RetrievingElements, null!, view.Data!.IncludeLinkedModels ? NoRetrievedLinkedElementsMessage : NoRetrievedElementsMessage };

        // Add appends the filtered items, Remove takes them out, and any other value refills the
        // list. Each list service call is given GetFilteredElementItems as the function that
        // produces the items.
        switch (listInteraction)
        {
            case ListInteraction.Add:
                listService?.AddItemsToListByFunction(progressUpdate, () => GetFilteredElementItems(listService), true, null!, ListLevel.None, ListLevel.One, true, true);
                break;
            case ListInteraction.Remove:
                listService?.RemoveItemsFromListByFunction(progressUpdate, () => GetFilteredElementItems(listService), true, null!, false, ListLevel.One, false);
                break;
            default:
                listService?.FillListByFunction(progressUpdate, () => GetFilteredElementItems(listService), false, null!, ListLevel.None, false);
                break;
        }

        // After the list changes, IDs and a tooltip label are prepared for the next main control.
        // That control is checked as a creation view first, then an edition view, then a solids
        // view.
        var toolTipType = string.Empty;
        if (view.NextMainControl is ICreationView<T> cView)
        {
            view.Data.IdsToSend = ItemsTransferUtils<T>.GetIdsToSendToLoadedFeatureAndProperToolTip(listData.ListedItems, cView, view.Data.IncludeLinkedModels);
            toolTipType = cView.Data.Creation.GetLabel().ToUpper() + "/" + cView.Data.SourceElements.GetLabel().ToUpper();
        }
        else if (view.NextMainControl is IEditionView<T> eView)
        {
            view.Data.IdsToSend = ItemsTransferUtils<T>.GetIdsToSendToLoadedFeatureAndProperToolTip(listData.ListedItems, eView, view.Data.IncludeLinkedModels);
            toolTipType = eView.Data.SourceElements.GetEditionLabel().ToUpper() + "/" + eView.Data.Edition.GetLabel().ToUpper();
        }
        else if (view.NextMainControl is ISolidsView<T> sView)
        {
            view.Data.IdsToSend = ItemsTransferUtils<T>.GetIdsToSendToLoadedFeatureAndProperToolTip(listData.ListedItems, sView, view.Data.IncludeLinkedModels);
            toolTipType = "SOLIDS";
        }

        // When no next control matches, toolTipType stays empty and the tooltip is cleared. Labels
        // such as "SOLIDS" (six characters) or the "X/Y" pairs pass the length check.
        if (toolTipType?.Length > 3)
        {
            view.Data.SendItemsToolTip = $"{ToolTipStrings.ToolTipPart_SendItemsToDestinationTitle} {toolTipType}\n{ToolTipStrings.ToolTipPart_SendItemsToDestinationDescription}";
        }
        else
        {
            view.Data.SendItemsToolTip = null;
        }
    }

    /// <summary>
    /// Represents the send functionality from filtering into the loaded main control.
    /// </summary>
    public void SendELementsToLoadedFeature()
    {
        // Sends the checked listed items, the stored IDs and the current interaction, using
        // Direction.Left, to whichever view type matches. If none matches, nothing is sent.
        if (view.NextMainControl is ICreationView<T> cView)
        {
            ItemsTransferUtils<T>.SendItemsToLoadedFeature(view.Data!.ListInteraction, listData.CheckedListedItems, view.Data.IdsToSend, cView, Direction.Left);
        }
        else if (view.NextMainControl is IEditionView<T> eView)
        {
            ItemsTransferUtils<T>.SendItemsToLoadedFeature(view.Data!.ListInteraction, listData.CheckedListedItems, view.Data.IdsToSend, eView, Direction.Left);
        }
        else if (view.NextMainControl is ISolidsView<T> sView)
        {
            ItemsTransferUtils<T>.SendItemsToLoadedFeature(view.Data!.ListInteraction, listData.CheckedListedItems, view.Data.IdsToSend, sView, Direction.Left);
        }
    }

    /// <summary>
    /// Gets the pre-filtered elements by the current entered data.
    /// </summary>
    /// <returns>The pre-filtered elements by the current entered data.</returns>
    private ObservableCollection<T> GetPreFilteredItems()
    {
        var categoryElements = new ObservableCollection<T>();

        // Only the most specific level that has rows is used: types first, then families, then
        // categories. Items from that level's rows are concatenated in row order.
        if (view.Data.TypeItems?.Count > 0)
        {
            foreach (var typeItem in view.Data.TypeItems)
            {
                categoryElements.AddRange(typeItem.ItemsOfSelectedType!);
            }
        }
        else if (view.Data.FamilyItems?.Count > 0)
        {
            foreach (var familyItem in view.Data.FamilyItems!)
            {
                categoryElements.AddRange(familyItem.ItemsOfSelectedFamily!);
            }
        }
        else
        {
            foreach (var categoryItem in view.Data.CategoryItems!)
            {
                categoryElements.AddRange(categoryItem.ItemsOfSelectedCategory!);
            }
        }

        return categoryElements;
    }

    /// <summary>
    /// Produces the items for the list service calls in RetrieveElements. The progress total is set
    /// to the number of parameter rows.
    /// </summary>
    private ICollection<T> GetFilteredElementItems(ListControlCoreService<T> listService)
    {
        listService.ProgressIncrementUpdate(view.Data?.ParameterItems?.Count ?? 0);
        // Without parameter rows, the freshly computed pre-filtered items are returned as they
        // are.
        if (!(view.Data?.ParameterItems?.Count > 0))
        {
            // BY CATEGORY EXCLUSIVELY PROCESS
            return GetPreFilteredItems();
        }

        // Case of Parameter defined filtering option
        // ------------------------------------------

        // FIRST PARAMETER PROCESS
        var filteredItems = operation.FilterItemsByParameter(preFilteredItems, view.Data?.ParameterItems?.FirstOrDefault(), out var hasInvalidValue);

        // IF SECOND PARAMETER PROCESS EXISTS
        if (view.Data?.ParameterItems?.Count > 1)
        {
            // Rows 1 to n-1 are combined left to right with the running result. A row whose
            // IsOrOperator is false intersects with it, and any other row appends its matches. For
            // rows A, B (AND), C (OR) the result is (A ∩ B) followed by C's matches. Every row is
            // filtered against the stored preFilteredItems.
            for (var j = 0; j < view.Data?.ParameterItems.Count - 1; j++)
            {
                // IF ADDITIONAL PARAMETER PROCESS EXISTS
                if (view.Data?.ParameterItems[j + 1] != null && view.Data?.ParameterItems[j + 1]?.IsOrOperator == false)
                {
                    // Intersect compares elements with T's default equality and builds a new
                    // collection.
                    filteredItems = new ObservableCollection<T>(filteredItems.Intersect(operation.FilterItemsByParameter(preFilteredItems, view.Data?.ParameterItems[j + 1], out hasInvalidValue)));
                }
                else
                {
                    if (view.Data?.ParameterItems[j + 1] != null)
                    {
                        filteredItems.AddRange(operation.FilterItemsByParameter(preFilteredItems, view.Data?.ParameterItems[j + 1], out hasInvalidValue));
                    }
                }

                // Progress advances by one for each additional parameter row.
                listService.ProgressIncrement(1);
            }
        }

        // When the operation reports an invalid value, a message goes to the list service and an
        // empty collection is returned instead of a partial result.
        if (hasInvalidValue)
        {
            listService.UpdateIncomingMessage(MessageStrings.InvalidNumericParameterValue, DialogType.None);
            return new ObservableCollection<T>();
        }

        // Duplicates are removed by IdValue, keeping the first occurrence. OR rows can append the
        // same element more than once.
        return new ObservableCollection<T>(filteredItems.GroupBy(eI => eI.IdValue).Select(g => g.FirstOrDefault()!));
    }

    #endregion
}
