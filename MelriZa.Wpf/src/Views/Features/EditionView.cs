/*
 * Sets up and runs an editing view that shows a list of elements or element types, plus listing
 * and operation components and a vertical visualization tools panel. The constructor creates the
 * list control, the data object and the core service, then builds the markup and places each part
 * in its slot. It also registers the view with the app's features storage and binds Data as the
 * DataContext. When the user changes a combo box selection, the view may swap the list control,
 * re-initialize the service and refresh the component slots.
 */
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Constants;
using MelriZa.Enums;
using MelriZa.Enums.MainStructure;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Components.Listings;
using MelriZa.Services.Components.Operations.Edition;
using MelriZa.Services.Contracts.Application;
using MelriZa.Services.Features;
using MelriZa.Views.Components.Listings;
using MelriZa.Views.Components.Operations.High_level;
using MelriZa.Views.Lists;
using MelriZa.Views.Tools;
using System.Windows.Controls;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Enums.Tools.Visualization;
using System.Windows;

namespace MelriZa.Views.Features
{
    /// <summary>
    /// Lógica interna para EditionView.xaml
    /// </summary>
    public partial class EditionView : MainOneListOwnerControlBase<ElementItem>, IEditionView<ElementItem>
    {
        /// <summary>
        /// Holds the SourceElements and Edition selections that the combo box handlers read to
        /// choose the list control; it also serves as the binding source.
        /// </summary>
        public EditionData Data { get; }

        public EditionViewCoreService<ElementItem> Service { get; }

        public EditionView(IApp app, string viewTitle = "Edition") : base(app, viewTitle)
        {
            this.MainContainerType = MainContainerType.GeoBuild;
            this.InitializeBaseDependencies(app);

            // Set ListControl
            this.ListControl = new ElementListView(this.App, this, false);
            
            // Instancing of the Data
            this.Data = new EditionData();
            
            // Create the core service
            this.Service = new EditionViewCoreService<ElementItem>(App, this);
            // Runs only after ListControl and Data exist, and runs again each time the list
            // control is replaced.
            Service.SetInitialValues();

            // Load the resources
            SetResources(null);

            InitializeComponent();

            // Set the content of the lists container
            this.ItemsListSlot.Content = this.ListControl;

            // If App, its state manager or the storage is null, registration is skipped without an
            // error.
            this.App?.StateManager?.FeaturesStorage?.AddInstance(this);

            // Visual Tools Vertical displaying
            // Create an instance of the visual tools user control.
            this.VisualizationToolsView = new VisualizationToolsVertView(app, this);
            this.VisualToolsSlot.Content = this.VisualizationToolsView;

            // Assigned last, once every slot has its content.
            this.DataContext = this.Data;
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
        /// The listControl argument is not used; the update goes to both components, and either one
        /// may be null.
        /// </summary>
        public override void ListUpdate(MelriZa.Abstractions.Interfaces.UI.IView listControl)
        {
            ListingComponent?.OnListUpdate();
            OperationComponent?.OnListUpdate();
        }

        /// <summary>
        /// A visible list stretches the grid with zero margin; a hidden list, or a non-bool value,
        /// pins the grid to the top with a 40 bottom margin.
        /// </summary>
        private void ListGrid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool isVisible && isVisible)
            {
                this.ParentGrid.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
                this.ParentGrid.Margin = new(0);
            }
            else
            {
                this.ParentGrid.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                this.ParentGrid.Margin = new(0, 0, 0, 40);
            }
        }

        private void SourceElementsComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Resets the edition to the first entry before the service recomputes the editions
            // available for the new source.
            this.EditionComboBox.SelectedIndex = 0;
            this.Service?.SetAvailableEditions();
        }

        private void EditionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Types with a non-Parameters edition gives a type list, and any other source with a
            // non-Parameters edition gives an element list. The list is replaced only when its
            // kind differs, and the Parameters edition keeps the current list.
            if (ListControl is not ElementTypeListView && Data.SourceElements == SourceElements.Types && Data.Edition != Edition.Parameters)
            {
                ListControl = new ElementTypeListView(this.App, this);
                Service.SetInitialValues();
                ItemsListSlot.Content = this.ListControl;
            }
            else if (ListControl is not ElementListView && Data.SourceElements != SourceElements.Types && Data.Edition != Edition.Parameters)
            {
                ListControl = new ElementListView(this.App, this);
                Service.SetInitialValues();
                ItemsListSlot.Content = this.ListControl;
            }

            // The listing slot is always reassigned, even to null. The operation slot keeps its
            // old content when OperationComponent is null.
            Service?.SetComponents();
            ListingComponentSlot.Content = ListingComponent;

            if (OperationComponent != null)
                OperationComponentSlot.Content = OperationComponent;
        }
    }
}
