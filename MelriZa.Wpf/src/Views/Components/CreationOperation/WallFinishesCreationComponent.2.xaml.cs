/*
 * Code-behind for a WPF panel that creates wall finishes. The constructor attaches to the owning
 * view's first list control, builds a WallFinishesCreationData seeded with that owner's source
 * elements, and hands itself to a core service that sets initial values before the XAML loads.
 * Button clicks and Ctrl+Shift shortcuts pass wall, layer, end-finish and room-boundary actions to
 * the service through MakeRequest. The option popups are shared: each one takes the DataContext of
 * the VectorButton that opened it, so one popup can edit whichever parameter row was clicked.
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
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.CustomControls.Buttons;
using MelriZa.Enums;
using MelriZa.Extensions;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.CreationOperation;
using PlacementMode = MelriZa.Enums.Modes.PlacementMode;

namespace MelriZa.Views.Components.CreationOperation
{
    public partial class WallFinishesCreationComponent : OperationControlBase, IWallFinishesCreationComponent<ElementItem>
    {
        public WallFinishesCreationComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
        {
            // Null propagation leaves OwnerListControl null when there is no owner, the owner has
            // no list controls, or the first control is not an IListControl<ElementItem>.
            OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;
            // Unlike the line above, this needs a non-null ListOwner that implements
            // IMainListOwnerUserControl<ElementItem>. Otherwise the cast throws
            // InvalidCastException, or GetData is called on null.
            Data = new WallFinishesCreationData() { SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements };

            // Data is assigned first, so the service gets a component whose Data already exists
            // when SetInitialValues runs.
            Service = new WallFinishesCreationComponentCoreService<ElementItem>(app, this);
            Service.SetInitialValues();

            SetResources(app);
            InitializeComponent();
            // With the component as its own DataContext, XAML bindings resolve against its
            // properties, such as Data and Service.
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
            // Null-conditional, so a list update that arrives while Service is null does nothing.
            Service?.OnListUpdate();
        }

        private void SetDataContextOfLengthGlobalParameterPopup(Popup popup)
        {
            // If the popup's target is not a VectorButton (for example, null because the clicked
            // sender was not a FrameworkElement), the popup keeps its previous DataContext.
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

        private void UpdateParameterValue(FrameworkElement element)
        {
            // Only contexts typed ParameterData<double> reach the service. Any other DataContext
            // is silently ignored.
            if (element.DataContext is ParameterData<double> data)
            {
                Service?.UpdateNumericParameterValue(data);
            }
        }

        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Masking with Ctrl|Shift and comparing for equality requires both keys to be held.
            // Alt is masked out, so Ctrl+Shift+Alt+W still matches, while Ctrl+W alone does not.
            if (e.Key == Key.W && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                // The shortcut works only while its button is enabled and visible. Handled is set
                // only then; otherwise the key keeps routing to other handlers.
                if (ListRoomBoundariesButton.IsEnabled && ListRoomBoundariesButton.IsVisible)
                {
                    e.Handled = true;
                    Service?.MakeRequest(Service.RetrieveRoomBoundaries);
                }
            }
            else if (e.Key == Key.E && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                // && binds tighter than ||, so either of the two end-finish buttons qualifies. The
                // chain sets precedence: end finishes first, then walls, then layers. Only the
                // first match runs.
                if (FilteringCreateFinishInWallEndsButton.IsEnabled && FilteringCreateFinishInWallEndsButton.IsVisible ||
                    PickingFinishInWallEndsButton.IsEnabled && PickingFinishInWallEndsButton.IsVisible)
                {
                    e.Handled = true;
                    Service?.MakeRequest(Service.CreateFinishInWallEnds);
                }
                else if (CreateWallsButton.IsEnabled && CreateWallsButton.IsVisible)
                {
                    e.Handled = true;
                    Service?.MakeRequest(Service.CreateWalls);
                }
                else if (CreateFinishLayerButton.IsEnabled && CreateFinishLayerButton.IsVisible)
                {
                    e.Handled = true;
                    Service?.MakeRequest(Service.CreateWallLayers);
                }
            }
        }

        private void PropertyLockingButton_Checked(object sender, RoutedEventArgs e)
        {
            // Checking the lock saves the current value as the last unlocked value. It is captured
            // before UpdateValuesBasedOnLockedStatus runs, so it holds the value shown at the
            // moment of toggling.
            if (sender is VectorToggleButton button && button.DataContext is LockToLevelParameterData<double> data)
            {
                data.LastUnlockedValue = data.Value;
                data.LastUnlockedInternalValue = data.InternalValue;
                data.UpdateValuesBasedOnLockedStatus();
            }
        }

        private void PropertyLockingButton_Unchecked(object sender, RoutedEventArgs e)
        {
            if (sender is VectorToggleButton button && button.DataContext is LockToLevelParameterData<double> data)
            {
                // This mirrors the Checked handler: unlocking saves the current value as the last
                // locked value before the update runs.
                data.LastLockedValue = data.Value;
                data.LastLockedInternalValue = data.InternalValue;
                data.UpdateValuesBasedOnLockedStatus();
            }
        }

        private void ShowSettingsPopup_Click(object sender, RoutedEventArgs e)
        {
            SettingsPopup.PlacementTarget = sender as FrameworkElement;
            // The handler toggles rather than opens, so clicking the same button a second time
            // closes the popup.
            SettingsPopup.IsOpen = !SettingsPopup.IsOpen;
        }

        private void ShowLockToPropertiesOptions_Click(object sender, RoutedEventArgs e)
        {
            LockToPropertiesOptionsPopup.PlacementTarget = sender as FrameworkElement;
            LockToPropertiesOptionsPopup.IsOpen = !LockToPropertiesOptionsPopup.IsOpen;
            // The DataContext is copied on both opening and closing. Two parameter rows can share
            // this popup because each click rebinds it to the clicking button's row.
            SetDataContextOfLockToPropertiesOptionsPopup(LockToPropertiesOptionsPopup);
        }

        private void ShowLengthGlobalParameterOptions_Click(object sender, RoutedEventArgs e)
        {
            LengthGlobalParameterOptionsPopup.PlacementTarget = sender as FrameworkElement;
            LengthGlobalParameterOptionsPopup.IsOpen = !LengthGlobalParameterOptionsPopup.IsOpen;
            // This follows the same toggle-then-rebind order as the lock-to-properties popup.
            SetDataContextOfLengthGlobalParameterPopup(LengthGlobalParameterOptionsPopup);
        }

        private void GlobalParameterLockingButton_Checked(object sender, RoutedEventArgs e)
        {
            // Only the Checked event is handled here. Unchecking a global parameter lock does not
            // push a value to the service from this handler.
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

        private void PlacementModeAdditionInternalMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The four menu handlers cover every combination of Addition or Replacement with
            // Interior or Exterior.
            Service?.SetPlacementAndTargetSideMode(PlacementMode.Addition, TargetSide.Interior);
        }

        private void PlacementModeAdditionExternalMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetPlacementAndTargetSideMode(PlacementMode.Addition, TargetSide.Exterior);
        }

        private void PlacementModeReplacementInternalMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetPlacementAndTargetSideMode(PlacementMode.Replacement, TargetSide.Interior);
        }

        private void PlacementModeReplacementExternalMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetPlacementAndTargetSideMode(PlacementMode.Replacement, TargetSide.Exterior);
        }

        private void IsJoinGeometryAllowed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the label toggles its button. IsChecked is bool?, so a null state stays
            // null after negation.
            IsJoinGeometryAllowedToggleButton.IsChecked = !IsJoinGeometryAllowedToggleButton.IsChecked;
        }

        private void IsJoinEndAllowed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsJoinEndAllowedToggleButton.IsChecked = !IsJoinEndAllowedToggleButton.IsChecked;
        }

        private void IsMiterJoinAllowed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsMiterJoinAllowedToggleButton.IsChecked = !IsMiterJoinAllowedToggleButton.IsChecked;
        }

        private void IsRoomBoundingAllowed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsRoomBoundingAllowedToggleButton.IsChecked = !IsRoomBoundingAllowedToggleButton.IsChecked;
        }

        private void IsCreateContinuousWalls_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsCreateContinuousWallsToggleButton.IsChecked = !IsCreateContinuousWallsToggleButton.IsChecked;
        }

        private void IsLockedLayerThickness_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsLockedLayerThicknessToggleButton.IsChecked = !IsLockedLayerThicknessToggleButton.IsChecked;
        }

        private void IsTypeRenamingAllowed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsTypeRenamingAllowedToggleButton.IsChecked = !IsTypeRenamingAllowedToggleButton.IsChecked;
        }

        private void ListRoomBoundariesButton_Click(object sender, RoutedEventArgs e)
        {
            // Clicks go through MakeRequest with the same service actions the keyboard shortcuts
            // use.
            Service?.MakeRequest(Service.RetrieveRoomBoundaries);
        }

        private void CreateFinishLayerButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.MakeRequest(Service.CreateWallLayers);
        }

        private void CreateWallsButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.MakeRequest(Service.CreateWalls);
        }

        private void CreateFinishInWallEndsButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.MakeRequest(Service.CreateFinishInWallEnds);
        }
    }
}
