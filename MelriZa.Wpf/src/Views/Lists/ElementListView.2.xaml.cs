/*
 * A WPF list view of ElementItem rows that implements IView and sizes its grid columns to fit. The
 * constructor sets up data, the core service and resources before InitializeComponent, then links
 * the generated ItemsTreeList as TreeList and binds the view to itself. Resizing the list
 * recomputes the four column widths from fixed weights. Context-menu handlers pass an ElementItem
 * property name to the service to copy that value.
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
    /// Interaction logic for ElementListView.xaml
    /// </summary>
    public partial class ElementListView : ListControlBase<ElementItem>, IView
    {
        /// <summary>
        /// The explicit IView members forward to the inherited WPF MinWidth, MinHeight and
        /// FindName.
        /// </summary>
        double IView.MinWidth { get => MinWidth; set => MinWidth = value; }
        double IView.MinHeight { get => MinHeight; set => MinHeight = value; }

        object IView.FindName(string uIElement) => FindName(uIElement);

        public ElementListView(IApp app, IListOwnerView listOwnerControl, bool showItemNumbers, ListLevel listLevel = ListLevel.L0) : base(app, listOwnerControl)
        {
            InitializeBaseDependencies(app);
            Data = new ListControlData<ElementItem> { ShowItemNumbers = showItemNumbers };
            Service = new ListControlCoreService<ElementItem>(this, app.VisualizationService);
            SetResources(null);
            InitializeComponent();
            // ItemsTreeList is set by InitializeComponent, so this must come after it.
            TreeList = ItemsTreeList;
            TreeList.Level = listLevel;
            // The XAML bindings resolve against this view's own properties.
            DataContext = this;
        }

        /// <summary>
        /// The first column stays at 25; the rest of the width, less the scrollbar width, is split
        /// 2:5:5. For example, with a width of 1000 and a scrollbar width of 17, 958 remains,
        /// giving about 159.7, 399.2 and 399.2. The GridView needs at least four columns.
        /// </summary>
        private void ItemsTreeList_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            if (!(sender is System.Windows.Controls.ListView list)) return;
            if (!(list.View is System.Windows.Controls.GridView gridView)) return;
            if (list == null || list.ActualWidth <= 0) return;

            double wLevel = 25;
            double wType = 2;
            double wVisibility = 5;
            double wElement = 5;

            double totalWidth = (list?.ActualWidth ?? 1) - SystemParameters.VerticalScrollBarWidth - wLevel;
            double totalWeight = wType + wVisibility + wElement;

            gridView.Columns[0].Width = wLevel;
            gridView.Columns[1].Width = totalWidth * (wType / totalWeight);
            gridView.Columns[2].Width = totalWidth * (wVisibility / totalWeight);
            gridView.Columns[3].Width = totalWidth * (wElement / totalWeight);
        }

        /// <summary>
        /// Service?. makes these handlers do nothing while Service is null.
        /// </summary>
        private void CopyIdMenuItem_Click(object sender, RoutedEventArgs e) => Service?.CopyPropertyValue(nameof(ElementItem.IdValue));
        private void CopyFamilyNameMenuItem_Click(object sender, RoutedEventArgs e) => Service?.CopyPropertyValue(nameof(ElementItem.FamilyName));
        private void CopyNameMenuItem_Click(object sender, RoutedEventArgs e) => Service?.CopyPropertyValue(nameof(ElementItem.Name));
    }
}
