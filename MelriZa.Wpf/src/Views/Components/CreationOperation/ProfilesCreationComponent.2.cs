/*
 * Code-behind for a WPF profile-creation panel that holds an operation data object and a service
 * built around this control. The constructor fills the data with the owner list's source elements
 * and lets the service set initial values. It then loads the XAML and binds the view to itself.
 * Button clicks, menu items and a Ctrl+Shift+E shortcut become service calls, and profile creation
 * and room-boundary retrieval both go through MakeRequest. One options popup for length global
 * parameters follows whichever VectorButton opened it, and locking or selection changes on
 * parameter controls send numeric values to the service.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Components.GlobalParameter;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Interfaces.UI.Resources;
using MelriZa.Abstractions.Interfaces.UI.Tabs;
using MelriZa.Abstractions.Services;
using MelriZa.CustomControls.Buttons;
using MelriZa.CustomControls.ComboBox;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.CreationOperation;

namespace MelriZa.Views.Components.CreationOperation
{
    /// <summary>
    /// Interaction logic for ProfilesCreationComponent.xaml
    /// </summary>
    public partial class ProfilesCreationComponent : OperationControlBase, IProfilesCreationComponent<ElementItem>
    {
        #region Initialization
        public ProfilesCreationComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
        {
            // Takes the owner's first list control; this stays null if the owner is null, has no
            // list controls, or its first control is not an IListControl of ElementItem.
            OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;
            
            Data = new();
            // The owner must be an IMainListOwnerUserControl, or this cast throws. The component
            // starts with the same source elements as the owner's data.
            Data.SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements;
            // The service is built after Data exists and is given this component.
            Service = new(app, this);
            
            // These calls run before InitializeComponent, so named XAML elements such as
            // CreateProfilesButton are still null here.
            Service.SetInitialValues();
            SetResources(app);
            InitializeComponent();
            // XAML bindings resolve against this component's own properties.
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
        public void OnListUpdate()
        {
            // Passes list changes on to the service and does nothing if there is no service.
            Service?.OnListUpdate();
        }
        #endregion

        #region Private Methods
        private void SetDataContextOfLengthGlobalParameterPopup(System.Windows.Controls.Primitives.Popup popup)
        {
            // Only a VectorButton target hands over its DataContext. Any other target leaves the
            // popup with the last context it had.
            if (popup.PlacementTarget is VectorButton button)
            {
                LengthGlobalParameterOptionsPopup.DataContext = button.DataContext;
            }
        }

        private void UpdateParameterValue(FrameworkElement element)
        {
            // Only double-valued parameter data is sent on; controls bound to other types are
            // ignored.
            if (element.DataContext is ParameterData<double> dataContext)
            {
                Service?.UpdateNumericParameterValue(dataContext);
            }
        }
        #endregion

        #region Event Handlers
        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Masking with Control|Shift lets Ctrl+Shift+E fire even when Alt is also held. The
            // button checks stop the shortcut from creating profiles when the button itself could
            // not be clicked.
            if (e.Key == Key.E && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift) && CreateProfilesButton.IsEnabled && CreateProfilesButton.IsVisible)
            {
                // Marking the key handled keeps it from reaching later handlers.
                e.Handled = true;
                Service?.MakeRequest(Service.CreateProfiles);
            }
        }

        private void ShowLengthGlobalParameterOptions_Click(object sender, RoutedEventArgs e)
        {
            LengthGlobalParameterOptionsPopup.PlacementTarget = sender as FrameworkElement;
            // A plain toggle. If the popup is closed, a click opens it. If it is open, any click
            // closes it, even one from a different button.
            LengthGlobalParameterOptionsPopup.IsOpen = !LengthGlobalParameterOptionsPopup.IsOpen;
            // Runs after PlacementTarget is set, so the context matches the button just clicked.
            SetDataContextOfLengthGlobalParameterPopup(LengthGlobalParameterOptionsPopup);
        }

        /// <summary>
        /// Checking a lock button sends that control's parameter value again.
        /// </summary>
        private void GlobalParameterLockingButton_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                UpdateParameterValue(element);
            }
        }

        /// <summary>
        /// A new combo selection sends the bound parameter value again.
        /// </summary>
        private void GlobalParameterComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                UpdateParameterValue(element);
            }
        }

        private void ListRoomBoundariesButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.MakeRequest(Service.RetrieveRoomBoundaries);
        }

        private void PlacementModeAdditionInternalMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Both placement menu items use Addition and differ only in the target side.
            Service?.SetPlacementAndTargetSideMode(PlacementMode.Addition, TargetSide.Internal);
        }

        private void PlacementModeAdditionExternalMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetPlacementAndTargetSideMode(PlacementMode.Addition, TargetSide.External);
        }

        private void CreateProfilesButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.MakeRequest(Service.CreateProfiles);
        }
        #endregion

    }
}
