/*
 * Code-behind for a WPF panel that sets up and starts wall finish creation. The constructor takes
 * the source elements from the owning list view into a WallFinishesCreationData, builds the core
 * service around this component, then loads the XAML and binds it to this instance. Most handlers
 * do no work themselves: buttons, menu items and keyboard shortcuts pass a service method to
 * Service.MakeRequest or call a service setter. The other handlers keep the UI in step: they
 * toggle popups, give the options popups the data of the button that opened them, and flip toggle
 * buttons when their labels are clicked.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.CustomControls.Buttons;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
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
        /// <summary>
        /// Created once in the constructor and handed out unchanged by GetData, so the base class
        /// and the service see the same instance.
        /// </summary>
        public WallFinishesCreationData Data { get; }

        public WallFinishesCreationComponentCoreService<ElementItem> Service { get; }

        public IListControl<ElementItem> OwnerListControl { get; }

        public WallFinishesCreationComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
        {
            // The null-conditional calls and the as cast make this null when there is no owner,
            // the owner has no list controls, or its first control is not an
            // IListControl<ElementItem>.
            OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;

            // Unlike the line above, this uses a direct cast, so ListOwner must be non-null and
            // implement IMainListOwnerUserControl<ElementItem> or construction throws.
            Data = new WallFinishesCreationData()
            {
                SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements
            };

            // The service is built after Data is filled and before InitializeComponent, so both
            // properties are set before XAML loads and DataContext is assigned.
            Service = new WallFinishesCreationComponentCoreService<ElementItem>(app, this);
            Service.SetInitialValues();

            SetResources(app);

            InitializeComponent();

            // Bindings in the XAML resolve against this component's public properties, such as
            // Data and Service, and not against a separate view model.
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

        /// <summary>
        /// Service is always set in the constructor, so the null-conditional only guards calls made
        /// during construction.
        /// </summary>
        public void OnListUpdate()
        {
            Service?.OnListUpdate();
        }

        /// <summary>
        /// Reads the PlacementTarget that the click handler has just set. If that target is not a
        /// VectorButton, for example null because the sender was not a FrameworkElement, the popup
        /// keeps its previous DataContext.
        /// </summary>
        private void SetDataContextOfLengthGlobalParameterPopup(Popup popup)
        {
            if (popup.PlacementTarget is VectorButton target)
            {
                LengthGlobalParameterOptionsPopup.DataContext = target.DataContext;
            }
        }

        private void SetDataContextOfLockToPropertiesOptionsPopup(Popup popup)
        {
            if (popup.PlacementTarget is VectorButton target)
            {
                LockToPropertiesOptionsPopup.DataContext = target.DataContext;
            }
        }

        /// <summary>
        /// Only parameters of type ParameterData&lt;double&gt; are passed to the service. Elements
        /// bound to any other data are ignored.
        /// </summary>
        private void UpdateParameterValue(FrameworkElement element)
        {
            if (element.DataContext is ParameterData<double> parameter)
            {
                Service?.UpdateNumericParameterValue(parameter);
            }
        }

        /// <summary>
        /// Keyboard.Modifiers must equal Control|Alt exactly, so Ctrl+Alt+Shift+B does not match.
        /// e.Handled is set only when an action runs, so an unused chord keeps routing.
        /// </summary>
        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl + Alt + B
            if (e.Key == Key.B && Keyboard.Modifiers == (ModifierKeys.Control | ModifierKeys.Alt))
            {
                // Checking both IsEnabled and IsVisible stops the shortcut from running an action
                // whose button the user could not click.
                if (ListRoomBoundariesButton.IsEnabled && ListRoomBoundariesButton.IsVisible)
                {
                    e.Handled = true;
                    Service?.MakeRequest(Service.RetrieveRoomBoundaries);
                }
            }

            // Ctrl + Alt + D0
            if (e.Key == Key.D0 && Keyboard.Modifiers == (ModifierKeys.Control | ModifierKeys.Alt))
            {
                // Ctrl+Alt+0 goes to the first available action in this order: wall-end finishes,
                // then walls, then finish layers. If both wall-end buttons are available,
                // CreateFinishInWallEnds still runs only once.
                if ((FilteringCreateFinishInWallEndsButton.IsEnabled && FilteringCreateFinishInWallEndsButton.IsVisible) ||
                    (PickingFinishInWallEndsButton.IsEnabled && PickingFinishInWallEndsButton.IsVisible))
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


        /// <summary>
        /// Handles the event when the PropertyLockingButton is checked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void PropertyLockingButton_Checked(object sender, RoutedEventArgs e)
        {
            // The current Value and InternalValue are saved as the last unlocked values before
            // UpdateValuesBasedOnLockedStatus recomputes them, so the snapshot holds the state
            // just before locking.
            if (sender is VectorToggleButton button && button.DataContext is LockToLevelParameterData<double> parameter)
            {
                parameter.LastUnlockedValue = parameter.Value;
                parameter.LastUnlockedInternalValue = parameter.InternalValue;

                parameter.UpdateValuesBasedOnLockedStatus();
            }
        }

        /// <summary>
        /// Handles the event when the PropertyLockingButton is unchecked.
        /// </summary>
        /// <param name="sender">The object that triggered the event.</param>
        /// <param name="e">The event arguments.</param>
        private void PropertyLockingButton_Unchecked(object sender, RoutedEventArgs e)
        {
            // This mirrors the Checked handler: the values from the locked state are saved as
            // LastLocked* before the parameter recomputes for the unlocked state.
            if (sender is VectorToggleButton button && button.DataContext is LockToLevelParameterData<double> parameter)
            {
                parameter.LastLockedValue = parameter.Value;
                parameter.LastLockedInternalValue = parameter.InternalValue;

                parameter.UpdateValuesBasedOnLockedStatus();
            }
        }


        private void ShowSettingsPopup_Click(object sender, RoutedEventArgs e)
        {
            // Clicking the same button again closes the popup. If the sender is not a
            // FrameworkElement, PlacementTarget becomes null.
            SettingsPopup.PlacementTarget = sender as FrameworkElement;
            SettingsPopup.IsOpen = !SettingsPopup.IsOpen;
        }

        private void ShowLockToPropertiesOptions_Click(object sender, RoutedEventArgs e)
        {
            // PlacementTarget must be set before the helper call, because the helper reads it to
            // choose the DataContext.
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
        /// Checking the lock button and changing the combo box selection both reach the service
        /// through UpdateParameterValue, using the sender's DataContext.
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

        private void PlacementModeAdditionInternalMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // PlacementMode is the MelriZa enum via the using alias; without it the name would
            // clash with System.Windows.Controls.Primitives.PlacementMode. The four menu items
            // cover every pairing of Addition or Substitution with Interior or Exterior.
            Service?.SetPlacementAndTargetSideMode(PlacementMode.Addition, TargetSide.Interior);
        }

        private void PlacementModeAdditionExternalMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetPlacementAndTargetSideMode(PlacementMode.Addition, TargetSide.Exterior);
        }

        private void PlacementModeReplacementInternalMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The "Replacement" menu items map to PlacementMode.Substitution.
            Service?.SetPlacementAndTargetSideMode(PlacementMode.Substitution, TargetSide.Interior);
        }

        private void PlacementModeReplacementExternalMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetPlacementAndTargetSideMode(PlacementMode.Substitution, TargetSide.Exterior);
        }



        private void IsJoinGeometryAllowed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // IsChecked is a bool?, and negating null gives null, so an indeterminate toggle stays
            // indeterminate when its label is clicked.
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


        /// <summary>
        /// Each button click sends the same service method as its keyboard shortcut, so clicking
        /// and using the shortcut behave the same.
        /// </summary>
        private void ListRoomBoundariesButton_Click(object sender, RoutedEventArgs e)
        {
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
            // Both wall-end buttons named in the shortcut handler can share this handler, since
            // each one maps to CreateFinishInWallEnds.
            Service?.MakeRequest(Service.CreateFinishInWallEnds);
        }
    }
}
