/*
 * Hosts the creation feature. The constructor builds the element list, the data object and the
 * core service, places the list and the vertical visualization tools into XAML slots, registers
 * the view in the features storage and binds it to the data. Choosing a creation resets the
 * source-element picker and reloads its options. Choosing a source element makes the service
 * rebuild the listing and operation components, which are then shown in their slots and refreshed
 * whenever the list changes.
 */
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using System.Windows;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Services.Features;
using MelriZa.Abstractions.Interfaces.UI;
using System.Windows.Controls;
using MelriZa.Views.Tools;
using MelriZa.Views.Lists;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Tree.Items;
using MelriZa.Enums;

namespace MelriZa.Views.Features
{
    /// <summary>
    /// Interaction logic for CreationView.xaml
    /// </summary>
    public partial class CreationView : MainOneListOwnerControlBase<ElementItem>, ICreationView<ElementItem>
    {
        public CreationView(IApp app, string viewTitle = "Creation") : base(app, viewTitle)
        {
            MainContainerType = MainContainerType.Features;

            InitializeBaseDependencies(app);

            ListControl = new ElementListView(App, this, showItemNumbers: false);

            Data = new CreationData();

            Service = new CreationViewCoreService<ElementItem>(App, this);

            // Initial values are set before InitializeComponent, so they are already in place when
            // the XAML is loaded and its bindings first resolve.
            Service.SetInitialValues();

            SetResources();
            InitializeComponent();

            // The slots are named XAML elements that exist only after InitializeComponent, so
            // filling them has to follow it.
            ItemsListSlot.Content = ListControl;

            App?.StateManager?.FeaturesStorage?.AddInstance(this);

            VisualizationToolsView = new VisualizationToolsVertView(app, this);

            VisualToolsSlot.Content = VisualizationToolsView;

            // This is set last because the XAML bindings resolve against Data, not against the
            // view itself.
            DataContext = Data;
        }

        public override IMainControlData GetData()
        {
            return Data;
        }

        public override IMainControlCoreService GetService()
        {
            return Service;
        }

        /// <summary>
        /// The listControl argument is not used; each component that is present is refreshed.
        /// </summary>
        public override void ListUpdate(IView listControl)
        {
            ListingComponent?.OnListUpdate();

            OperationComponent?.OnListUpdate();
        }
        #region UI Events

        private void ListGrid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A NewValue that is not a bool is handled like false.
            if (e.NewValue is bool isVisibile && isVisibile)
            {
                ParentGrid.VerticalAlignment = VerticalAlignment.Stretch;
                ParentGrid.Margin = new Thickness(0);
            }
            else
            {
                ParentGrid.VerticalAlignment = VerticalAlignment.Center;
                ParentGrid.Margin = new Thickness(0, 0, 0, 40);
            }
        }

        private void CreationComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When the index was not already 0, this raises
            // SourceElementsComboBox_SelectionChanged, which rebuilds the components, before the
            // available source elements are reloaded.
            SourceElementsComboBox.SelectedIndex = 0;
            Service?.SetAvailableSourceElements();
        }
        private void SourceElementsComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Service?.SetComponents();

            // A null component leaves whatever the slot showed before.
            if (ListingComponent != null)
                ListingComponentSlot.Content = ListingComponent;

            if (OperationComponent != null)
                OperationComponentSlot.Content = OperationComponent;
        }
        #endregion

        double IView.MinWidth { get => MinWidth; set => MinWidth = value; }
        double IView.MinHeight { get => MinHeight; set => MinHeight = value; }
        object IView.FindName(string uIElement) => FindName(uIElement);
    }
}
