/*
 * WPF control for a rooms-creation operation that binds to itself. The constructor fills a
 * RoomsCreationData from the owning list view's source elements, builds a core service around this
 * component and sets its initial values, then loads the XAML. Room creation runs from the button
 * click or Ctrl+Shift+E, and both paths pass Service.CreateRooms to Service.MakeRequest.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.CreationOperation;

namespace MelriZa.Views.Components.CreationOperation
{
    public partial class RoomsCreationComponent : OperationControlBase, IRoomsCreationComponent<ElementItem>
    {
        #region PROPS

        public RoomsCreationData Data { get; }
        public RoomsCreationComponentCoreService<ElementItem> Service { get; }
        public IListControl<ElementItem> OwnerListControl { get; }

        #endregion


        #region constructor

        public RoomsCreationComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
        {
            // Null when there is no owner, no list controls, or the first one is not an
            // IListControl<ElementItem>.
            OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;

            this.Data = new RoomsCreationData();

            // The direct cast requires ListOwner to implement
            // IMainListOwnerUserControl<ElementItem>, otherwise it throws.
            this.Data.SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements;

            this.Service = new RoomsCreationComponentCoreService<ElementItem>(app, this);

            this.Service.SetInitialValues();

            // Runs before InitializeComponent, so whatever it sets is in place when the XAML
            // loads.
            SetResources(app);

            InitializeComponent();

            DataContext = this;
        }

        #endregion

        #region IOperationComponent Interface

        public override IOperationData GetData() => this.Data;

        public override IOperationComponentCoreService GetService() => this.Service;

        #endregion

        public void OnListUpdate()
        {

        }

        #region UI EVENTS

        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only the Control and Shift bits are masked, so Ctrl+Shift+Alt+E also matches.
            if (e.Key == Key.E && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                // The shortcut works only when the button itself could be clicked. If not, the key
                // is left unhandled.
                if (CreateRoomsButton.IsEnabled && CreateRoomsButton.IsVisible)
                {
                    e.Handled = true;

                    Service?.MakeRequest(Service.CreateRooms);
                }
            }
        }

        private void CreateRoomsButton_Click(object sender, RoutedEventArgs e)
        {
            this.Service.MakeRequest(Service.CreateRooms);
        }

        #endregion
    }
}
