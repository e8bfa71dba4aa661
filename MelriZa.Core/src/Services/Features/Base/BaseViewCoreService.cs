/*
 * Provides shared behaviour for view services: it picks empty-result messages from the
 * visible-only setting, syncs parameter text with the global parameter store, and exports listed
 * items as semicolon-separated text. ExportItemsToCSV chooses a writer from the runtime type of
 * the list data. Each writer builds a StringBuilder holding a header row, one row per item and a
 * TOTAL row. That text goes to App.LocalDataHandler, and any dialog data it returns is shown
 * through App.DialogLauncher. The App instance comes from the RequestingClass base, which receives
 * it in the constructor.
 */
using System;
using System.Linq;
using System.Text;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Services;
using MelriZa.Enums;
using MelriZa.Extensions;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Model.Dtos.UI;
using MelriZa.Model.Tree.Items;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;

namespace MelriZa.Services.Features.Base
{
    /// <summary>
    /// Base for view services: empty-result messages that depend on the visible-only setting,
    /// global parameter sync and CSV export of listed items.
    /// </summary>
    public abstract class BaseViewCoreService : RequestingClass
    {
        internal string NoRetrievedLinkedElementsMessage
        {
            get
            {
                // The setting is read on every access, so a change to LimitToVisible is reflected
                // in the next message without rebuilding the service.
                return App.StateManager.Definitions.LimitToVisible? MessageStrings.NoRetrievedLinkedVisibleElements : MessageStrings.NoRetrievedLinkedElements;
            }
        }

        internal string NoRetrievedElementsMessage
        {
            get
            {
                return App.StateManager.Definitions.LimitToVisible? MessageStrings.NoRetrievedVisibleElements : MessageStrings.NoRetrievedElements;
            }
        }

        public BaseViewCoreService(IApp app) : base(app)
        {
        }

        public void UpdateNumericParameterValue<T>(ParameterData<T> parameterData)
        {
            // The manager is called before the text is rewritten, so the text below reads
            // GlobalValue as it stands after this call.
            App.ParametersManager.SeGlobalParameterData(parameterData);

            // A global parameter shows the global value as its text, replacing whatever the user
            // typed.
            if (parameterData.IsGlobal)
            {
                parameterData.SetValueAsString(parameterData.GlobalValue.ToString());
            }
        }

        /// <summary>
        /// The type checks succeed only when T is exactly ElementItem or RoomItem, because a
        /// generic class such as ListControlData is not covariant.
        /// </summary>
        public void ExportItemsToCSV<T>(ListControlData<T> listData, bool isMultipleWallsMode = false)
            where T : BimListItem<T>, Abstractions.Interfaces.Model.Tree.Generic.IListItem<T>, new()
        {
            StringBuilder csvText = null;
            // Only element and room lists are exported; any other item type leaves csvText null,
            // so nothing is saved and no dialog appears.
            if (listData is ListControlData<ElementItem> elementData)
            {
                csvText = WriteElementItemsDataToCSV(elementData);
            }
            else if (listData is ListControlData<RoomItem> roomData)
            {
                csvText = WriteRoomItemsDataToCSV(roomData, isMultipleWallsMode);
            }

            // A null result from the handler means no dialog is shown.
            var dialogData = csvText != null
                ? App.LocalDataHandler.SaveTextFileInFolderStructure(true, csvText.ToString(), RootFolder.Desktop, false, null, null, false, null)
                : null;

            if (dialogData != null)
            {
                App.DialogLauncher.ShowOkDialog(dialogData.Message, dialogData.DialogType);
            }
        }

        #region METHODS FOR EXPORTING DATA
        /// <summary>
        /// An empty or null list gives an empty builder rather than null, so the caller still saves
        /// an empty file. Any exception is swallowed, and the rows written so far are returned.
        /// </summary>
        private StringBuilder WriteElementItemsDataToCSV(ListControlData<ElementItem> listData)
        {
            var csvText = new StringBuilder();

            try
            {
                if (listData.ListedItems?.Count > 0)
                {
                    // Header categories come from the first item and its first child, so all rows
                    // are assumed to share those categories.
                    var parentCategory = listData.ListedItems.FirstOrDefault().ArqerCategory;
                    // FirstOrDefault is safe here because the count check guarantees a first item.
                    // If that item has no children, the child category is None, so there is no
                    // child header and the TOTAL row is the short form.
                    var childCategory = listData.ListedItems.FirstOrDefault().Children?.FirstOrDefault()?.ArqerCategory ?? ArqerCategory.None;

                    // Two empty fields shift the child columns to start after the three parent
                    // columns, e.g. parent in columns 1 to 3 and child in 4 to 6.
                    string emptySeparator = ";;";

                    // Column titles depend on the category, so the same property can have a
                    // different heading for different categories.
                    csvText.Append(ItemProperty.Id.GetContextualPropertyName(parentCategory).ToUpper() + ";" +
                        ItemProperty.FamilyName.GetContextualPropertyName(parentCategory).ToUpper() + ";" +
                        ItemProperty.Name.GetContextualPropertyName(parentCategory).ToUpper());

                    if (childCategory != ArqerCategory.None)
                    {
                        csvText.Append(emptySeparator +
                             ItemProperty.Id.GetContextualPropertyName(childCategory).ToUpper() + ";" +
                          ItemProperty.FamilyName.GetContextualPropertyName(childCategory).ToUpper() + ";" +
                          ItemProperty.Name.GetContextualPropertyName(childCategory).ToUpper());
                    }
                    csvText.AppendLine();

                    int childrenCount = 0;

                    foreach (var item in listData.ListedItems)
                    {
                        csvText.AppendLine(item.ToCSVString());

                        if (item.Children?.Count > 0)
                        {
                            foreach (var child in item.Children)
                            {
                                // Two semicolons plus two more give four empty fields, so each
                                // child's values start in column five. That matches the header,
                                // where the first child title follows "A;B;C;;" and also sits in
                                // column five.
                                csvText.AppendLine(emptySeparator + ";;" + child.ToCSVString());
                            }

                            // A blank line separates each parent with children from the next one.
                            csvText.AppendLine();
                        }

                        // This counts every listed item, children or not, so the first total
                        // equals the number of parents.
                        childrenCount++;
                    }

                    if (childCategory != ArqerCategory.None)
                    {
                        // With children, the row reads the counted parents, two blank cells, then
                        // TOTAL and ListedItemsCount. For example, 4 parents give "TOTAL;4; ;
                        // ;TOTAL;" followed by the list's own count, which is taken from the list
                        // data and not computed here.
                        csvText.AppendLine("TOTAL;" + childrenCount.ToString() + "; ; ;TOTAL;" + listData.ListedItemsCount.ToString());
                    }
                    else
                    {
                        csvText.AppendLine("TOTAL;" + listData.ListedItemsCount.ToString());
                    }
                }
            }
            catch { }

            return csvText;
        }

        /// <summary>
        /// Works like the element writer: an empty list gives an empty builder, and an exception
        /// returns the partial text. The mode flag selects both the header and each row's layout,
        /// so the two always agree.
        /// </summary>
        private StringBuilder WriteRoomItemsDataToCSV(ListControlData<RoomItem> listData, bool isMultipleWallsMode = false)
        {
            var csvText = new StringBuilder();

            try
            {
                if (listData.ListedItems?.Count > 0)
                {
                    // The multiple-walls layout has no thickness column, so it has one column
                    // fewer than the single-wall layout.
                    if (isMultipleWallsMode)
                    {
                        // This header has 14 columns, and the single-wall header has 15. Elevation
                        // and offset titles repeat after floor, ceiling, door and window, so the
                        // same heading appears four times.
                        csvText.AppendLine(UIStrings.Header_Name.ToUpper() + ";" +
                            UIStrings.Header_Finish.ToUpper() + ";" +
                            UIStrings.Header_Floor.ToUpper() + ";" +
                            UIStrings.Header_Elevation.ToUpper() + ";" +
                            UIStrings.Header_Offset.ToUpper() + ";" +
                            UIStrings.Header_Ceiling.ToUpper() + ";" +
                            UIStrings.Header_Elevation.ToUpper() + ";" +
                            UIStrings.Header_Offset.ToUpper() + ";" +
                            UIStrings.Header_Door.ToUpper() + ";" +
                            UIStrings.Header_Elevation.ToUpper() + ";" +
                            UIStrings.Header_Offset.ToUpper() + ";" +
                            UIStrings.Header_Window.ToUpper() + ";" +
                            UIStrings.Header_Elevation.ToUpper() + ";" +
                            UIStrings.Header_Offset.ToUpper());
                    }
                    else
                    {
                        csvText.AppendLine(UIStrings.Header_Name.ToUpper() + ";" +
                            UIStrings.Header_Finish.ToUpper() + ";" +
                            UIStrings.Header_Thickness.ToUpper() + ";" +
                            UIStrings.Header_Floor.ToUpper() + ";" +
                            UIStrings.Header_Elevation.ToUpper() + ";" +
                            UIStrings.Header_Offset.ToUpper() + ";" +
                            UIStrings.Header_Ceiling.ToUpper() + ";" +
                            UIStrings.Header_Elevation.ToUpper() + ";" +
                            UIStrings.Header_Offset.ToUpper() + ";" +
                            UIStrings.Header_Door.ToUpper() + ";" +
                            UIStrings.Header_Elevation.ToUpper() + ";" +
                            UIStrings.Header_Offset.ToUpper() + ";" +
                            UIStrings.Header_Window.ToUpper() + ";" +
                            UIStrings.Header_Elevation.ToUpper() + ";" +
                            UIStrings.Header_Offset.ToUpper());
                    }

                    foreach (var item in listData.ListedItems)
                    {
                        // Each row is built by the item itself with the same mode flag, so its
                        // column count follows the header chosen above.
                        csvText.AppendLine(item.RoomItemToCSVString(isMultipleWallsMode));
                    }

                    // Unlike the element export, there is a single total, taken directly from
                    // ListedItemsCount.
                    csvText.AppendLine("TOTAL;" + listData.ListedItemsCount.ToString());
                }
            }
            catch { }

            return csvText;
        }
        #endregion METHODS FOR EXPORTING DATA
    }
}
