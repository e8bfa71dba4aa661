/*
 * Code-behind for a WPF room-creation panel that holds operation data and a service built around
 * this control. The constructor fills the data with the owner list's source elements, lets the
 * service set initial values, then loads the XAML and binds the view to itself. Room creation goes
 * through the service's MakeRequest. Either the Create Rooms button or Ctrl+Shift+E can start it,
 * and the shortcut works only while that button is enabled and visible.
 */
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Services.Features.CreationOperation;
using System.Linq;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Dtos.Storage;
using System.Windows;
using MelriZa.CustomControls.ComboBox;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using System.Windows.Input;
using MelriZa.Abstractions.Interfaces.UI.Resources;
using MelriZa.Abstractions.Interfaces.UI.Tabs;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.CustomControls.Buttons;
using System.Windows.Controls.Primitives;
using Autodesk.Revit.DB;
using MelriZa.Abstractions.Interfaces.UI.Components.GlobalParameter;
using MelriZa.Enums.Modes;
using MelriZa.Abstractions.Services;
using MelriZa.Enums;
using MelriZa.Model.Tree.Items;
using MelriZa.Interfaces.Features.CreationOperation;

namespace MelriZa.Views.Components.CreationOperation
{
    /// <summary>
    /// Interaction logic for RoomsCreationComponent.xaml
    /// </summary>
    public partial class RoomsCreationComponent : OperationControlBase, IRoomsCreationComponent<ElementItem>
    {
        #region Initialization
        public RoomsCreationComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
        {
            // Stays null unless the owner's first list control is an IListControl of ElementItem.
            OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;

            Data = new();
            // The cast throws if the owner is not an IMainListOwnerUserControl. The source
            // elements come from the owner's data.
            Data.SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements;
            Service = new(app, this);

            // These calls run before InitializeComponent, so named XAML elements like
            // CreateRoomsButton do not exist yet.
            Service.SetInitialValues();
            SetResources(app);
            InitializeComponent();
            DataContext = this;
        }
        #endregion

        #region Overrides 
        public override IOperationData GetData()
        {
            return Data;
        }

        public override IOperationComponentCoreService GetService()
        {
            return Service;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// List updates cause no action in this component.
        /// </summary>
        public void OnListUpdate()
        {
            
        }
        #endregion

        #region Event Handlers
        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Fires on Ctrl+Shift+E, also with Alt held, and only when the button could be
            // clicked, so the shortcut and the button behave alike.
            if (e.Key == Key.E && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift) && CreateRoomsButton.IsEnabled && CreateRoomsButton.IsVisible)
            {
                // Handling the key stops it from reaching further handlers.
                e.Handled = true;
                Service?.MakeRequest(Service.CreateRooms);
            }
        }
        #endregion

        #region Event Handlers
        private void CreateRoomsButton_Click(object sender, RoutedEventArgs e)
        {
            Service.MakeRequest(Service.CreateRooms);
        }
        #endregion
    }
}
