/*
 * Hosts an element list alongside a listing component, an operation component and a vertical
 * visualization tools panel, with Data as the binding context. The constructor builds the list,
 * data objects and core service, lets the service set initial values and create components, then
 * places each piece into a named slot from the XAML. List updates are forwarded to both
 * components.
 */
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Enums;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features;
using MelriZa.Views.Lists;
using MelriZa.Views.Tools;

namespace MelriZa.Views.Features
{
    /// <summary>
    /// Interaction logic for SolidsView.xaml
    /// </summary>
    public partial class SolidsView : MainOneListOwnerControlBase<ElementItem>, ISolidsView<ElementItem>
    {
        public SolidsData Data { get; }

        public SolidsListingAndOperationData ComponentsData { get; }


        public SolidsViewCoreService<ElementItem> Service { get; }
        public SolidsView(IApp app, string viewTitle = "Solids") : base(app, viewTitle)
        {
            MainContainerType = MainContainerType.FirstLevel;

            InitializeBaseDependencies(app);

            ListControl = new ElementListView(App, this, false, ListLevel.One);

            Data = new();

            ComponentsData = new();

            Service = new(App, this);

            Service.SetInitialValues();

            SetResources();

            InitializeComponent();

            // Slots exist only after InitializeComponent, so every slot assignment has to follow
            // it.
            ItemsListSlot.Content = ListControl;

            // If App, StateManager or FeaturesStorage is null, registration is skipped without
            // error.
            App?.StateManager?.FeaturesStorage?.AddInstance(this);

            VisualizationToolsView = new VisualizationToolsVertView(app, this);

            VisualToolsSlot.Content = VisualizationToolsView;

            SetComponents();

            DataContext = Data;
        }

        #region Override Methods
        public override IMainControlData GetData()
        {
            return Data;
        }

        public override IMainControlCoreService GetService()
        {
            return Service;
        }

        /// <summary>
        /// The listControl argument is not used; both components refresh on every list update.
        /// </summary>
        public override void ListUpdate(Abstractions.Interfaces.UI.IView listControl)
        {
            ListingComponent?.OnListUpdate();
            OperationComponent?.OnListUpdate();
        }
        #endregion Override Methods

        #region Methods
        private void SetComponents()
        {
            Service?.SetComponents();

            // A component the service left null keeps its slot unchanged rather than clearing it.
            if (ListingComponent is not null)
            {
                ListingComponentSlot.Content = ListingComponent;
            }

            if (OperationComponent is not null)
            {
                OperationComponentSlot.Content = OperationComponent;
            }
        }
        #endregion Methods
    }
}
