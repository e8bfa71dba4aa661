/*
 * Builds the panel for creating ceilings from elements in the owning list, and passes its actions
 * to a HorizontalElemsCreationComponentCoreService. The constructor fills a
 * HorizontalElemsCreationData flagged as a ceiling operation with the owner's source elements,
 * then creates the service and sets its initial values. Clicks, the Ctrl+Shift+E shortcut, lock
 * toggles and outline-limit menu items are then forwarded to that service. Options popups take the
 * DataContext of the VectorButton that opened them, so one popup can serve several parameter rows.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using MelriZa.Abstractions.BaseControls;
using MelriZa.CustomControls.Buttons;
using MelriZa.Enums.Host;
using MelriZa.Extensions;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.CreationOperation;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;

namespace MelriZa.Views.Components.CreationOperation
{
    public partial class CeilingsCreationComponent : OperationControlBase, 
        ICeilingsCreationComponent<ElementItem>
    {
        public CeilingsCreationComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
        {
            // Takes the owner's first list control. A null owner, a null list, an empty list or a
            // control of another item type all leave OwnerListControl null rather than throwing.
            OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;
            Data = new HorizontalElemsCreationData();
            Data.IsCeilingOperation = true;
            // Unlike the lookup above, this cast needs ListOwner to be a non-null
            // IMainListOwnerUserControl<ElementItem>, or construction throws.
            Data.SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements;

            // Data is filled before the service is built with this component, and before
            // SetInitialValues runs.
            Service = new HorizontalElemsCreationComponentCoreService<ElementItem>(app, this);
            Service.SetInitialValues();


            SetResources(app);
            InitializeComponent();
            // Bindings in the XAML resolve against this component's own members.
            DataContext = this;
        }

        #region Métodos Públicos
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
        #endregion

        #region Métodos privados
        /// <summary>
        /// Points the popup at the parameter behind the button it was placed on. If the target is
        /// not a VectorButton, the popup keeps its previous DataContext.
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
        /// Only double-valued ParameterData is forwarded; any other DataContext is ignored.
        /// </summary>
        private void UpdateParameterValue(FrameworkElement element)
        {
            if (element.DataContext is ParameterData<double> parameter)
            {
                Service?.UpdateNumericParameterValue(parameter);
            }
        }
        #endregion

        #region Eventos
        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only the Control and Shift bits are compared, so extra modifiers still match. For
            // example, Ctrl+Shift+Alt+E masks to Control|Shift and triggers the shortcut. It runs
            // only while the create button could be clicked.
            if (e.Key == Key.E && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift) && CreateCeilingsButton.IsEnabled && CreateCeilingsButton.IsVisible)
            {
                // Marking the event handled keeps the keystroke from reaching other handlers.
                e.Handled = true;
                Service?.MakeRequest(Service.CreateHorizontalElements);
            }
        }
        #endregion

        #region Métodos de Evento
        private void PropertyLockingButton_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is VectorToggleButton button)
            {
                if (button.DataContext is LockToLevelParameterData<double> parameter)
                {
                    // The value held before locking is saved as the last unlocked value, before
                    // the locked status recalculates the parameter.
                    parameter.LastUnlockedValue = parameter.Value;
                    parameter.LastUnlockedInternalValue = parameter.InternalValue;

                    parameter.UpdateValuesBasedOnLockedStatus();
                }
            }
        }
        private void PropertyLockingButton_Unchecked(object sender, RoutedEventArgs e)
        {
            if (sender is VectorToggleButton button)
            {
                if (button.DataContext is LockToLevelParameterData<double> parameter)
                {
                    // Mirrors the Checked handler. The value held while locked is saved before the
                    // parameter switches back.
                    parameter.LastLockedValue = parameter.Value;
                    parameter.LastLockedInternalValue = parameter.InternalValue;

                    parameter.UpdateValuesBasedOnLockedStatus();
                }
            }
        }
        private void ShowSettingsPopup_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A sender that is not a FrameworkElement sets a null placement target. A second click
            // on the same button closes the popup.
            SettingsPopup.PlacementTarget = sender as FrameworkElement;
            SettingsPopup.IsOpen = !SettingsPopup.IsOpen;
        }
        private void ShowLockToPropertiesOptions_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            LockToPropertiesOptionsPopup.PlacementTarget = sender as FrameworkElement;
            LockToPropertiesOptionsPopup.IsOpen = !LockToPropertiesOptionsPopup.IsOpen;
            // DataContext is assigned after the target is set, because it is read from that
            // target.
            SetDataContextOfLockToPropertiesOptionsPopup(LockToPropertiesOptionsPopup);
        }
        private void ShowLengthGlobalParameterOptions_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            LengthGlobalParameterOptionsPopup.PlacementTarget = sender as FrameworkElement;
            LengthGlobalParameterOptionsPopup.IsOpen = !LengthGlobalParameterOptionsPopup.IsOpen;
            SetDataContextOfLengthGlobalParameterPopup(LengthGlobalParameterOptionsPopup);

        }
        private void GlobalParameterLockingButton_Checked(object sender, System.Windows.RoutedEventArgs e)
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
        private void OutlineLimitWallCenterlineMenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Each outline-limit menu item passes one fixed wall location line to the service.
            Service?.SetOutlineLimit(TLWallLocationLine.CenterLine);
        }

        private void OutlineLimitCoreCenterlineMenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Service?.SetOutlineLimit(TLWallLocationLine.CoreCenterline);
        }

        private void OutlineLimitFinishFaceExteriorMenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Service?.SetOutlineLimit(TLWallLocationLine.FinishFaceExterior);
        }

        private void OutlineLimitFinishFaceInteriorMenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Service?.SetOutlineLimit(TLWallLocationLine.FinishFaceInterior);
        }

        private void OutlineLimitCoreFaceExteriorMenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Service?.SetOutlineLimit(TLWallLocationLine.CoreFaceExterior);
        }

        private void OutlineLimitCoreFaceInteriorMenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Service?.SetOutlineLimit(TLWallLocationLine.CoreFaceInterior);
        }
        private void PreventCurtainWallOffset_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // IsChecked is a nullable bool, so this flips true and false, but a null state stays
            // null.
            PreventCurtainWallOffsetToggleButton.IsChecked = !PreventCurtainWallOffsetToggleButton.IsChecked;
        }

        private void CreateCeilingsButton_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            Service?.MakeRequest(Service.CreateHorizontalElements);
        }

        #endregion
    }
}
