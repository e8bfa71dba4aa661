/*
 * Code-behind for a WPF panel that sets up the creation of horizontal elements as a non-ceiling
 * operation. The constructor builds the data from the list owner's source elements, creates the
 * core service around this component and seeds its values, then loads the XAML and binds the view
 * to itself. Handlers pass outline-limit and sill-position choices to the service, toggle option
 * popups that take the clicked button's data context, save values when a lock is toggled, and
 * start creation from the button or Ctrl+Shift+E.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.CustomControls.Buttons;
using MelriZa.Enums.Host;
using MelriZa.Extensions;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.CreationOperation;

namespace MelriZa.Views.Components.CreationOperation
{
    public partial class FloorsCreationComponent : OperationControlBase,
        IFloorsCreationComponent<ElementItem>
    { 
        public HorizontalElemsCreationData Data { get; }

        public HorizontalElemsCreationComponentCoreService<ElementItem> Service { get; }

        public IListControl<ElementItem> OwnerListControl { get; }

        public FloorsCreationComponent(
            IApp app, 
            IListOwnerView listOwner
            ) : base(app, listOwner)
        {
            // Ends up null when ListOwner is null, has no list controls, or its first list control
            // is not an IListControl<ElementItem>.
            OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;
            Data = new HorizontalElemsCreationData 
            { 
                IsCeilingOperation = false, 
                SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements
            };
            // Data is assigned before this line, so the service is built around a component whose
            // Data is already set.
            Service = new(app, this);
            Service.SetInitialValues();

            SetResources(app);

            InitializeComponent();

            // Set last, so bindings resolve against the component once Data and Service both
            // exist.
            DataContext = this;
        }

        /// <summary>
        /// Exposes the same instances through the base-class contract, so callers of
        /// OperationControlBase reach this component's data and service.
        /// </summary>
        public override IOperationData GetData() => Data;

        public override IOperationComponentCoreService GetService() => Service;

        public void OnListUpdate()
        {
            Service?.OnListUpdate();
        }

        /// <summary>
        /// Copies the clicked button's DataContext onto the popup so it edits that row's parameter;
        /// a target that is not a VectorButton leaves the previous DataContext in place.
        /// </summary>
        private void SetDataContextOfLengthGlobalParameterPopup(Popup popup)
        {
            if (popup.PlacementTarget is VectorButton button)
            {
                LengthGlobalParameterOptionsPopup.DataContext = button.DataContext;
            }
        }

        private void SetDataContextOfLockToPropertiesOptionsPopup(Popup popup)
        {
            if (popup.PlacementTarget is VectorButton button)
            {
                LockToPropertiesOptionsPopup.DataContext = button.DataContext;
            }
        }

        /// <summary>
        /// Only elements bound to ParameterData&lt;double&gt; reach the service; anything else is
        /// ignored.
        /// </summary>
        private void UpdateParameterValue(FrameworkElement element)
        {
            if (element.DataContext is ParameterData<double> parameterDataElement)
            {
                Service?.UpdateNumericParameterValue(parameterDataElement);
            }
        }

        /// <summary>
        /// The mask keeps only the Ctrl and Shift bits, so Ctrl+Shift+Alt+E still matches, while
        /// Ctrl+E alone does not. The shortcut works only while the create button is enabled and
        /// visible, so it follows the same rules as clicking it.
        /// </summary>
        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.E
               && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)
               && CreateFloorsButton.IsEnabled && CreateFloorsButton.IsVisible)
            {
                // Marking the event handled stops the key press from travelling on to other
                // handlers.
                e.Handled = true;

                Service?.MakeRequest(Service.CreateHorizontalElements);
            }
        }

        /// <summary>
        /// The current value is saved as the last unlocked value before
        /// UpdateValuesBasedOnLockedStatus runs; saving after it would record the recomputed value
        /// instead of the user's.
        /// </summary>
        private void PropertyLockingButton_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is VectorToggleButton button)
            {
                var elementData = button.DataContext as LockToLevelParameterData<double>;

                if (elementData is not null)
                {
                    elementData.LastUnlockedValue = elementData.Value;
                    elementData.LastUnlockedInternalValue = elementData.InternalValue;

                    elementData.UpdateValuesBasedOnLockedStatus();
                }
            }
        }

        /// <summary>
        /// Mirrors the checked handler: the current values are stored as the last locked ones
        /// before the update runs.
        /// </summary>
        private void PropertyLockingButton_Unchecked(object sender, RoutedEventArgs e)
        {
            if (sender is VectorToggleButton button)
            {
                var elementData = button.DataContext as LockToLevelParameterData<double>;

                if (elementData is not null)
                {
                    elementData.LastLockedValue = elementData.Value;
                    elementData.LastLockedInternalValue = elementData.InternalValue;

                    elementData.UpdateValuesBasedOnLockedStatus();
                }
            }
        }

        private void ShowSettingsPopup_Click(object sender, RoutedEventArgs e)
        {
            // PlacementTarget is reset on every click, and a sender that is not a FrameworkElement
            // sets it to null.
            SettingsPopup.PlacementTarget = sender as FrameworkElement;
            SettingsPopup.IsOpen = !SettingsPopup.IsOpen;
        }

        private void ShowLockToPropertiesOptions_Click(object sender, RoutedEventArgs e)
        {
            LockToPropertiesOptionsPopup.PlacementTarget = sender as FrameworkElement;
            LockToPropertiesOptionsPopup.IsOpen = !LockToPropertiesOptionsPopup.IsOpen;

            // The DataContext is set after IsOpen is toggled, so both opening and closing clicks
            // refresh it from the sender.
            SetDataContextOfLockToPropertiesOptionsPopup(LockToPropertiesOptionsPopup);
        }

        private void ShowLengthGlobalParameterOptions_Click(object sender, RoutedEventArgs e)
        {
            LengthGlobalParameterOptionsPopup.PlacementTarget = sender as FrameworkElement;
            LengthGlobalParameterOptionsPopup.IsOpen = !LengthGlobalParameterOptionsPopup.IsOpen;

            SetDataContextOfLengthGlobalParameterPopup(LengthGlobalParameterOptionsPopup);
        }

        /// <summary>
        /// Only the checked transition triggers a numeric update here.
        /// </summary>
        private void GlobalParameterLockingButton_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                UpdateParameterValue(element);
            }
        }

        private void GlobalParameterComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                UpdateParameterValue(element);
            }
        }

        /// <summary>
        /// Each of these six menu items passes one fixed TLWallLocationLine to the service as the
        /// outline limit.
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
        /// Three location lines are offered for the sill position, fewer than for the outline
        /// limit.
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
            // IsChecked is a nullable bool, so a null state stays null when negated and is not
            // turned into true.
            PreventCurtainWallOffsetToggleButton.IsChecked = !PreventCurtainWallOffsetToggleButton.IsChecked;
        }

        private void CreateFloorsButton_Click(object sender, RoutedEventArgs e)
        {
            // This sends the same request as the Ctrl+Shift+E shortcut, with the creation method
            // passed to MakeRequest as a delegate.
            Service?.MakeRequest(Service.CreateHorizontalElements);
        } 
    }
}
