/*
 * Hosts the edition feature and is set up like the creation view: an element list, EditionData and
 * its core service are built, placed in XAML slots, registered with the features storage and
 * bound. Choosing source elements resets the edition picker and reloads the editions. Choosing an
 * edition may swap the list control for one that matches the source elements. The service then
 * rebuilds the listing and operation components, and the view shows them.
 */
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using System.Windows;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Services.Features;
using MelriZa.Abstractions.Interfaces.UI;
using System.Windows.Controls;
using MelriZa.Views.Tools;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Tree.Items;
using MelriZa.Enums;
using MelriZa.Enums.MainStructure;
using MelriZa.Views.Lists;

namespace MelriZa.Views.Features
{
    /// <summary>
    /// Interaction logic for EditionView.xaml
    /// </summary>
    public partial class EditionView : MainOneListOwnerControlBase<ElementItem>, IEditionView<ElementItem>
    {
        /// <summary>
        /// This is assigned only in the constructor and returned by GetData. It is also the
        /// DataContext, so the XAML bindings read from it.
        /// </summary>
        public EditionData Data { get; }

        /// <summary>
        /// This is assigned once in the constructor, and GetService exposes it as
        /// IMainControlCoreService.
        /// </summary>
        public EditionViewCoreService<ElementItem> Service { get; }

        public EditionView(IApp app, string viewTitle = "Edition") : base(app, viewTitle)
        {
            MainContainerType = MainContainerType.Features;

            InitializeBaseDependencies(app);

            ListControl = new ElementListView(App, this, showItemNumbers: false);

            Data = new EditionData();

            Service = new EditionViewCoreService<ElementItem>(App, this);

            // This runs before InitializeComponent, so the initial values exist when the XAML
            // bindings first resolve.
            Service.SetInitialValues();

            SetResources();
            InitializeComponent();

            // ItemsListSlot comes from the XAML and exists only after InitializeComponent.
            ItemsListSlot.Content = ListControl;

            App?.StateManager?.FeaturesStorage?.AddInstance(this);

            VisualizationToolsView = new VisualizationToolsVertView(app, this);

            VisualToolsSlot.Content = VisualizationToolsView;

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
        /// The listControl argument is ignored; only the components that exist are notified.
        /// </summary>
        public override void ListUpdate(IView listControl)
        {
            ListingComponent?.OnListUpdate();

            OperationComponent?.OnListUpdate();
        }
        #region UI Events

        private void ListGrid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any NewValue that is not true, including a non-bool value, takes the centered layout
            // with a 40-unit bottom margin.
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

        private void SourceElementsComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When the edition index was not already 0, this raises
            // EditionComboBox_SelectionChanged synchronously, so the components are rebuilt for
            // the reset edition before the editions list is reloaded.
            EditionComboBox.SelectedIndex = 0;
            Service?.SetAvailableEditions();
        }
        private void EditionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Logic for switch between list levels list views to improve performance
            if (!(ListControl is ElementTypeListView) && Data.SourceElements == SourceElements.WallTypes && Data.Edition != Edition.None)
            {
                // WallTypes with a chosen edition uses ElementTypeListView, and any other source
                // with a chosen edition uses ElementListView. The type checks swap the list only
                // when the current one is of the other kind, and Edition.None keeps the current
                // list.
                ListControl = new ElementTypeListView(App, this, showItemNumbers: false);
                // This runs again right after the swap, so the initial values are taken with the
                // new ListControl already assigned.
                Service.SetInitialValues();
                ItemsListSlot.Content = (ElementTypeListView)ListControl;
            }
            else if (!(ListControl is ElementListView) && Data.SourceElements != SourceElements.WallTypes && Data.Edition != Edition.None)
            {
                ListControl = new ElementListView(App, this, showItemNumbers: false);
                Service.SetInitialValues();
                ItemsListSlot.Content = (ElementListView)ListControl;
            }

            // This follows any list swap above, so the components are rebuilt with the final
            // ListControl in place.
            Service?.SetComponents();

            // This is assigned even when null, which empties the slot, whereas the operation slot
            // below keeps its old content when there is no component.
            ListingComponentSlot.Content = ListingComponent;

            if (OperationComponent != null)
                OperationComponentSlot.Content = OperationComponent;
        }
        #endregion

        /// <summary>
        /// These explicit IView members forward to the WPF MinWidth, MinHeight and FindName of this
        /// view.
        /// </summary>
        double IView.MinWidth { get => MinWidth; set => MinWidth = value; }
        double IView.MinHeight { get => MinHeight; set => MinHeight = value; }
        object IView.FindName(string uIElement) => FindName(uIElement);
    }
}
