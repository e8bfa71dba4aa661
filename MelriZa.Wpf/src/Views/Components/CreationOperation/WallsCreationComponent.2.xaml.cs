/*
 * Code-behind for an operation panel that gathers wall-creation settings and passes the work to a
 * WallsCreationComponentCoreService. The constructor builds a WallsByLinesCreationData from the
 * list owner's source elements, then creates the service, loads the XAML and sets the control as
 * its own DataContext. The list-separators and create-walls buttons, and the Ctrl+Shift+W and
 * Ctrl+Shift+E shortcuts, send RetrieveRoomSeparators or CreateWalls through the service's
 * MakeRequest. The other handlers open popups with the clicked button's DataContext, save or apply
 * parameter values, and toggle option switches from their labels.
 */
namespace MelriZa.Views.Components.CreationOperation
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using MelriZa.Abstractions.BaseControls;
    using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
    using MelriZa.CustomControls.Buttons;
    using MelriZa.Enums;
    using MelriZa.Enums.Modes;
    using MelriZa.Extensions;
    using MelriZa.Model.Dtos.Features.CreationOperation;
    using MelriZa.Model.Dtos.Storage;
    using MelriZa.Model.Tree.Items;
    using MelriZa.Services.Features.CreationOperation;

    #region Interfaces
    using Abstractions.Interfaces.Application;
    using Abstractions.Interfaces.Model.Data.Operation;
    using Abstractions.Interfaces.Services;
    using Abstractions.Interfaces.UI;
    using MelriZa.Services.Features.Base;
    #endregion

    public partial class WallsCreationComponent : OperationControlBase, IWallsCreationComponent<ElementItem>
    {
        /// <summary>
        /// ListOwner may be null for the OwnerListControl lookup, and a first list control of the
        /// wrong type gives a null OwnerListControl. The GetData cast below still needs ListOwner
        /// to implement IMainListOwnerUserControl&lt;ElementItem&gt;, or it throws.
        /// </summary>
        public WallsCreationComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
        {
            // Cap a base -> Preenche a list control deste componente
            this.OwnerListControl = this.ListOwner?.GetListControls()?.FirstOrDefault()
                    as Abstractions.Interfaces.UI.Controls.Generic.IListControl<ElementItem>;

            // Data is set before InitializeComponent because handlers such as
            // CreationByRoomLinesModeComboBox_SelectionChanged read Data without a null check.
            this.Data = new WallsByLinesCreationData();
            // The new data takes its SourceElements from the owner's own operation data, so the
            // elements listed there are the ones the walls are built from.
            this.Data.SourceElements = ((Abstractions.Interfaces.UI.Controls.Generic.IMainListOwnerUserControl<ElementItem>)this.ListOwner).GetData().SourceElements;

            this.Service = new WallsCreationComponentCoreService<ElementItem>(app, this);
            this.Service.SetInitialValues();

            this.SetResources(app);

            this.InitializeComponent();

            #region Data Context Bindings

            // DataContext is set after the XAML loads, so bindings resolve against this control's
            // own members, such as Data and its properties.
            this.DataContext = this;

            #endregion
        }

        #region Data

        public override IOperationData GetData() => Data;

        #endregion

        #region Services

        public override IOperationComponentCoreService GetService() => Service;

        #endregion

        #region Events

        public void OnListUpdate()
        {
        }

        #region Helper Methods

        #region Set Dialog Popups Data Context

        /// <summary>
        /// Each popup helper copies the DataContext only when the popup's PlacementTarget is a
        /// VectorButton. For any other target, the popup keeps whatever DataContext it had before.
        /// </summary>
        private void SetDataContextOfIntGlobalParameterPopup(Popup popup)
        {
            if (popup.PlacementTarget is VectorButton button)
            {
                this.IntGlobalParameterOptionsPopup.DataContext = button.DataContext;
            }
        }

        private void SetDataContextOfLengthGlobalParameterPopup(Popup popup)
        {
            if (popup.PlacementTarget is VectorButton button)
            {
                this.LengthGlobalParameterOptionsPopup.DataContext = button.DataContext;
            }
        }

        private void SetDataContextOfLockToPropertiesOptionsPopup(Popup popup)
        {
            if (popup.PlacementTarget is VectorButton button)
            {
                this.LockToPropertiesOptionsPopup.DataContext = button.DataContext;
            }
        }

        #endregion

        /// <summary>
        /// The parameter object is found by its runtime type: ParameterData&lt;double&gt; or
        /// ParameterData&lt;int&gt; goes to the matching service overload. Any other DataContext,
        /// and a null Service, leave things unchanged.
        /// </summary>
        private void UpdateParameterValue(FrameworkElement element)
        {
            if (element.DataContext is ParameterData<double> @double)
            {
                this.Service?.UpdateNumericParameterValue(@double);
            }
            else if (element.DataContext is ParameterData<int> @int)
            {
                this.Service?.UpdateNumericParameterValue(@int);
            }
        }

        #endregion

        #endregion

        #region Control Event Handling

        /// <summary>
        /// These shortcuts are the keyboard form of the two action buttons and are handled only
        /// while that button is enabled and visible. Otherwise the key event is not marked handled
        /// and keeps routing.
        /// </summary>
        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only the Ctrl and Shift bits are masked, so pressing Alt as well, as in
            // Ctrl+Shift+Alt+W, still matches.
            if (e.Key == Key.W
                && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift))
                == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                if (this.ListSeparatorsButton.IsEnabled && this.ListSeparatorsButton.IsVisible)
                {
                    e.Handled = true;
                    // This passes the same service method that ListSeparatorsButton_Click passes,
                    // so a click and the shortcut take one request path.
                    this.Service.MakeRequest(this.Service.RetrieveRoomSeparators);
                    return;
                }
            }
            else if (e.Key == Key.E
                && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift))
                == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                if (this.CreateWallsButton.IsEnabled && this.CreateWallsButton.IsVisible)
                {
                    e.Handled = true;
                    this.Service.MakeRequest(this.Service.CreateWalls);
                    return;
                }
            }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// Before the status update runs, the current Value and InternalValue are saved as the last
        /// unlocked pair, so the values shown before checking can be restored later. Only
        /// LockToLevelParameterData&lt;double&gt; contexts are affected.
        /// </summary>
        private void PropertyLockingButton_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is VectorToggleButton vectorButton)
            {
                if (vectorButton.DataContext is LockToLevelParameterData<double> @double)
                {
                    @double.LastUnlockedValue = @double.Value;
                    @double.LastUnlockedInternalValue = @double.InternalValue;
                    @double.UpdateValuesBasedOnLockedStatus();
                }
            }
        }

        /// <summary>
        /// This mirrors the Checked handler: the values in place before unchecking are stored as
        /// the last locked pair, then the values are recomputed.
        /// </summary>
        private void PropertyLockingButton_Unchecked(object sender, RoutedEventArgs e)
        {
            if (sender is VectorToggleButton vectorButton)
            {
                if (vectorButton.DataContext is LockToLevelParameterData<double> @double)
                {
                    @double.LastLockedValue = @double.Value;
                    @double.LastLockedInternalValue = @double.InternalValue;
                    @double.UpdateValuesBasedOnLockedStatus();
                }
            }
        }

        /// <summary>
        /// Each click flips IsOpen, so clicking the same button again closes the popup.
        /// </summary>
        private void ShowSettingsPopup_Click(object sender, RoutedEventArgs e)
        {
            this.SettingsPopup.PlacementTarget = sender as FrameworkElement;
            this.SettingsPopup.IsOpen = !this.SettingsPopup.IsOpen;
        }

        private void ShowLockToPropertiesOptions_Click(object sender, RoutedEventArgs e)
        {
            this.LockToPropertiesOptionsPopup.PlacementTarget = sender as FrameworkElement;
            this.LockToPropertiesOptionsPopup.IsOpen = !this.LockToPropertiesOptionsPopup.IsOpen;

            // PlacementTarget is assigned first because the helper reads it to find the button
            // whose DataContext the popup should show.
            this.SetDataContextOfLockToPropertiesOptionsPopup(this.LockToPropertiesOptionsPopup);
        }

        private void ShowIntGlobalParameterOptions_Click(object sender, RoutedEventArgs e)
        {
            this.IntGlobalParameterOptionsPopup.PlacementTarget = sender as FrameworkElement;
            this.IntGlobalParameterOptionsPopup.IsOpen = !this.IntGlobalParameterOptionsPopup.IsOpen;

            this.SetDataContextOfIntGlobalParameterPopup(this.IntGlobalParameterOptionsPopup);
        }

        private void ShowLengthGlobalParameterOptions_Click(object sender, RoutedEventArgs e)
        {
            this.LengthGlobalParameterOptionsPopup.PlacementTarget = sender as FrameworkElement;
            this.LengthGlobalParameterOptionsPopup.IsOpen = !this.LengthGlobalParameterOptionsPopup.IsOpen;

            this.SetDataContextOfLengthGlobalParameterPopup(this.LengthGlobalParameterOptionsPopup);
        }

        /// <summary>
        /// When a global parameter is locked, its current value is sent to the service through the
        /// same type dispatch that combo-box changes use.
        /// </summary>
        private void GlobalParameterLockingButton_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                this.UpdateParameterValue(element);
            }
        }

        private void GlobalParameterComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                this.UpdateParameterValue(element);
            }
        }

        #region Option Text Blocks

        /// <summary>
        /// IsChecked is a bool?, so the lifted negation turns true into false and false into true,
        /// but a null state stays null.
        /// </summary>
        private void DeleteLines_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) => this.DeleteLinesToggleButton.IsChecked = !this.DeleteLinesToggleButton.IsChecked;

        private void IsByAxis_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) => this.IsByAxisToggleButton.IsChecked = !this.IsByAxisToggleButton.IsChecked;

        private void IsLongestLine_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) => this.IsLongestLineReferenceToggleButton.IsChecked = !this.IsLongestLineReferenceToggleButton.IsChecked;

        private void IsChangingType_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) => this.IsChangingTypeToggleButton.IsChecked = !this.IsChangingTypeToggleButton.IsChecked;

        private void IsCreateContinuousWalls_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) => this.IsCreateContinuousWallsToggleButton.IsChecked = !this.IsCreateContinuousWallsToggleButton.IsChecked;

        private void IsJoinGeometryAllowed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) => this.IsJoinGeometryAllowedToggleButton.IsChecked = !this.IsJoinGeometryAllowedToggleButton.IsChecked;

        private void IsJoinEndAllowed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) => this.IsJoinEndAllowedToggleButton.IsChecked = !this.IsJoinEndAllowedToggleButton.IsChecked;

        private void IsMiterJoinAllowed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) => this.IsMiterJoinAllowedToggleButton.IsChecked = !this.IsMiterJoinAllowedToggleButton.IsChecked;

        private void IsRoomBoundingAllowed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) => this.SourceElementsIsRoomBoundingAllowedToggleButton.IsChecked = !this.SourceElementsIsRoomBoundingAllowedToggleButton.IsChecked;

        private void CreateRoomsAfterwards_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) => this.CreateRoomsAfterwardsToggleButton.IsChecked = !this.CreateRoomsAfterwardsToggleButton.IsChecked;

        /// <summary>
        /// Turning on room creation also turns on room bounding, and a null state counts as off.
        /// Turning room creation off later does not turn room bounding off.
        /// </summary>
        private void CreateRoomsAfterwardsToggleButton_Toggled(object sender, RoutedEventArgs e)
        {
            if (this.CreateRoomsAfterwardsToggleButton.IsChecked.GetValueOrDefault())
            {
                if (!this.SourceElementsIsRoomBoundingAllowedToggleButton.IsChecked.GetValueOrDefault())
                {
                    this.SourceElementsIsRoomBoundingAllowedToggleButton.IsChecked = true;
                }
            }
        }

        private void AdjustWallTypeToFunction_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) => this.SourceElementsAdjustWallTypeToFunctionToggleButton.IsChecked = !this.SourceElementsAdjustWallTypeToFunctionToggleButton.IsChecked;

        #endregion

        /// <summary>
        /// This reads the mode from Data, not from the event arguments. In Offset mode the owner
        /// list is moved to ListLevel.First, and nothing happens if the owner list control or its
        /// service is null.
        /// </summary>
        private void CreationByRoomLinesModeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.Data.CreationByRoomLinesMode.Equals(CreationByRoomLinesMode.Offset))
            {
                this.OwnerListControl?.Service?.ChangeListLevel(ListLevel.First, false);
            }
        }

        private void ListSeparatorsButton_Click(object sender, RoutedEventArgs e)
        {
            this.Service.MakeRequest(this.Service.RetrieveRoomSeparators);
        }

        /// <summary>
        /// This sends the same CreateWalls request as Ctrl+Shift+E, but it does not check the
        /// button's visibility the way the shortcut does.
        /// </summary>
        private void CreateWallsButton_Click(object sender, RoutedEventArgs e)
        {
            this.Service.MakeRequest(this.Service.CreateWalls);
        }

        #endregion
    }
}
