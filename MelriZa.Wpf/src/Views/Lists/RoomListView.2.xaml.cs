/*
 * Shows rooms in a tree list with a frozen companion list and adds room-specific behavior to the
 * shared list base. After InitializeComponent, the constructor hands the named tree lists to the
 * base and binds the XAML to the view itself. A popup of global length-parameter options opens
 * beside the clicked button and takes that button's parameter as its DataContext. Checking a
 * locking button or picking from a combo box pushes the parameter to the parameters manager and,
 * when the parameter is global, copies the global value back as text. Column widths are recomputed
 * on every resize, and the context-menu items copy room properties.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.CustomControls.Buttons;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Model.Dtos.UI;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Lists;
using MelriZa.CustomControls.TreeList;
using MelriZa.Converters;
using MelriZa.Model.Dtos.Storage.GeometricObjectSupport;
using MelriZa.Extensions;
using MelriZa.Python;
using System.Windows.Media.Animation;
using MelriZa.Model.Tree.Items.GeometricObjectSupport;
using MelriZa.Enums;

namespace MelriZa.Views.Lists
{
    /// <summary>
    /// Lógica interna para RoomListView.xaml
    /// </summary>
    public partial class RoomListView : ListControlWithFrozenBase<RoomItem>, IListControl<RoomItem>
    {
        public RoomListView(IApp app, IListOwnerView listOwnerControl, bool showItemNumbers, ListLevel listLevel = default) : base(app, listOwnerControl)
        {
            InitializeBaseDependencies(app);

            Data = new ListControlData<RoomItem>
            {
                ShowItemNumbers = showItemNumbers
            };

            Service = new ListControlCoreService<RoomItem>(this);

            SetResources();
            InitializeComponent();

            // The tree lists are named XAML elements, so they can only be handed to the base after
            // InitializeComponent.
            TreeList = ItemsTreeList;
            // A listLevel that is left out gives the tree list default(ListLevel).
            TreeList.Level = listLevel;
            FrozenTreeList = FrozenItemsTreeList;

            // Unlike the feature views, the DataContext here is the view itself, not its data
            // object.
            DataContext = this;
        }
        /// <summary>
        /// Refreshes the value and associated UI elements of a global numeric parameter.
        /// </summary>
        /// <param name="parameterData">The parameter data containing the value to refresh.</param>
        /// <typeparam name="T">The numeric type of the parameter (e.g., int, double).</typeparam>
        public void UpdateNumericParameterValue<T>(ParameterData<T> parameterData)
        {
            // The manager is called first, even for a null parameterData. The text refresh below
            // reads IsGlobal and GlobalValue as they stand after this call.
            App?.ParametersManager.SeGlobalParameterData(parameterData);

            // A null GlobalValue passes null to SetValueAsString.
            if (parameterData?.IsGlobal == true)
                parameterData.SetValueAsString(parameterData.GlobalValue?.ToString());
        }

        /// <summary>
        /// Sets the DataContext of the length global parameter values Popup
        /// </summary>
        /// <param name="popup">The popup that holds the options</param>
        private void SetDataContextOfLengthGlobalParameterPopup(Popup popup)
        {
            // Only a VectorButton target supplies a DataContext; any other target, or none, leaves
            // the popup's previous DataContext in place. The argument is read only for its target,
            // and the assignment always goes to LengthGlobalParameterOptionsPopup.
            if (popup.PlacementTarget is VectorButton lockingButton)
                LengthGlobalParameterOptionsPopup.DataContext = lockingButton.DataContext;
        }

        private void UpdateParameterValue(FrameworkElement element)
        {
            // Only double parameters are handled; any other DataContext is ignored.
            if (element.DataContext is ParameterData<double> lenghtParameterData)
                UpdateNumericParameterValue(lenghtParameterData);
        }

        #region UI Events

        private void ShowLengthGlobalParameterOptions_Click(object sender, RoutedEventArgs e)
        {
            // This is set before the DataContext step below, which reads the target to find the
            // button's parameter. A sender that is not a FrameworkElement clears the target.
            LengthGlobalParameterOptionsPopup.PlacementTarget = sender as FrameworkElement;

            // This toggles the popup, so a click while it is open closes it, even when the click
            // comes from another button.
            LengthGlobalParameterOptionsPopup.IsOpen = !LengthGlobalParameterOptionsPopup.IsOpen;

            SetDataContextOfLengthGlobalParameterPopup(LengthGlobalParameterOptionsPopup);
        }

        private void GlobalParameterLockingButton_Checked(object sender, RoutedEventArgs e)
        {
            // Checking the button reapplies the parameter bound to it; unchecking raises no call
            // here.
            if (sender is FrameworkElement lockingButton)
                UpdateParameterValue(lockingButton);
        }

        private void GlobalParameterComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A new selection reapplies the parameter bound to the combo box.
            if (sender is FrameworkElement comboBox)
                UpdateParameterValue(comboBox);
        }
        private void ItemsTreeList_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Nothing is resized until the list has a positive ActualWidth and uses a GridView.
            if (sender is ListView listView
                && listView.View is GridView gridView
                && listView.ActualWidth > 0)
            {
                // This amount is subtracted from the list width together with the vertical
                // scrollbar width.
                double absoluteMargin = 5;

                // Width Ratios
                double idColumnWidthRatio = 5;
                double familyNameColumnWidthRatio = 2.5;
                double nameColumnWidthRatio = 5;
                double unitColumnWidthRatio = 2.5;
                double areaColumnWidthRatio = 2.5;
                double gap1ColumnWidthRatio = 5;
                double perimeterColumnWidthRatio = 2.5;
                double lengthColumnWidthRatio = 2.5;
                double wallsColumnWidthRatio = 5;
                double floorColumnWidthRatio = 2.5;
                double ceilingColumnWidthRatio = 2.5;
                double gap2ColumnWidthRatio = 5;
                // Right side (X2 proportion)
                double finishMaterialColumnWidthRatio = 2.5;
                double levelColumnWidthRatio = 2.5;

                double rightDoubledSideMultiplier = 2;

                // The usable width is doubled. For example, an ActualWidth of 500 with a 17-pixel
                // scrollbar gives 2 * (500 - 17 - 5) = 956.
                double availableWidth = rightDoubledSideMultiplier * (listView?.ActualWidth - SystemParameters.VerticalScrollBarWidth - absoluteMargin) ?? 1;

                // Eleven ratios are summed, to 37.5. The id, finish material and level ratios are
                // left out, so those three widths come on top of the share the other eleven
                // divide.
                double ratiosSum = familyNameColumnWidthRatio
                    + nameColumnWidthRatio
                    + unitColumnWidthRatio
                    + areaColumnWidthRatio
                    + gap1ColumnWidthRatio
                    + perimeterColumnWidthRatio
                    + lengthColumnWidthRatio
                    + wallsColumnWidthRatio
                    + floorColumnWidthRatio
                    + ceilingColumnWidthRatio
                    + gap2ColumnWidthRatio;

                // Each column gets availableWidth times its ratio over 37.5; with 956, a ratio of
                // 5 gives about 127.5 and a ratio of 2.5 about 63.7. Columns are addressed by
                // index, so the GridView needs at least 14 columns in this order.
                gridView.Columns[0].Width = availableWidth * (idColumnWidthRatio / ratiosSum);
                gridView.Columns[1].Width = availableWidth * (familyNameColumnWidthRatio / ratiosSum);
                gridView.Columns[2].Width = availableWidth * (nameColumnWidthRatio / ratiosSum);
                gridView.Columns[3].Width = availableWidth * (unitColumnWidthRatio / ratiosSum);
                gridView.Columns[4].Width = availableWidth * (areaColumnWidthRatio / ratiosSum);
                gridView.Columns[5].Width = availableWidth * (gap1ColumnWidthRatio / ratiosSum);
                gridView.Columns[6].Width = availableWidth * (perimeterColumnWidthRatio / ratiosSum);
                gridView.Columns[7].Width = availableWidth * (lengthColumnWidthRatio / ratiosSum);
                gridView.Columns[8].Width = availableWidth * (wallsColumnWidthRatio / ratiosSum);
                gridView.Columns[9].Width = availableWidth * (floorColumnWidthRatio / ratiosSum);
                gridView.Columns[10].Width = availableWidth * (ceilingColumnWidthRatio / ratiosSum);
                gridView.Columns[11].Width = availableWidth * (gap2ColumnWidthRatio / ratiosSum);
                // At 956, finish material and level each get about 63.7, and all fourteen columns
                // together come to about 1211, which is 47.5 / 37.5 of 956.
                gridView.Columns[12].Width = availableWidth * (finishMaterialColumnWidthRatio / ratiosSum);
                gridView.Columns[13].Width = availableWidth * (levelColumnWidthRatio / ratiosSum);
            }
        }
        #endregion

        #region COPY CONTENT MENU ITEMS SPECIFIC BEHAVIOR

        /// <summary>
        /// nameof keeps the copied property name in step with RoomItem if the property is renamed.
        /// </summary>
        private void CopyIdMenuItem_Click(object sender, RoutedEventArgs e) => Service?.CopyPropertyValue(nameof(RoomItem.IdValue));

        private void CopyFamilyNameMenuItem_Click(object sender, RoutedEventArgs e) => Service?.CopyPropertyValue(nameof(RoomItem.FamilyName));

        private void CopyNameMenuItem_Click(object sender, RoutedEventArgs e) => Service?.CopyPropertyValue(nameof(RoomItem.Name));
        #endregion

        /// <summary>
        /// These IView members map onto this control's own MinWidth, MinHeight and FindName.
        /// </summary>
        double IView.MinWidth { get => MinWidth; set => MinWidth = value; }
        double IView.MinHeight { get => MinHeight; set => MinHeight = value; }
        object IView.FindName(string uIElement) => FindName(uIElement);
    }
}
