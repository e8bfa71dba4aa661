/*
 * Builds the creation feature panel: a list of element items, a vertical visualization tools bar,
 * and two component slots that are filled according to the selections made in two combo boxes. The
 * constructor wires the view, its CreationData and its CreationViewCoreService together, and the
 * service supplies the listing and operation components. Choosing in the first combo box resets
 * the second and reloads its source elements. Choosing a source element asks the service for
 * components and places them in their slots. List updates are passed on to both components.
 */
using System.Windows;
using System.Windows.Controls;

using MelriZa.CustomControls.Buttons;

using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Abstractions.Interfaces.Services;

using MelriZa.Enums;
using MelriZa.Model.Dtos.Features;

using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features;
using MelriZa.Views.Lists;
using MelriZa.Views.Tools;

namespace MelriZa.Views.Features
{
    /// <summary>
    /// Interaction logic for CreationView.xaml
    /// </summary>
    public partial class CreationView : MainOneListOwnerControlBase<ElementItem>, ICreationView<ElementItem>
    {
        // <Properties>
        public CreationData Data { get; }

        public CreationViewCoreService<ElementItem> Service { get; }
        // </Properties>

        // <Constructors>
        public CreationView(IApp app, string viewTitle = "Creation")
            : base(app, viewTitle)
        {
            // The container type and base dependencies are set first, before any child control or
            // service is built from this view.
            MainContainerType = MainContainerType.cView;
            InitializeBaseDependencies(app);

            // The list control and the service both receive this view, so they are created before
            // the service's initial values are set.
            ListControl = new ElementListView(App, this, false);
            Data = new CreationData();
            Service = new CreationViewCoreService<ElementItem>(App, this);
            Service.SetInitialValues();
            // Runs before InitializeComponent, so whatever it sets is already in place when the
            // XAML elements are built.
            SetResources();
            InitializeComponent();
            // Named slots such as ItemsListSlot exist only after InitializeComponent, so their
            // content is assigned after it.
            ItemsListSlot.Content = ListControl;
            // Registers this view in the features storage; if the app, state manager or storage is
            // null, nothing is registered.
            App?.StateManager?.FeaturesStorage?.AddInstance(this);

            VisualizationToolsView = new VisualizationToolsVertView(app, this);
            VisualToolsSlot.Content = VisualizationToolsView;

            // XAML bindings resolve against the CreationData object rather than the view.
            DataContext = Data;
        }
        // </Constructors>

        // <Methods>
        public override IMainControlData GetData()
        {
            return Data;
        }

        public override IMainControlCoreService GetService()
        {
            return Service;
        }

        public override void ListUpdate(IView listControl)
        {
            // Each component is notified only when it is present.
            ListingComponent?.OnListUpdate();
            OperationComponent?.OnListUpdate();
        }
        // </Methods>

        // <EventMethods>
        private void ListGrid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is bool isVisible && isVisible)
            {
                // While the list is shown, the parent grid fills the height with no margin; when
                // hidden, it sits at the top with a 40 unit bottom gap.
                ParentGrid.VerticalAlignment = VerticalAlignment.Stretch;
                ParentGrid.Margin = new Thickness(0);
            }
            else
            {
                ParentGrid.VerticalAlignment = VerticalAlignment.Top;
                ParentGrid.Margin = new Thickness(0, 0, 0, 40);
            }
        }

        private void CreationComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The source selection is reset to the first entry before the available source
            // elements are reloaded for the new creation choice.
            SourceElementsComboBox.SelectedIndex = 0;
            Service?.SetAvailableSourceElements();
        }

        private void SourceElementsComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Service?.SetComponents();

            // A null component leaves whatever content the slot already held.
            if (ListingComponent != null)
            {
                ListingComponentSlot.Content = ListingComponent;
            }

            if (OperationComponent != null)
            {
                OperationComponentSlot.Content = OperationComponent;
            }
        }
        // </EventMethods>
    }
}
