/*
 * Sets up a four-column element list (check box, id, family name, name) on top of the shared list
 * base, and sizes the columns from the control's width. The constructor wires the base
 * dependencies, list data and a core service before loading the XAML. It then binds the view to
 * itself. Context-menu handlers forward a property name to that service, which performs the copy.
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
    /// Interaction logic for ElementListView.xaml
    /// </summary>
    public partial class ElementListView : ListControlBase<ElementItem>
    {

        #region Constructors etc
        /// <summary>
        /// The list level defaults to ListLevel.Zero and is applied to the tree list only after the
        /// XAML has been loaded.
        /// </summary>
        public ElementListView(IApp app, IListOwnerView listOwnerControl, 
            bool showItemNumbers, ListLevel listLevel = ListLevel.Zero) : base(app, listOwnerControl)
        {

            // Initialize Base dependencies
            InitializeBaseDependencies(app);

            // Item numbering is fixed here from the constructor argument; nothing else in this
            // view changes it afterwards.
            Data = new() { ShowItemNumbers = showItemNumbers };

            // Initialize core service
            Service = new ListControlCoreService<ElementItem>(this, app.VisualizationService);

            // Use the base class method
            SetResources(null);

            InitializeComponent();
            // ItemsTreeList is the named element that InitializeComponent creates, so this
            // assignment has to come after that call.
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
            // Skips resizing until the sender is a ListView with a GridView and has a positive
            // laid-out width.
            if (gridView == null || listView == null || listView.ActualWidth <= 0) return;

            // Define fixed column widths
            double checkBoxWidth = 25;

            // Define column ratios
            double idRatio = 2;
            double familyNameRatio = 5;
            double nameRatio = 5;
            const double scrollBarPadding = 0;

            // The check-box column and the system vertical scroll bar width are removed first; for
            // example 800 - 17 - 25 = 758 when the scroll bar is 17 wide.
            double availableSpace = listView?.ActualWidth - SystemParameters.VerticalScrollBarWidth - checkBoxWidth ?? 1;
            // Ratios total 12 because the padding is zero.
            double totalRatio = idRatio + familyNameRatio + nameRatio + scrollBarPadding;
            // Apply widths to the columns
            gridView.Columns[0].Width = checkBoxWidth;
            // With 758 available, id gets 758 × 2/12 ≈ 126.3 and each name column gets 758 × 5/12
            // ≈ 315.8, so the three columns together fill the space.
            gridView.Columns[1].Width = availableSpace * (idRatio / totalRatio);
            gridView.Columns[2].Width = availableSpace * (familyNameRatio / totalRatio);
            gridView.Columns[3].Width = availableSpace * (nameRatio / totalRatio);
        }

        private void CopyIdMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // nameof keeps the string in step with the property; if Service is null, the click
            // does nothing.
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

        #endregion Event Handlers

    }
}
