/*
 * Code-behind for a panel that gathers wall-creation settings and sends creation requests. The
 * constructor takes the source elements from the owning list view's data and puts them into a
 * WallsByLinesCreationData. It then builds a core service around this component and makes the
 * component its own DataContext, so the XAML binds to Data and Service. The keyboard shortcuts and
 * the two main buttons both pass either RetrieveRoomSeparators or CreateWalls to
 * Service.MakeRequest. The other handlers open popups bound to the button that opened them, flip
 * toggle buttons when their labels are clicked, and forward numeric parameter edits to the
 * service.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Model.Tree.Items;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Services;
using MelriZa.CustomControls.Buttons;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.Model;
using MelriZa.Services.Features.CreationOperation;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Extensions;

namespace MelriZa.Views.Components.CreationOperation
{
    /// <summary>
    /// Lógica interna para WallsCreationComponent.xaml
    /// </summary>
    public partial class WallsCreationComponent : OperationControlBase, IWallsCreationComponent<ElementItem>
    {
        public WallsByLinesCreationData Data { get; }
        public WallsCreationComponentCoreService<ElementItem> Service { get; }
        /// <summary>
        /// This is null when the owner has no list controls or when its first one is not an
        /// IListControl&lt;ElementItem&gt;, so every use goes through a null-conditional.
        /// </summary>
        public IListControl<ElementItem>? OwnerListControl { get; }

        public WallsCreationComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
        {
            // Only the first list control is used, and `as` yields null instead of throwing on a
            // type mismatch.
            OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;

            // The hard cast throws if the owner is not an IMainListOwnerUserControl<ElementItem>.
            // If ListOwner is null, the GetData call throws instead.
            Data = new WallsByLinesCreationData
            {
                SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner!)
                    .GetData().SourceElements
            };

            // Data is assigned first, so it is already set when the service receives this
            // component and SetInitialValues runs.
            Service = new WallsCreationComponentCoreService<ElementItem>(app, this);

            Service.SetInitialValues();

            // This runs before InitializeComponent, so whatever it sets is in place when the XAML
            // is loaded.
            SetResources(app);

            InitializeComponent();

            // With the component as DataContext, bindings resolve against its Data, Service and
            // OwnerListControl properties.
            DataContext = this;
        }

        /// <summary>
        /// The base class receives the settings and the service only through these interface-typed
        /// accessors.
        /// </summary>
        public override IOperationData GetData() => Data;
        public override IOperationComponentCoreService GetService() => Service;

        public void OnListUpdate() { }

        /// <summary>
        /// The popup gets the DataContext of the VectorButton it is placed on, so it edits the same
        /// parameter entry as that button. Any other placement target, including null, leaves the
        /// previous DataContext in place.
        /// </summary>
        private void SetDataContextOfIntGlobalParameterPopup(Popup popup)
        {
            if (popup.PlacementTarget is VectorButton targetButton)
            {
                IntGlobalParameterOptionsPopup.DataContext = targetButton.DataContext;
            }
        }
        private void SetDataContextOfLengthGlobalParameterPopup(Popup popup)
        {
            if (popup.PlacementTarget is VectorButton targetButton)
            {
                LengthGlobalParameterOptionsPopup.DataContext = targetButton.DataContext;
            }
        }

        private void SetDataContextOfLockToPropertiesOptionsPopup(Popup popup)
        {
            if (popup.PlacementTarget is VectorButton targetButton)
            {
                LockToPropertiesOptionsPopup.DataContext = targetButton.DataContext;
            }
        }

        /// <summary>
        /// The double check runs first and the int check second. A DataContext of any other type is
        /// ignored and nothing is sent to the service.
        /// </summary>
        private void UpdateParameterValue(FrameworkElement element)
        {
            if (element.DataContext is ParameterData<double> parameterData)
            {
                Service?.UpdateNumericParameterValue(parameterData);
            }
            else if (element.DataContext is ParameterData<int> intParameterData)
            {
                Service?.UpdateNumericParameterValue(intParameterData);
            }
        }

        /// <summary>
        /// The mask test only requires Ctrl and Shift to be held. For example, Ctrl+Shift+Alt+W
        /// masks to Ctrl|Shift and still matches. Keys that are not handled keep routing.
        /// </summary>
        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.W && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)) // Criação por Room Lines
            {
                // The shortcut follows the same enabled and visible state as its button, so it
                // cannot start a request the panel currently blocks. Handled is set only when the
                // request is made.
                if (ListSeparatorsButton.IsEnabled && ListSeparatorsButton.IsVisible)
                {
                    e.Handled = true;
                    Service.MakeRequest(Service.RetrieveRoomSeparators);
                }
            }
            else if (e.Key == Key.E && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)) // Botão principal
            {
                if (CreateWallsButton.IsEnabled && CreateWallsButton.IsVisible)
                {
                    e.Handled = true;
                    Service.MakeRequest(Service.CreateWalls);
                }
            }
        }


        /// <summary>
        /// The current value is saved as the unlocked value before UpdateValuesBasedOnLockedStatus
        /// replaces it. Saving it afterwards would record the replaced value instead.
        /// </summary>
        private void PropertyLockingButton_Checked(object sender, RoutedEventArgs e)
        {
            
            if (sender is VectorToggleButton toggleButton && toggleButton.DataContext is LockToLevelParameterData<double> data)
            {
                data.LastUnlockedValue = data.Value;
                data.LastUnlockedInternalValue = data.InternalValue;

                data.UpdateValuesBasedOnLockedStatus();
            }
        }
        private void PropertyLockingButton_Unchecked(object sender, RoutedEventArgs e)
        {
            if (sender is VectorToggleButton toggleButton && toggleButton.DataContext is LockToLevelParameterData<double> data)
            {
                // This mirrors the Checked handler: the values in use while locked are remembered
                // before the update switches them.
                data.LastLockedValue = data.Value;
                data.LastLockedInternalValue = data.InternalValue;

                data.UpdateValuesBasedOnLockedStatus();
            }
        }

        private void ShowSettingsPopup_Click(object sender, RoutedEventArgs e)
        {
            // Each click toggles the popup open or closed. A sender that is not a FrameworkElement
            // leaves the popup with a null placement target.
            SettingsPopup.PlacementTarget = sender as FrameworkElement;
            SettingsPopup.IsOpen = !SettingsPopup.IsOpen;
        }

        private void ShowLockToPropertiesOptions_Click(object sender, RoutedEventArgs e)
        {
            LockToPropertiesOptionsPopup.PlacementTarget = sender as FrameworkElement;
            LockToPropertiesOptionsPopup.IsOpen = !LockToPropertiesOptionsPopup.IsOpen;

            // The DataContext is reassigned after IsOpen changes, on both opening and closing, so
            // an open popup always shows the data of the button that last toggled it.
            SetDataContextOfLockToPropertiesOptionsPopup(LockToPropertiesOptionsPopup);
        }

        private void ShowIntGlobalParameterOptions_Click(object sender, RoutedEventArgs e)
        {
            IntGlobalParameterOptionsPopup.PlacementTarget = sender as FrameworkElement;
            IntGlobalParameterOptionsPopup.IsOpen = !IntGlobalParameterOptionsPopup.IsOpen;

            SetDataContextOfIntGlobalParameterPopup(IntGlobalParameterOptionsPopup);
        }

        private void ShowLengthGlobalParameterOptions_Click(object sender, RoutedEventArgs e)
        {
            LengthGlobalParameterOptionsPopup.PlacementTarget = sender as FrameworkElement;
            LengthGlobalParameterOptionsPopup.IsOpen = !LengthGlobalParameterOptionsPopup.IsOpen;

            SetDataContextOfLengthGlobalParameterPopup(LengthGlobalParameterOptionsPopup);
        }

        /// <summary>
        /// Checking the lock and choosing a combo item both push the element's parameter to the
        /// service through the same path.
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

        private void DeleteLines_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click on the label flips the toggle: true becomes false and false becomes true. An
            // indeterminate (null) state stays null.
            DeleteLinesToggleButton.IsChecked = DeleteLinesToggleButton.IsChecked == null ? null : !(bool)DeleteLinesToggleButton.IsChecked;
        }

        private void IsByAxis_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This uses the same flip rule as the other label handlers: null is kept, and any
            // other value is inverted.
            IsByAxisToggleButton.IsChecked = IsByAxisToggleButton.IsChecked == null ? null : !(bool)IsByAxisToggleButton.IsChecked;
        }

        private void IsLongestLine_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This uses the same flip rule: null is kept, and any other value is inverted.
            IsLongestLineReferenceToggleButton.IsChecked = IsLongestLineReferenceToggleButton.IsChecked == null ? null : !(bool)IsLongestLineReferenceToggleButton.IsChecked;
        }

        private void IsChangingType_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This uses the same flip rule: null is kept, and any other value is inverted.
            IsChangingTypeToggleButton.IsChecked = IsChangingTypeToggleButton.IsChecked == null ? null : !(bool)IsChangingTypeToggleButton.IsChecked;
        }

        private void CreationByRoomLinesModeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the interior-side (rooms) mode moves the owner list to level one. Other modes
            // leave the list level as it is.
            if (Data.CreationByRoomLinesMode == Enums.Modes.CreationByRoomLinesMode.InteriorSide)
            {
                OwnerListControl?.Service?.ChangeListLevel(Enums.ListLevel.One, false);
            }
        }

        private void IsCreateContinuousWalls_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This uses the same flip rule: null is kept, and any other value is inverted.
            IsCreateContinuousWallsToggleButton.IsChecked = IsCreateContinuousWallsToggleButton.IsChecked == null ? null : !(bool)IsCreateContinuousWallsToggleButton.IsChecked;
        }

        private void IsJoinGeometryAllowed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsJoinGeometryAllowedToggleButton.IsChecked = IsJoinGeometryAllowedToggleButton.IsChecked == null ? null : !(bool)IsJoinGeometryAllowedToggleButton.IsChecked;
        }

        private void IsJoinEndAllowed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsJoinEndAllowedToggleButton.IsChecked = IsJoinEndAllowedToggleButton.IsChecked == null ? null : !(bool)IsJoinEndAllowedToggleButton.IsChecked;
        }

        private void IsMiterJoinAllowed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsMiterJoinAllowedToggleButton.IsChecked = IsMiterJoinAllowedToggleButton.IsChecked == null ? null : !(bool)IsMiterJoinAllowedToggleButton.IsChecked;
        }

        private void IsRoomBoundingAllowed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This uses the same flip rule. The room-creation toggle handler below can also set
            // this toggle to true.
            SourceElementsIsRoomBoundingAllowedToggleButton.IsChecked = SourceElementsIsRoomBoundingAllowedToggleButton.IsChecked == null ? null : !(bool)SourceElementsIsRoomBoundingAllowedToggleButton.IsChecked;
        }

        private void CreateRoomsAfterwards_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CreateRoomsAfterwardsToggleButton.IsChecked = CreateRoomsAfterwardsToggleButton.IsChecked == null ? null : !(bool)CreateRoomsAfterwardsToggleButton.IsChecked;
        }

        /// <summary>
        /// Turning room creation on forces the room-bounding toggle to true. Turning it off leaves
        /// room bounding as it was.
        /// </summary>
        private void CreateRoomsAfterwardsToggleButton_Toggled(object sender, RoutedEventArgs e)
        {
            if (CreateRoomsAfterwardsToggleButton.IsChecked == true)
            {
                // The assignment happens only when the toggle is not already true, so a false or
                // null state both end as true.
                if(SourceElementsIsRoomBoundingAllowedToggleButton.IsChecked != true)
                {
                    SourceElementsIsRoomBoundingAllowedToggleButton.IsChecked = true;
                }
            }
        }
        private void AdjustWallTypeToFunction_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This uses the same flip rule: null is kept, and any other value is inverted.
            SourceElementsAdjustWallTypeToFunctionToggleButton.IsChecked = SourceElementsAdjustWallTypeToFunctionToggleButton.IsChecked == null ? null : !(bool)SourceElementsAdjustWallTypeToFunctionToggleButton.IsChecked;
        }

        /// <summary>
        /// The button and the Ctrl+Shift+W shortcut pass the same method to MakeRequest, so both
        /// take one path. The button itself does no enabled check here, because WPF does not raise
        /// Click for a disabled button.
        /// </summary>
        private void ListSeparatorsButton_Click(object sender, RoutedEventArgs e) => Service.MakeRequest(Service.RetrieveRoomSeparators);

        /// <summary>
        /// This is the mouse counterpart of the Ctrl+Shift+E shortcut and sends the same
        /// CreateWalls request.
        /// </summary>
        private void CreateWallsButton_Click(object sender, RoutedEventArgs e) => Service.MakeRequest(Service.CreateWalls);
    }
}
