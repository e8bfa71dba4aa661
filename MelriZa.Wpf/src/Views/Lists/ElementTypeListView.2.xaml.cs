/*
 * A WPF list view of ElementItem rows for element types, built the same way as the element list:
 * data, core service and resources are set before InitializeComponent, then ItemsTreeList becomes
 * TreeList and the view is its own DataContext. On resize, a fixed first column is kept and the
 * remaining width is split among three columns by weight. Context-menu handlers copy an item
 * property by name through the service, including the elements count.
 */
using System.Windows;
using System.Windows.Controls;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Model.Dtos.UI;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Lists;
using MelriZa.Enums;

namespace MelriZa.Views.Lists
{
    /// <summary>
    /// Interaction logic for ElementTypeListView.xaml
    /// </summary>
    public partial class ElementTypeListView : ListControlBase<ElementItem>, IView
    {
        /// <summary>
        /// The explicit IView members forward to the inherited WPF MinWidth, MinHeight and
        /// FindName.
        /// </summary>
        double IView.MinWidth { get => MinWidth; set => MinWidth = value; }
        double IView.MinHeight { get => MinHeight; set => MinHeight = value; }

        object IView.FindName(string uIElement) => FindName(uIElement);

        public ElementTypeListView(IApp app, IListOwnerView listOwnerControl, bool showItemNumbers, ListLevel listLevel = ListLevel.L0) : base(app, listOwnerControl)
        {
            InitializeBaseDependencies(app);
            Data = new ListControlData<ElementItem> { ShowItemNumbers = showItemNumbers };
            Service = new ListControlCoreService<ElementItem>(this, app.VisualizationService);
            SetResources(null);
            InitializeComponent();
            // This must follow InitializeComponent, which creates ItemsTreeList.
            TreeList = ItemsTreeList;
            TreeList.Level = listLevel;
            DataContext = this;
        }

        /// <summary>
        /// The first column keeps 25; what remains after the scrollbar is split 3:7.4:1.5, which
        /// totals 11.9. For example, a width of 1000 with a scrollbar width of 17 leaves 958,
        /// giving about 241.5, 595.7 and 120.8. The GridView needs four columns.
        /// </summary>
        private void ItemsTreeList_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            if (!(sender is System.Windows.Controls.ListView list)) return;
            if (!(list.View is System.Windows.Controls.GridView gridView)) return;
            if (list == null || list.ActualWidth <= 0) return;

            double wLevel = 25;
            double wType = 3;
            double wVisibility = 7.4;
            double wElement = 1.5;

            double totalWidth = (list?.ActualWidth ?? 1) - SystemParameters.VerticalScrollBarWidth - wLevel;
            double totalWeight = wType + wVisibility + wElement;

            gridView.Columns[0].Width = wLevel;
            gridView.Columns[1].Width = totalWidth * (wType / totalWeight);
            gridView.Columns[2].Width = totalWidth * (wVisibility / totalWeight);
            gridView.Columns[3].Width = totalWidth * (wElement / totalWeight);
        }

        private void CopyIdMenuItem_Click(object sender, RoutedEventArgs e) => Service?.CopyPropertyValue(nameof(ElementItem.IdValue));
        private void CopyFamilyNameMenuItem_Click(object sender, RoutedEventArgs e) => Service?.CopyPropertyValue(nameof(ElementItem.FamilyName));
        private void CopyNameMenuItem_Click(object sender, RoutedEventArgs e) => Service?.CopyPropertyValue(nameof(ElementItem.Name));
        /// <summary>
        /// The property name comes from nameof, so renaming ElementsCount keeps this call in step;
        /// it does nothing while Service is null.
        /// </summary>
        private void CopyElementsCountMenuItem_Click(object sender, RoutedEventArgs e) => Service?.CopyPropertyValue(nameof(ElementItem.ElementsCount));
    }
}
