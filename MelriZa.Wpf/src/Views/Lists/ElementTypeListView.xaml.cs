/*
 * Shows element types in four columns (check box, family name, name, count). It gives the name
 * column the widest share of the width. Construction follows the same order as the element list:
 * base dependencies, data, core service, resources, XAML load, tree level, then DataContext. Each
 * context-menu handler passes one ElementItem property name to the core service to copy. The copy
 * items cover the id, family name, name and element count.
 */
using System.Windows;
using System.Windows.Controls;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Enums;
using MelriZa.Model.Dtos.UI;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Lists;

namespace MelriZa.Views.Lists
{
    /// <summary>
    /// Interaction logic for ElementTypeListView.xaml
    /// </summary>
    public partial class ElementTypeListView : ListControlBase<ElementItem>
    {

        #region Constructors etc
        /// <summary>
        /// listLevel is stored on the tree list once InitializeComponent has produced
        /// ItemsTreeList.
        /// </summary>
        public ElementTypeListView(IApp app, IListOwnerView listOwnerControl, 
            bool showItemNumbers, ListLevel listLevel = ListLevel.Zero) : base(app, listOwnerControl)
        {

            // Initialize Base dependencies
            InitializeBaseDependencies(app);

            // ShowItemNumbers comes straight from the caller and decides whether items are
            // numbered.
            Data = new() { ShowItemNumbers = showItemNumbers };

            // Initialize core service
            Service = new ListControlCoreService<ElementItem>(this, app.VisualizationService);

            // Use the base class method
            SetResources(null);

            InitializeComponent();
            // This must follow InitializeComponent, because ItemsTreeList does not exist before
            // the XAML is loaded.
            TreeList = this.ItemsTreeList;
            this.TreeList.Level = listLevel;

            // Set DataContext
            DataContext = this;
        }

        #endregion Constructors etc

        #region Event Handlers

        private void ItemsTreeList_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Get the ListView
            var listView = sender as ListView;

            // Get the GridView
            var gridView = listView?.View as GridView;
            // Returns early when the sender is not a ListView with a GridView, or before it has a
            // positive width.
            if (gridView == null || listView == null || listView.ActualWidth <= 0) return;

            // Define fixed column widths
            double checkBoxWidth = 25;

            // Define column ratios
            double familyNameRatio = 3;
            // This evaluates to 7.4, so the name column gets roughly 2.5 times the family-name
            // share.
            double nameRatio = 10-2.6;
            double countRatio = 1.5;
            const double scrollBarPadding = 0;

            // Space left for the ratio columns is the width minus the scroll bar and the 25-wide
            // check box; for example 800 - 17 - 25 = 758.
            double availableSpace = listView?.ActualWidth - SystemParameters.VerticalScrollBarWidth - checkBoxWidth ?? 1;
            // 3 + 7.4 + 1.5 + 0 gives 11.9.
            double totalRatio = familyNameRatio + nameRatio + countRatio + scrollBarPadding;
            // Apply widths to the columns
            gridView.Columns[0].Width = checkBoxWidth;
            // Tracing 758: family name ≈ 191.1, name ≈ 471.4 and count ≈ 95.5, which add back up
            // to 758.
            gridView.Columns[1].Width = availableSpace * (familyNameRatio / totalRatio);
            gridView.Columns[2].Width = availableSpace * (nameRatio / totalRatio);
            gridView.Columns[3].Width = availableSpace * (countRatio / totalRatio);
        }

        private void CopyIdMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.CopyPropertyValue(nameof(ElementItem.IdValue));
        }

        private void CopyFamilyNameMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.CopyPropertyValue(nameof(ElementItem.FamilyName));
        }

        private void CopyNameMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.CopyPropertyValue(nameof(ElementItem.Name));
        }

        private void CopyElementsCountMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Passes the ElementsCount property name through nameof; nothing happens while Service
            // is null.
            Service?.CopyPropertyValue(nameof(ElementItem.ElementsCount));
        }

        #endregion Event Handlers

    }
}
