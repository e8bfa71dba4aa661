/*
 * Code-behind for a WPF view that shows rooms in a single embedded list and passes user actions to
 * an XpressViewCoreService. The constructor builds the list control, the XpressData object and the
 * service before the XAML loads, then places the list in its slot, registers the view with the
 * app's feature storage and binds the view to itself. The handlers only route input: popup buttons
 * open options popups and copy the clicked button's DataContext into them, toggles and combo boxes
 * push parameter changes to the service, menu items set wall-finish and outline-limit options, and
 * the refresh and build commands go to the service by button or keyboard shortcut.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;

using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Model.Data.Dtos.Storage;
using MelriZa.Abstractions.Interfaces.Model.Tree;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Controls.ExpressAccess;
using MelriZa.Abstractions.Interfaces.UI.Controls.Features;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Abstractions.Services;
using MelriZa.Core.CoreRule;
using MelriZa.Enums;
using MelriZa.Enums.Host;
using MelriZa.Enums.MainStructure;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Model.Data.Store.Dtos.Storage;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features;
using MelriZa.Services.Features.Base;
using MelriZa.Views.Lists;
using MelriZa.Views.Lists.Features;

namespace MelriZa.Views.Features
{
    /// <summary>
    /// Interaction logic for XpressView.xaml
    /// </summary>
    public partial class XpressView : Abstractions.BaseControls.MainOneListOwnerControlBase<RoomItem>
        , IXpressView<RoomItem>
    {
        /// <summary>
        /// Order matters here: the list, Data and Service are created before InitializeComponent,
        /// and ItemsListSlot is used only after it, because named XAML elements exist only once
        /// InitializeComponent has run.
        /// </summary>
        public XpressView(IApp app, string viewTitle = "Xpress")
            : base(app, viewTitle)
        {
            // Configurações iniciais de dimensões
            DefaultWindowSettings = new Model.Dtos.Settings.ViewSettings()
            {
                WindowWidth = 1000,
                WindowHeight = 500,
                MinWindowWidth = 1000,
                MinWindowHeight = 500
            };
            MainContainerType = MainContainerType.OnlyList;

            InitializeBaseDependencies(app);

            // The list control gets this view as its owner, so list events can reach the view;
            // ListUpdate below ignores them.
            ListControl = new RoomListView(
                App,
                this,
                false,
                ListLevel.FirstLevell);

            // The room source is set to levels from the start; the service is created and
            // initialized only after Data exists.
            Data = new XpressData()
            {
                SourceElements = SourceElements.Levels
            };

            Service = new XpressViewCoreService<RoomItem>(App, this);
            Service.SetInitialValues();

            // Configurações do recurso

            SetResources();

            InitializeComponent();

            // Objetos internos

            ItemsListSlot.Content = ListControl;

            // If App, StateManager or FeaturesStorage is null, the view is simply not registered
            // and no error is raised.
            App?.StateManager?.FeaturesStorage?.AddInstance(this);

            Service?.SetCollections(false);

            // Assigned last, so XAML bindings resolve against the view itself once Data and
            // Service are already set.
            this.DataContext = this;
        }

        /// <summary>
        /// Gives the base class the XpressData instance created in the constructor.
        /// </summary>
        public override IMainControlData GetData()
        {
            return Data;
        }

        /// <summary>
        /// Gives the base class the service created in the constructor.
        /// </summary>
        public override IMainControlCoreService GetService()
        {
            return Service;
        }

        /// <summary>
        /// Left empty on purpose in this view, so updates reported by the list control have no
        /// effect here.
        /// </summary>
        public override void ListUpdate(IView listControl)
        {
        }

        #region Componentes de UI

        #region Popups Auxiliares

        /// <summary>
        /// The popup argument is read only for its PlacementTarget; the DataContext is always
        /// written to LengthGlobalParameterOptionsPopup. If the target is not a VectorButton, the
        /// popup keeps its previous DataContext.
        /// </summary>
        private void SetDataContextOfLengthGlobalParameterPopup(Popup popup)
        {
            if (popup.PlacementTarget is CustomControls.Buttons.VectorButton button)
            {
                LengthGlobalParameterOptionsPopup.DataContext = button.DataContext;
            }
        }

        /// <summary>
        /// Same pattern as above, but writes to LockToPropertiesOptionsPopup, so the popup shows
        /// the parameter bound to the button that opened it.
        /// </summary>
        private void SetDataContextOfLockToPropertiesOptionsPopup(Popup popup)
        {
            if (popup.PlacementTarget is CustomControls.Buttons.VectorButton button)
            {
                LockToPropertiesOptionsPopup.DataContext = button.DataContext;
            }
        }

        /// <summary>
        /// Only double parameters are forwarded. The direct cast throws if Service is not a
        /// BaseViewCoreService; the ?. only guards against null.
        /// </summary>
        private void UpdateParameterValue(FrameworkElement element)
        {
            if (element.DataContext is ParameterData<double> parameter)
            {
                ((BaseViewCoreService)Service)
                    ?.UpdateNumericParameterValue<double>(parameter);
            }
        }

        #endregion

        /// <summary>
        /// Checked means the property is now locked. Value and InternalValue are saved as the last
        /// unlocked values before UpdateValuesBasedOnLockedStatus runs, so the saved values are the
        /// ones from before the update.
        /// </summary>
        private void PropertyLockingButton_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is CustomControls.Buttons.VectorToggleButton button)
            {
                if (button.DataContext is LockToLevelParameterData<double> property)
                {
                    property.LastUnlockedValue = property.Value;
                    property.LastUnlockedInternalValue = property.InternalValue;

                    property.UpdateValuesBasedOnLockedStatus();
                }
            }
        }

        /// <summary>
        /// The mirror of the Checked handler: values shown while locked are saved as the last
        /// locked values before the status update.
        /// </summary>
        private void PropertyLockingButton_Unchecked(object sender, RoutedEventArgs e)
        {
            if (sender is CustomControls.Buttons.VectorToggleButton button)
            {
                if (button.DataContext is LockToLevelParameterData<double> property)
                {
                    property.LastLockedValue = property.Value;
                    property.LastLockedInternalValue = property.InternalValue;

                    property.UpdateValuesBasedOnLockedStatus();
                }
            }
        }

        #region Eventos de cliques

        /// <summary>
        /// Each click toggles the popup. If the sender is not a FrameworkElement, the placement
        /// target becomes null.
        /// </summary>
        private void ShowSettingsPopup_Click(object sender, RoutedEventArgs e)
        {
            SettingsPopup.PlacementTarget = sender as FrameworkElement;
            SettingsPopup.IsOpen = !SettingsPopup.IsOpen;
        }

        /// <summary>
        /// PlacementTarget is set before the DataContext helper runs, so the helper reads the
        /// button just clicked. The DataContext is also refreshed when the click closes the popup.
        /// </summary>
        private void ShowLockToPropertiesOptions_Click(object sender, RoutedEventArgs e)
        {
            LockToPropertiesOptionsPopup.PlacementTarget = sender as FrameworkElement;
            LockToPropertiesOptionsPopup.IsOpen = !LockToPropertiesOptionsPopup.IsOpen;
            SetDataContextOfLockToPropertiesOptionsPopup(LockToPropertiesOptionsPopup);
        }

        private void ShowLengthGlobalParameterOptions_Click(object sender, RoutedEventArgs e)
        {
            LengthGlobalParameterOptionsPopup.PlacementTarget = sender as FrameworkElement;
            LengthGlobalParameterOptionsPopup.IsOpen = !LengthGlobalParameterOptionsPopup.IsOpen;
            SetDataContextOfLengthGlobalParameterPopup(LengthGlobalParameterOptionsPopup);
        }

        /// <summary>
        /// Locking a global parameter and choosing a combo box entry both send the element's bound
        /// parameter to the service through UpdateParameterValue.
        /// </summary>
        private void GlobalParameterLockingButton_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement button)
            {
                UpdateParameterValue(button);
            }
        }

        private void GlobalParameterComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                UpdateParameterValue(element);
            }
        }

        #endregion

        /// <summary>
        /// The mask test requires both Control and Shift but ignores other modifiers, so
        /// Ctrl+Shift+Alt+Q also refreshes. Setting Handled stops the key from reaching child
        /// controls after this preview handler.
        /// </summary>
        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Atalhos de Controle + Shift

            if (e.Key == Key.Q
                && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {   // Atualiza a lista de ambientes
                e.Handled = true;
                Service?.RetrieveRooms(
                    ListInteraction.Refresh);
            }
            else if (e.Key == Key.E
                && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)
                && BuildButton.IsEnabled
                && BuildButton.IsVisible)
            {   // Executa a construção
                // The build shortcut uses the same gate a click has: the button must be enabled
                // and visible. The build goes through MakeRequest instead of being called
                // directly.
                e.Handled = true;
                ((RequestingClass)Service)?.MakeRequest(new Action(Service.BuildArchitecture));
            }
        }

        #region Botões de opções de sistema

        /// <summary>
        /// These two menu items choose between building wall finishes into one compound structure
        /// or as separate walls from finish face to finish face.
        /// </summary>
        private void WallFinishModeCompoundMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetWallFinishMode(WallFinishMode.CompoundStructure);
        }

        private void WallFinishModeMultipleWallsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetWallFinishMode(WallFinishMode.FinishFaceToFinishFace);
        }

        /// <summary>
        /// Each floor outline item passes one TLWallLocationLine value; six items cover centerline,
        /// core centerline, both finish faces and both core faces.
        /// </summary>
        private void FloorOutlineLimitWallCenterlineMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetFloorOutlineLimit(TLWallLocationLine.WallCenterlineAlign);
        }

        private void FloorOutlineLimitCoreCenterlineMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetFloorOutlineLimit(TLWallLocationLine.CoreCenterlineAlign);
        }

        private void FloorOutlineLimitFinishFaceExteriorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetFloorOutlineLimit(TLWallLocationLine.FinishFaceExteriorAlign);
        }

        private void FloorOutlineLimitFinishFaceInteriorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetFloorOutlineLimit(TLWallLocationLine.FinishFaceInteriorAlign);
        }

        private void FloorOutlineLimitCoreFaceExteriorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetFloorOutlineLimit(TLWallLocationLine.CoreExteriorAlign);
        }

        private void FloorOutlineLimitCoreFaceInteriorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetFloorOutlineLimit(TLWallLocationLine.CoreInteriorAlign);
        }

        /// <summary>
        /// Same six location-line choices as the floor items, applied to the ceiling outline.
        /// </summary>
        private void CeilingOutlineLimitWallCenterlineMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetCeilingOutlineLimit(TLWallLocationLine.WallCenterlineAlign);
        }

        private void CeilingOutlineLimitCoreCenterlineMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetCeilingOutlineLimit(TLWallLocationLine.CoreCenterlineAlign);
        }

        private void CeilingOutlineLimitFinishFaceExteriorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetCeilingOutlineLimit(TLWallLocationLine.FinishFaceExteriorAlign);
        }

        private void CeilingOutlineLimitFinishFaceInteriorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetCeilingOutlineLimit(TLWallLocationLine.FinishFaceInteriorAlign);
        }

        private void CeilingOutlineLimitCoreFaceExteriorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetCeilingOutlineLimit(TLWallLocationLine.CoreExteriorAlign);
        }

        private void CeilingOutlineLimitCoreFaceInteriorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetCeilingOutlineLimit(TLWallLocationLine.CoreInteriorAlign);
        }

        #endregion

        #region Botões de ação

        /// <summary>
        /// Clicking the row's label area flips the toggle. Because IsChecked is a bool?, negating
        /// null leaves it null, so an indeterminate toggle stays indeterminate.
        /// </summary>
        private void IsTypeRenamingAllowed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsTypeRenamingAllowedToggleButton.IsChecked = !IsTypeRenamingAllowedToggleButton.IsChecked;
        }

        /// <summary>
        /// Same label-click toggle as above, for the continuous-walls option.
        /// </summary>
        private void IsCreateContinuousWalls_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsCreateContinuousWallsToggleButton.IsChecked = !IsCreateContinuousWallsToggleButton.IsChecked;
        }

        /// <summary>
        /// Same label-click toggle, for the join-geometry option.
        /// </summary>
        private void IsJoinGeometryAllowed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsJoinGeometryAllowedToggleButton.IsChecked = !IsJoinGeometryAllowedToggleButton.IsChecked;
        }

        /// <summary>
        /// Same label-click toggle, for the curtain-wall offset option.
        /// </summary>
        private void PreventCurtainWallOffset_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PreventCurtainWallOffsetToggleButton.IsChecked = !PreventCurtainWallOffsetToggleButton.IsChecked;
        }

        /// <summary>
        /// Same label-click toggle, for the create-parts option.
        /// </summary>
        private void ShouldCreateParts_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ShouldCreatePartsToggleButton.IsChecked = !ShouldCreatePartsToggleButton.IsChecked;
        }

        #endregion

        #region Operações de ação principais

        /// <summary>
        /// Same refresh that Ctrl+Shift+Q triggers.
        /// </summary>
        private void OverrideListButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.RetrieveRooms(
                    ListInteraction.Refresh);
        }

        /// <summary>
        /// Import is left entirely to the service; no view state changes here.
        /// </summary>
        private void ImportDataButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.ImportData();
        }

        /// <summary>
        /// Export is likewise left entirely to the service.
        /// </summary>
        private void ExportDataButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.ExportData();
        }

        /// <summary>
        /// Same request path as the Ctrl+Shift+E shortcut, with no extra checks, since WPF does not
        /// raise Click on a disabled button.
        /// </summary>
        private void BuildButton_Click(object sender, RoutedEventArgs e)
        {
            ((RequestingClass)Service)?.MakeRequest(new Action(Service.BuildArchitecture));
        }

        #endregion

        #endregion

    }
}
