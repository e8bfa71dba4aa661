/*
 * Hosts a solids feature that pairs an element list with a listing component and an operation
 * component obtained through SolidsViewCoreService. The constructor builds Data, ComponentsData
 * and the service, loads the XAML, and fills the list and visualization slots. It then has the
 * service set up the components and places whichever ones are present. List updates are forwarded
 * to both components.
 */
using System.Windows;
using Microsoft.Win32;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Abstractions.Interfaces.UI.TreeView;
using MelriZa.Enums;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Extensions;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features;
using MelriZa.Utilization.Revit.Model.FeaturesServices.Generic;
using MelriZa.Views.Lists;
using MelriZa.Views.Tools;

namespace MelriZa.Views.Features
{
    /// <summary>
    /// Interaction logic for SolidsView.xaml
    /// </summary>
    public partial class SolidsView
        : MainOneListOwnerControlBase<ElementItem>, 
            ISolidsView<ElementItem>
    {
        /// <summary>
        /// Unlike FilterView, this constructor loads no collections and sets DataContext to Data,
        /// so XAML bindings resolve against the solids data object rather than against the view.
        /// </summary>
        public SolidsView(IApp app, string viewTitle = "Solids") 
            : base(app, viewTitle)
        {
            MainContainerType = MainContainerType.MainFeatureView;
            InitializeBaseDependencies(app);
            ListControl = new ElementListView(
                App, this, false, ListLevel.MainList
            );
            Data = new SolidsData();
            ComponentsData = new SolidsListingAndOperationData();
            Service = new SolidsViewCoreService<ElementItem>(App, this);
            Service.SetInitialValues();
            SetResources();
            InitializeComponent();
            ItemsListSlot.Content = ListControl;
            App?.StateManager?.FeaturesStorage?.AddInstance(this);
            VisualizationToolsView = new VisualizationToolsVertView(app, this);
            VisualToolsSlot.Content = VisualizationToolsView;
            SetComponents();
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
        /// This override does not call the base method and ignores listControl; each component that
        /// is present is told to refresh.
        /// </summary>
        public override void ListUpdate(IView listControl)
        {
            ListingComponent?.OnListUpdate();
            OperationComponent?.OnListUpdate();
        }
        
        /// <summary>
        /// This must run after InitializeComponent because the slots are XAML elements. If a
        /// component is still null after Service.SetComponents, its slot is left unchanged.
        /// </summary>
        private void SetComponents()
        {
            Service?.SetComponents();
            
            if (ListingComponent != null)
            {
                ListingComponentSlot.Content = ListingComponent;
            }
            
            if (OperationComponent != null)
            {
                OperationComponentSlot.Content = OperationComponent;
            }
        }
    }
}
