/*
 * Declares the non-generic commands a list control's service offers: copying item content, setting
 * property values, selecting, expanding and collapsing, checking, sorting, reporting progress and
 * messages, counting operations, and emptying, filtering or changing the level of the list.
 * Callers reach it through IListControl.GetService, so they can drive a list without knowing its
 * item type.
 */
using MelriZa.Enums;
using System.Collections.Generic;

namespace MelriZa.Abstractions.Interfaces.Services.Lists
{
    public interface IListControlService
    {
        void CopyPropertyValue(string propertyName);

        void CopySelectedItemsContent(bool toCSV = false);

        void CopySelectedContentText();

        /// <summary>
        /// Only propertyName and targetedPropertyValue are required. The call defaults to
        /// invertLogic false, ListLevel.One and isRecursive true, the same level and recursion
        /// defaults as SetIsCheckedValueForItemsById.
        /// </summary>
        void SetPropertyValueForListItems(string propertyName, object targetedPropertyValue, bool invertLogic = false,
                                          ListLevel targetedLevel = ListLevel.One, bool isRecursive = true);

        void SetPropertyValueForSelected(object value, string propertyName);

        void SelectAllItems();

        void UnselectItems();

        void ExpandSelectedItems(bool includeChildren);

        void CollapseSelectedItems(bool includeChildren);

        void ExpandChildrenOfSelectedItems(bool includeSelf, bool includeChildrenSubitems);

        void CollapseChildrenOfSelectedItems(bool includeSelf, bool includeChildrenSubitems);

        void ExpandAllItems();

        void CollapseAllItems();

        void SetIsCheckedValueForItemsById(ICollection<string> ids, bool value,
                                           ListLevel targetedLevel = ListLevel.One, bool isRecursive = true);

        void SetIsCheckedValueForSelectedItems(bool value);

        void SetListedCheckAllPropertyValue(bool? value);

        void ToggleIsCheckedValueForSelectedItems(bool invertAllItemsIfNoneSelected = true);

        void ToggleListedCheckAllPropertyValue();

        void Sort(string propertyName);

        /// <summary>
        /// ProgressReset needs a maximum and takes an optional message that defaults to null;
        /// ProgressIncrement defaults to a step of 1.
        /// </summary>
        void ProgressReset(int maxValue, string displayMessage = null);

        void ProgressMaxAddition(int amount);

        void ProgressIncrementUpdate(int additionToMax);

        void ProgressIncrement(int amount = 1);

        string GetIncomingMessage();

        void UpdateIncomingMessage(string newMessage, DialogType dialogType = DialogType.None);

        void SetDialogType(DialogType dialogType);

        int GetOperationsCount();

        void SetOperationsCount(int count);

        void OperationsCountIncrement(int amount = 1);

        void EmptyList(bool fireUpdate = true);

        void FilterListedItems();

        void ChangeListLevel(ListLevel newLevel, bool emptyList = false);
    }
}
