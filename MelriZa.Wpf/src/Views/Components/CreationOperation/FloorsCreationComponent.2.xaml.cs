/*
 * Code-behind for a floor-creation panel. The constructor builds HorizontalElemsCreationData with
 * IsCeilingOperation false and the source elements of the owning list view, then creates a
 * HorizontalElemsCreationComponentCoreService around this control, and only after that loads the
 * XAML. The event handlers mostly pass user choices (outline limit, sill position, numeric global
 * parameters) on to that service. The create button and the Ctrl+Shift+E shortcut both send
 * CreateHorizontalElements through Service.MakeRequest. Each options popup opens and closes on the
 * same button, then takes over the DataContext of the button that opened it.
 */
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Extensions;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.Base;
using MelriZa.Services.Features.CreationOperation;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using MelriZa.Services.Exceptions;
using MelriZa.CustomControls.Buttons;
using System.Windows.Input;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Enums.Host;

namespace MelriZa.Views.Components.CreationOperation
{
    /// <summary>
    /// Interaction logic for FloorsCreationComponent.xaml
    /// </summary>
    public partial class FloorsCreationComponent : OperationControlBase, IFloorsCreationComponent<ElementItem>
    {
        public FloorsCreationComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
        {
            // Yields null when ListOwner is null, when it returns no list controls, or when the
            // first control is not an IListControl<ElementItem>.
            OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;
            // Data is assigned before the service is created, so GetData already returns it if the
            // service reads it while being built or in SetInitialValues.
            Data = new HorizontalElemsCreationData
            {
                IsCeilingOperation = false,
                SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements
            };
            Service = new HorizontalElemsCreationComponentCoreService<ElementItem>(app, this);
            Service.SetInitialValues();
            SetResources(app);
            InitializeComponent();
            // Set after InitializeComponent so the XAML bindings resolve against this control's
            // own members.
            DataContext = this;
        }

        public override IOperationData GetData()
        {
            return Data;
        }

        public override IOperationComponentCoreService GetService()
        {
            return Service;
        }

        public void OnListUpdate()
        {
            Service?.OnListUpdate();
        }

        /// <summary>
        /// Acts only when the placement target is a VectorButton; otherwise the popup keeps
        /// whatever DataContext it had before.
        /// </summary>
        private void SetDataContextOfLengthGlobalParameterPopup(Popup popup)
        {
            if ((popup.PlacementTarget as VectorButton) is VectorButton placementTarget)
                LengthGlobalParameterOptionsPopup.DataContext = placementTarget.DataContext;
        }

        private void SetDataContextOfLockToPropertiesOptionsPopup(Popup popup)
        {
            if ((popup.PlacementTarget as VectorButton) is VectorButton placementTarget)
                LockToPropertiesOptionsPopup.DataContext = placementTarget.DataContext;
        }

        /// <summary>
        /// Only double-valued parameters reach the service; any other DataContext is ignored.
        /// </summary>
        private void UpdateParameterValue(FrameworkElement element)
        {
            if (element.DataContext is ParameterData<double> parameterData)
            {
                Service?.UpdateNumericParameterValue(parameterData);
            }
        }

        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The mask keeps only Ctrl and Shift, so Ctrl+Shift+E and Ctrl+Shift+Alt+E both pass,
            // while Ctrl+E alone does not.
            if (e.Key == Key.E && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                // The shortcut acts only when the button could be clicked. Otherwise e.Handled
                // stays false and the key keeps routing.
                if (CreateFloorsButton.IsEnabled && CreateFloorsButton.IsVisible)
                {
                    e.Handled = true;
                    Service?.MakeRequest(Service.CreateHorizontalElements);
                }
            }
        }

        /// <summary>
        /// Checking means locking. The current values are saved as the last unlocked ones before
        /// UpdateValuesBasedOnLockedStatus recomputes them for the new state.
        /// </summary>
        private void PropertyLockingButton_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is VectorToggleButton vectorToggleButton)
            {
                if (vectorToggleButton.DataContext is LockToLevelParameterData<double> parameterData)
                {
                    parameterData.LastUnlockedValue = parameterData.Value;
                    parameterData.LastUnlockedInternalValue = parameterData.InternalValue;

                    parameterData.UpdateValuesBasedOnLockedStatus();
                }
            }
        }

        /// <summary>
        /// Mirror of the Checked handler: the values held while locked are saved before the
        /// parameter recomputes for the unlocked state.
        /// </summary>
        private void PropertyLockingButton_Unchecked(object sender, RoutedEventArgs e)
        {
            if (sender is VectorToggleButton vectorToggleButton)
            {
                if (vectorToggleButton.DataContext is LockToLevelParameterData<double> parameterData)
                {
                    parameterData.LastLockedValue = parameterData.Value;
                    parameterData.LastLockedInternalValue = parameterData.InternalValue;

                    parameterData.UpdateValuesBasedOnLockedStatus();
                }
            }
        }

        private void ShowSettingsPopup_Click(object sender, RoutedEventArgs e)
        {
            // The same click toggles the popup, so a second click closes it. A sender that is not
            // a FrameworkElement leaves PlacementTarget null.
            SettingsPopup.PlacementTarget = sender as FrameworkElement;

            SettingsPopup.IsOpen = !SettingsPopup.IsOpen;
        }

        private void ShowLockToPropertiesOptions_Click(object sender, RoutedEventArgs e)
        {
            LockToPropertiesOptionsPopup.PlacementTarget = sender as FrameworkElement;

            LockToPropertiesOptionsPopup.IsOpen = !LockToPropertiesOptionsPopup.IsOpen;

            // Runs after the toggle, so the DataContext is copied on closing as well as on
            // opening.
            SetDataContextOfLockToPropertiesOptionsPopup(LockToPropertiesOptionsPopup);
        }

        private void ShowLengthGlobalParameterOptions_Click(object sender, RoutedEventArgs e)
        {
            LengthGlobalParameterOptionsPopup.PlacementTarget = sender as FrameworkElement;

            LengthGlobalParameterOptionsPopup.IsOpen = !LengthGlobalParameterOptionsPopup.IsOpen;

            SetDataContextOfLengthGlobalParameterPopup(LengthGlobalParameterOptionsPopup);
        }

        /// <summary>
        /// Any FrameworkElement is accepted. UpdateParameterValue then filters by the DataContext
        /// type.
        /// </summary>
        private void GlobalParameterLockingButton_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement senderAsVectorControl)
            {
                UpdateParameterValue(senderAsVectorControl);
            }
        }

        private void GlobalParameterComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is FrameworkElement comboBox)
            {
                UpdateParameterValue(comboBox);
            }
        }

        /// <summary>
        /// Each outline-limit menu item passes one wall location line to the service; six are
        /// offered here.
        /// </summary>
        private void OutlineLimitWallCenterlineMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetOutlineLimit(TLWallLocationLine.WallCenterline);
        }

        private void OutlineLimitCoreCenterlineMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetOutlineLimit(TLWallLocationLine.CoreCenterline);
        }

        private void OutlineLimitFinishFaceExteriorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetOutlineLimit(TLWallLocationLine.FinishFaceExterior);
        }

        private void OutlineLimitFinishFaceInteriorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetOutlineLimit(TLWallLocationLine.FinishFaceInterior);
        }

        private void OutlineLimitCoreFaceExteriorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetOutlineLimit(TLWallLocationLine.CoreFaceExterior);
        }

        private void OutlineLimitCoreFaceInteriorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetOutlineLimit(TLWallLocationLine.CoreFaceInterior);
        }

        /// <summary>
        /// Sill position offers only three of the location lines: wall centerline and the two
        /// finish faces.
        /// </summary>
        private void SillPositionWallCenterlineMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetSillPosition(TLWallLocationLine.WallCenterline);
        }

        private void SillPositionFinishFaceExteriorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetSillPosition(TLWallLocationLine.FinishFaceExterior);
        }

        private void SillPositionFinishFaceInteriorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetSillPosition(TLWallLocationLine.FinishFaceInterior);
        }

        private void PreventCurtainWallOffset_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the surrounding area toggles the button: an indeterminate (null) state
            // stays null, and true and false swap.
            PreventCurtainWallOffsetToggleButton.IsChecked = 
                PreventCurtainWallOffsetToggleButton.IsChecked == null ? (bool?)null : 
                !PreventCurtainWallOffsetToggleButton.IsChecked.GetValueOrDefault();
        }

        private void CreateFloorsButton_Click(object sender, RoutedEventArgs e)
        {
            // The creation method is passed to MakeRequest as a delegate instead of being called
            // directly; the keyboard shortcut uses the same path.
            Service?.MakeRequest(Service.CreateHorizontalElements);
        }
    }
}
