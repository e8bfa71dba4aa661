/*
 * Code-behind for a fixed-size feature window that shows a room list and sends the user's choices
 * to an XpressViewCoreService. The service gets the view itself, and nearly every menu, button and
 * shortcut handler forwards to it. The constructor works in a set order: base dependencies, the
 * list control, Data and the service come first, then the XAML, then the list is placed in its
 * slot, and the DataContext is set last. The option popups take the DataContext of the button that
 * opened them, so one popup can edit whichever parameter that button is bound to. The lock toggle
 * handlers save the current values before they recalculate them.
 */
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI.Features;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Services.Features;
using MelriZa.Extensions;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Dtos.Settings;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Model.Tree.Items;
using MelriZa.Views.Lists;
using MelriZa.Enums.MainStructure;
using MelriZa.Enums.Modes;
using MelriZa.Enums;
using MelriZa.Enums.Host;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using CheckBox = MelriZa.CustomControls.Buttons.VectorToggleButton;
using VectorButton = MelriZa.CustomControls.Buttons.VectorButton;
using Keyboard = System.Windows.Input.Keyboard;
using Key = System.Windows.Input.Key;
using TextBox = System.Windows.Controls.TextBox;
using MelriZa.Abstractions.Interfaces.UI;

namespace MelriZa.Views.Features
{
    /// <summary>
    /// Interação lógica para XpressView.xam
    /// </summary>
    public partial class XpressView : MainOneListOwnerControlBase<RoomItem>, IXpressView<RoomItem>
    {
        /// <summary>
        /// Holds the feature's state, starting with rooms as the source elements. GetData hands it
        /// to callers as IMainControlData.
        /// </summary>
        public XpressData Data { get; }
        /// <summary>
        /// Built in the constructor with App and this view. The handlers below reach it through the
        /// null-conditional operator, so they do nothing if it is null.
        /// </summary>
        public XpressViewCoreService<RoomItem> Service { get; }

        /// <summary>
        /// The window defaults to 1000 by 500, and its minimum size is the same, so it can grow but
        /// not shrink below that.
        /// </summary>
        public XpressView(IApp app, string viewTitle = "Xpress") : base(app, viewTitle)
        {
            DefaultWindowSettings = new ViewSettings()
            {
                WindowWidth = 1000,
                WindowHeight = 500,
                MinWindowWidth = 1000,
                MinWindowHeight = 500,
            };

            MainContainerType = MainContainerType.Autonomous;

            // Runs before the list view is created, because the list view is given App and this
            // view.
            InitializeBaseDependencies(app);

            ListControl = new RoomListView(App, this, false);

            Data = new XpressData
            {
                SourceElements = SourceElements.Rooms
            };

            // Data is assigned just above, so it already exists when the service is built with
            // this view.
            Service = new(App, this);

            Service.SetInitialValues();

            // Called before InitializeComponent, so whatever it sets is in place when the XAML
            // elements are created.
            SetResources(null);

            InitializeComponent();

            // ItemsListSlot exists only after InitializeComponent, so the list control can be
            // placed in it only from this point.
            ItemsListSlot.Content = ListControl;

            // If App, StateManager or FeaturesStorage is null, the chain stops and the view is not
            // registered.
            App?.StateManager?.FeaturesStorage?.AddInstance<XpressView>(this);

            Service?.SetCollections();

            // Set last so that XAML bindings resolve against this view's Data and Service
            // properties.
            DataContext = this;
        }

        public override IMainControlData GetData() { return (Data); }

        public override IMainControlCoreService GetService() { return (Service); }

        public override void ListUpdate(IView listControl)
        {
        }

        #region Privates

        /// <summary>
        /// If PlacementTarget is not a VectorButton, for example null because the sender was not a
        /// FrameworkElement, the popup keeps the DataContext it already had.
        /// </summary>
        private void SetDataContextOfLengthGlobalParameterPopup(Popup popup)
        {
            // Para o PopUp do botão de opções do Comprimento do Ambiente 
            // conseguir alterar as propriedades de 'LengthGlobal' corretamente.
            VectorButton button = popup.PlacementTarget as VectorButton;

            if (button != null)
            {
                // Define o contexto do Popup o mesmo do botão (popup.PlacementTarget).
                LengthGlobalParameterOptionsPopup.DataContext = button.DataContext;
            }
        }

        private void SetDataContextOfLockToPropertiesOptionsPopup(Popup popup)
        {
            // Para o PopUp do botão de opções do 'Lock To Length' conseguir alterar 
            // a propriedade 'IsLockedToLevel' de 'LockToLevelParameterData' corretamente.
            VectorButton button = popup.PlacementTarget as VectorButton;

            if (button != null)
            {
                // Define o contexto do Popup o mesmo do botão (popup.PlacementTarget).
                LockToPropertiesOptionsPopup.DataContext = button.DataContext;
            }
        }

        /// <summary>
        /// Used by both the global locking toggle and the combo box. Only elements whose
        /// DataContext is a ParameterData&lt;double&gt; are handled; any other element is ignored.
        /// </summary>
        private void UpdateParameterValue(FrameworkElement element)
        {
            // Para 'HeightGlobalParameter', 'ParapetHeightGlobalParameter' e 'LengthGlobalParameter':
            // atualiza o valor do parâmetro e o respectivo índice selecionado no ComboBox.
            ParameterData<double> parameter = element.DataContext as ParameterData<double>;

            if (parameter != null)
            {
                // Atualiza o Index e o Value para refletir as alterações na combobox.
                Service?.UpdateNumericParameterValue<double>(parameter);
            }
        }

        #endregion

        #region Privates Checks

        /// <summary>
        /// Checking the toggle leaves the unlocked state, so the current Value and InternalValue
        /// are saved as the last unlocked pair before the lock status recalculates them. If the
        /// user then enters 3.0 and the toggle is checked, 3.0 is kept in LastUnlockedValue.
        /// </summary>
        private void PropertyLockingButton_Checked(object sender, RoutedEventArgs e)
        {
            // Para 'HeightGlobalParameter' e 'ParapetHeightGlobalParameter': atualiza 
            // os valores dos parâmetros cada vez que o PropertyLocking é alterado.
            if (sender is CheckBox checkbox)
            {
                // Retorna o parâmetro que utiliza a lógica LockToProperties.
                if (checkbox.DataContext is LockToLevelParameterData<double> parameter)
                {
                    // Armazena os últimos valores dos Parameters antes de serem atualizados.
                    parameter.LastUnlockedValue = parameter.Value;
                    parameter.LastUnlockedInternalValue = parameter.InternalValue;

                    // Atualiza os valores do Parameter com base no LockStatus.
                    DataExtensions.UpdateValuesBasedOnLockedStatus(parameter);
                }
            }
        }

        /// <summary>
        /// The mirror of the Checked handler: leaving the locked state saves the current pair as
        /// the last locked values, then the same recalculation runs. Only
        /// LockToLevelParameterData&lt;double&gt; contexts are handled.
        /// </summary>
        private void PropertyLockingButton_Unchecked(object sender, RoutedEventArgs e)
        {
            // Para LockToPropertiesData.
            if (sender is CheckBox checkBox)
            {
                if (checkBox.DataContext is LockToLevelParameterData<double> parameter)
                {
                    // Armazena os últimos valores em LockBasedOn do Parameter.
                    parameter.LastLockedValue = parameter.Value;
                    parameter.LastLockedInternalValue = parameter.InternalValue;

                    // Atualiza os valores com base no LockStatus.
                    DataExtensions.UpdateValuesBasedOnLockedStatus(parameter);
                }
            }
        }

        #endregion

        #region Settings

        /// <summary>
        /// PlacementTarget is set to the clicked element so the popup opens next to it. Each click
        /// flips IsOpen, so a second click closes the popup.
        /// </summary>
        private void ShowSettingsPopup_Click(object sender, RoutedEventArgs e)
        {
            SettingsPopup.PlacementTarget = sender as FrameworkElement;
            SettingsPopup.IsOpen = !SettingsPopup.IsOpen;
        }

        /// <summary>
        /// Works like the settings popup, with one extra step that copies the DataContext
        /// afterwards.
        /// </summary>
        private void ShowLockToPropertiesOptions_Click(object sender, RoutedEventArgs e)
        {
            LockToPropertiesOptionsPopup.PlacementTarget = sender as FrameworkElement;
            LockToPropertiesOptionsPopup.IsOpen = !LockToPropertiesOptionsPopup.IsOpen;

            // The DataContext is copied after PlacementTarget is set, so the popup's IsLockedToLevel
            // binding points at the parameter of the button that was just clicked. This also runs
            // when the click closes the popup.
            SetDataContextOfLockToPropertiesOptionsPopup(LockToPropertiesOptionsPopup);
        }

        /// <summary>
        /// Same order as the lock options handler: the target is set first, then the DataContext is
        /// copied from it, so the popup edits the clicked button's LengthGlobal parameter.
        /// </summary>
        private void ShowLengthGlobalParameterOptions_Click(object sender, RoutedEventArgs e)
        {
            LengthGlobalParameterOptionsPopup.PlacementTarget = sender as FrameworkElement;
            LengthGlobalParameterOptionsPopup.IsOpen = !LengthGlobalParameterOptionsPopup.IsOpen;

            SetDataContextOfLengthGlobalParameterPopup(LengthGlobalParameterOptionsPopup);
        }

        /// <summary>
        /// Both this handler and the combo box selection handler go through UpdateParameterValue,
        /// so the index and the value are refreshed the same way.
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
        /// Only the Control and Shift bits are compared, so extra modifiers still match. With
        /// Ctrl+Shift+Alt+Q, Modifiers masked by Control|Shift gives Control|Shift, and the
        /// shortcut fires.
        /// </summary>
        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Atalhos de teclado disponíveis para esta janela.
            // CTRL + SHIFT + Q
            if (e.Key == Key.Q && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) ==
                (ModifierKeys.Control | ModifierKeys.Shift))
            {
                // Marking the event handled stops the key from being processed any further once a
                // shortcut has matched.
                e.Handled = true;
                // Does the same thing as OverrideListButton_Click.
                Service?.RetrieveRooms(ListInteraction.Override);
            }
            // CTRL + SHIFT + E
            else if (e.Key == Key.E && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) ==
            (ModifierKeys.Control | ModifierKeys.Shift) && this.BuildButton.IsEnabled && this.BuildButton.IsVisible)
            {
                e.Handled = true;
                // The build is passed to MakeRequest as an Action instead of being called
                // directly, the same way BuildButton_Click does it.
                Service?.MakeRequest(new Action(Service.BuildArchitecture));
            }
        }

        #endregion

        #region Handlers

        /// <summary>
        /// Each menu item sends one WallFinishMode value to the service; this item sends Compound
        /// and the next one sends MultipleWalls.
        /// </summary>
        private void WallFinishModeCompoundMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetWallFinishMode(WallFinishMode.Compound);
        }

        private void WallFinishModeMultipleWallsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetWallFinishMode(WallFinishMode.MultipleWalls);
        }

        /// <summary>
        /// The six floor items each send one TLWallLocationLine value to SetFloorOutlineLimit. The
        /// six ceiling items below use the same values with SetCeilingOutlineLimit.
        /// </summary>
        private void FloorOutlineLimitWallCenterlineMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // set limit to wall_centerline
            Service?.SetFloorOutlineLimit(TLWallLocationLine.WallCenterline);
        }

        private void FloorOutlineLimitCoreCenterlineMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // set limit to WallLocationLine.CoreCenterline
            Service?.SetFloorOutlineLimit(TLWallLocationLine.CoreCenterline);
        }

        private void FloorOutlineLimitFinishFaceExteriorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetFloorOutlineLimit(TLWallLocationLine.FinishFaceExterior);
        }

        private void FloorOutlineLimitFinishFaceInteriorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetFloorOutlineLimit(TLWallLocationLine.FinishFaceInterior);
        }

        private void FloorOutlineLimitCoreFaceExteriorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetFloorOutlineLimit(TLWallLocationLine.CoreFaceExterior);
        }

        private void FloorOutlineLimitCoreFaceInteriorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetFloorOutlineLimit(TLWallLocationLine.CoreFaceInterior);
        }

        private void CeilingOutlineLimitWallCenterlineMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // set limit to wall_centerline
            Service?.SetCeilingOutlineLimit(TLWallLocationLine.WallCenterline);
        }

        private void CeilingOutlineLimitCoreCenterlineMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // set limit to WallLocationLine.CoreCenterline
            Service?.SetCeilingOutlineLimit(TLWallLocationLine.CoreCenterline);
        }

        private void CeilingOutlineLimitFinishFaceExteriorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetCeilingOutlineLimit(TLWallLocationLine.FinishFaceExterior);
        }

        private void CeilingOutlineLimitFinishFaceInteriorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetCeilingOutlineLimit(TLWallLocationLine.FinishFaceInterior);
        }

        private void CeilingOutlineLimitCoreFaceExteriorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetCeilingOutlineLimit(TLWallLocationLine.CoreFaceExterior);
        }

        private void CeilingOutlineLimitCoreFaceInteriorMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetCeilingOutlineLimit(TLWallLocationLine.CoreFaceInterior);
        }

        /// <summary>
        /// Clicking the label flips the toggle. IsChecked is a bool?, so if it is null, negating it
        /// leaves it null. The next four handlers work the same way for their own toggles.
        /// </summary>
        private void IsTypeRenamingAllowed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.IsTypeRenamingAllowedToggleButton.IsChecked = !this.IsTypeRenamingAllowedToggleButton.IsChecked;
        }

        private void IsCreateContinuousWalls_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.IsCreateContinuousWallsToggleButton.IsChecked = !this.IsCreateContinuousWallsToggleButton.IsChecked;
        }

        private void IsJoinGeometryAllowed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.IsJoinGeometryAllowedToggleButton.IsChecked = !this.IsJoinGeometryAllowedToggleButton.IsChecked;
        }

        private void PreventCurtainWallOffset_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.PreventCurtainWallOffsetToggleButton.IsChecked = !this.PreventCurtainWallOffsetToggleButton.IsChecked;
        }

        private void ShouldCreateParts_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.ShouldCreatePartsToggleButton.IsChecked = !this.ShouldCreatePartsToggleButton.IsChecked;
        }

        /// <summary>
        /// Uses ListInteraction.Override, the same as the Ctrl+Shift+Q shortcut.
        /// </summary>
        private void OverrideListButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.RetrieveRooms(ListInteraction.Override);
        }

        /// <summary>
        /// Import and export are handled entirely by the service; the view only starts them.
        /// </summary>
        private void ImportDataButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.ImportData();
        }

        private void ExportDataButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.ExportData();
        }

        /// <summary>
        /// Runs through MakeRequest just like the Ctrl+Shift+E shortcut, but it does not check the
        /// button's state, because the button can be clicked only when it is usable.
        /// </summary>
        private void BuildButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.MakeRequest(new Action(Service.BuildArchitecture));
        }

        #endregion
    }
}
