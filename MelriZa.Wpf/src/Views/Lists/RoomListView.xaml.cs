/*
 * Shows rooms in a tree list with a frozen companion list, and lets the user edit numeric
 * parameters that can be tied to global values. A locking button or a combo box pushes a
 * double-valued parameter to the parameters manager and, when it is global, copies the global
 * value back into its text. A popup of global parameter options is opened beside a clicked button
 * and takes that button's data as its own. Column widths are recomputed from fixed proportions
 * whenever the list resizes. Context menu items copy a named property value through the list
 * service.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using MelriZa.CustomControls.Buttons;
using MelriZa.CustomControls.TreeList;

using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Interfaces.UI;

using MelriZa.Enums;
using MelriZa.Extensions;
using MelriZa.Model.Dtos.UI;
using MelriZa.Model.Tree.Items;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Services.Lists;

namespace MelriZa.Views.Lists
{
    public partial class RoomListView : ListControlWithFrozenBase<RoomItem>, IListControl<RoomItem>
    {
        public RoomListView(
           IApp app,
           IListOwnerView listOwnerControl,
           bool showItemNumbers,
           ListLevel listLevel = ListLevel.Zero)
           : base(app, listOwnerControl)
        {
            InitializeBaseDependencies(app);

            Data = new ListControlData<RoomItem>
            {
                ShowItemNumbers = showItemNumbers,
            };

            // The service is given this list control and the app's visualization service.
            Service = new ListControlCoreService<RoomItem>(this, app.VisualizationService);

            SetResources();

            InitializeComponent();

            // The named tree lists exist only after InitializeComponent, so they are assigned
            // afterwards; the main list takes the requested level.
            TreeList = ItemsTreeList;
            TreeList.Level = listLevel;
            FrozenTreeList = FrozenItemsTreeList;

            // Bindings resolve against this control itself, unlike views that bind to a data
            // object.
            DataContext = this;
        }

        // <Methods>
        public void UpdateNumericParameterValue<T>(ParameterData<T> parameterData)
        {
            // The parameter data is handed to the parameters manager first, then, only when it is
            // marked global, its displayed value is replaced by the string form of its global
            // value.
            App?.ParametersManager.SeGlobalParameterData<T>(parameterData);

            if (parameterData?.IsGlobal == true)
            {
                parameterData.SetValueAsString(parameterData.GlobalValue?.ToString());
            }

        }

        private void SetDataContextOfLengthGlobalParameterPopup(Popup popup)
        {
            if (popup.PlacementTarget is VectorButton vectorButton)
            {
                // The popup shares the data of the vector button it is placed on; any other
                // placement target leaves its data context unchanged.
                LengthGlobalParameterOptionsPopup.DataContext = vectorButton.DataContext;
            }
        }

        private void UpdateParameterValue(FrameworkElement element)
        {
            // Only ParameterData<double> is handled; elements bound to any other type are ignored.
            if (element.DataContext is ParameterData<double> parameterData)
            {
                UpdateNumericParameterValue(parameterData);
            }
        }
        // </Methods>


        // <EventHandlers>

        private void ShowLengthGlobalParameterOptions_Click(object sender, RoutedEventArgs e)
        {
            LengthGlobalParameterOptionsPopup.PlacementTarget = sender as FrameworkElement;
            // Each click toggles the popup open or closed, then rebinds it to the clicked button's
            // data.
            LengthGlobalParameterOptionsPopup.IsOpen = !LengthGlobalParameterOptionsPopup.IsOpen;
            SetDataContextOfLengthGlobalParameterPopup(LengthGlobalParameterOptionsPopup);
        }

        private void GlobalParameterLockingButton_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                UpdateParameterValue(element);  // Update the parameter value when the locking button is checked
            }
        }

        private void GlobalParameterComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                UpdateParameterValue(element); // Update the parameter value when the combobox selection changed to make live Revit model changes
            }
        }

        private void ItemsTreeList_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // It's assumed sender is a ListView with a GridView as its view
            if (!(sender is ListView listView && listView.View is GridView gridView) || !(listView.ActualWidth > 0)) return;

            // Preferred proportions for each column
            double[] preferredProportions = { 5, 2.5, 5, 2.5, 2.5, 5, 2.5, 2.5, 5, 2.5, 2.5, 5, 2.5, 2.5 }; // Note: Ensure the size of this array matches the number of columns

            double totalWidth = listView?.ActualWidth - SystemParameters.VerticalScrollBarWidth ?? 1; // 5 borders

            double totalPreferredProportion = preferredProportions?.Sum() ?? 1;  // Avoid division by 0

            // The 14 weights sum to 47.5. With ActualWidth 517 and a 17 wide scroll bar,
            // totalWidth is 500 and this becomes 2 * 495 = 990.
            double adjustedTotalWidth = 2 * (totalWidth - 5);

            // Set the width for each column based on the preferred proportions
            for (int i = 0; i < preferredProportions.Length; i++)
            {
                // Each column gets its share of the adjusted width: in the example, a weight 5
                // column is 990 * 5 / 47.5 ≈ 104.2 and a weight 2.5 column ≈ 52.1.
                gridView.Columns[i].Width = adjustedTotalWidth * (preferredProportions[i] / totalPreferredProportion);
            }
        }

        private void CopyIdMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Each menu item passes the name of the property whose value should be copied.
            Service?.CopyPropertyValue("IdValue");
        }

        private void CopyFamilyNameMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.CopyPropertyValue("FamilyName");
        }

        private void CopyNameMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.CopyPropertyValue("Name");
        }
        // </EventHandlers>
    }
}
