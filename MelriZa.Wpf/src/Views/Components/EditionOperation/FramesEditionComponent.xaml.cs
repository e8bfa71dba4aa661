/*
 * Hosts the editing panel for frame elements, which mirrors, moves, flips by hand or by face, and
 * sets length global parameters. The constructor fills a FramesEditionData from the owning list
 * view, then builds the core service around this component, and only after that loads resources
 * and markup. Buttons, Ctrl+Shift shortcuts and parameter controls all route their work through
 * the service. Frame commands go through MakeRequest, and parameter edits go through
 * UpdateNumericParameterValue.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.CustomControls.Buttons;
using MelriZa.Model.Dtos.Features.EditionOperation;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.EditionOperation;

namespace MelriZa.Views.Components.EditionOperation
{
    public partial class FramesEditionComponent 
        : OperationControlBase, IFramesEditionComponent<ElementItem>
    {
        public FramesEditionData Data { get; }
        public FramesEditionComponentCoreService<ElementItem> Service { get; }
        public IListControl<ElementItem> OwnerListControl { get; }

        public FramesEditionComponent(IApp app, IListOwnerView listOwner)
            : base(app, listOwner)
        {
            // The first list control of the owner is used. If there is none, or it is not an
            // element list, this stays null.
            OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault()
                as IListControl<ElementItem>;

            Data = new FramesEditionData();

            // The direct cast throws if the owner is not a main list owner of ElementItem. The
            // edition line below tolerates a null or mismatched result and falls back to default
            // instead.
            Data.SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements;
            Data.Edition = (((IMainListOwnerUserControl<ElementItem>)ListOwner)?.GetData() as Model.Dtos.Features.EditionData)?.Edition ?? default;

            // Data is fully populated before the service receives this component and sets its
            // initial values.
            Service = new FramesEditionComponentCoreService<ElementItem>(app, this);

            Service.SetInitialValues();

            // Resources are set before InitializeComponent so they already exist when the XAML
            // markup loads.
            this.SetResources(app);

            InitializeComponent();

            // Bindings resolve against this component, so markup can reach Data, Service and
            // OwnerListControl.
            DataContext = this;
        }

        public override Abstractions.Interfaces.Model.Data.Operation.IOperationData GetData() => Data;
        public override Abstractions.Interfaces.Services.IOperationComponentCoreService GetService() => Service;
        /// <summary>
        /// The component takes no action when the list updates.
        /// </summary>
        public void OnListUpdate() { }

        private void SetDataContextOfLengthGlobalParameterPopup(Popup popup)
        {
            // The popup's DataContext is replaced only when its anchor is a VectorButton. Any
            // other anchor leaves the previous context in place.
            if (popup.PlacementTarget is VectorButton locButton)
            {
                LengthGlobalParameterOptionsPopup.DataContext = locButton.DataContext;
            }
        }

        private void UpdateParameterValue(FrameworkElement element)
        {
            // Only double-valued parameter data reaches the service. Controls bound to anything
            // else are ignored.
            if (element.DataContext is Model.Dtos.Storage.ParameterData<double> data)
            {
                Service?.UpdateNumericParameterValue(data);
            }
        }

        #region Event handling methods

        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // HasFlag needs both Control and Shift held, and extra modifiers such as Alt still
            // match. Ctrl+Shift+M mirrors when the mirror button is enabled and visible, and
            // otherwise falls through to move.
            if ((e.Key == Key.M && Keyboard.Modifiers.HasFlag(ModifierKeys.Control | ModifierKeys.Shift))
                && MirrorFramesButton.IsEnabled
                && MirrorFramesButton.IsVisible)
            {
                // Marking the key handled stops it from reaching other handlers once a command
                // runs.
                e.Handled = true;
                Service?.MakeRequest(Service.MirrorFrames);
            }
            else if ((e.Key == Key.M && Keyboard.Modifiers.HasFlag(ModifierKeys.Control | ModifierKeys.Shift))
                && MoveFramesButton.IsEnabled
                && MoveFramesButton.IsVisible)
            {
                e.Handled = true;
                Service?.MakeRequest(Service.MoveFrames);
            }
            else if (e.Key == Key.H
                && Keyboard.Modifiers.HasFlag(ModifierKeys.Control | ModifierKeys.Shift)
                && FlipFramesByHandButton.IsEnabled
                && FlipFramesByHandButton.IsVisible)
            {
                e.Handled = true;
                // Passing true flips by hand and false flips by face, matching the two button
                // click handlers.
                Service?.MakeRequest(() => Service.FlipFrames(true));
            }
            else if (e.Key == Key.F
                && Keyboard.Modifiers.HasFlag(ModifierKeys.Control | ModifierKeys.Shift)
                && FlipFramesByFaceButton.IsEnabled
                && FlipFramesByFaceButton.IsVisible)
            {
                e.Handled = true;
                Service?.MakeRequest(() => Service.FlipFrames(false));
            }
        }

        #endregion

        #region User interation

        private void ShowLengthGlobalParameterOptions_Click(object sender, RoutedEventArgs e)
        {
            // The popup anchors to whichever element was clicked. Clicking again toggles it
            // closed, and the data context is refreshed after the toggle.
            LengthGlobalParameterOptionsPopup.PlacementTarget = sender as FrameworkElement;
            LengthGlobalParameterOptionsPopup.IsOpen = !LengthGlobalParameterOptionsPopup.IsOpen;
            SetDataContextOfLengthGlobalParameterPopup(LengthGlobalParameterOptionsPopup);
        }

        /// <summary>
        /// Checking a lock button pushes the current value of the parameter bound to that button to
        /// the service.
        /// </summary>
        private void GlobalParameterLockingButton_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement fe)
            {
                UpdateParameterValue(fe);
            }
        }

        /// <summary>
        /// Changing the selection pushes the bound parameter's value in the same way as the lock
        /// button.
        /// </summary>
        private void GlobalParameterComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is FrameworkElement fe)
            {
                UpdateParameterValue(fe);
            }
        }

        private void FlipFramesByFaceButton_Click(object sender, RoutedEventArgs e) => 
            Service?.MakeRequest(() => Service.FlipFrames(false));

        private void FlipFramesByHandButton_Click(object sender, RoutedEventArgs e) => 
            Service?.MakeRequest(() => Service.FlipFrames(true));

        private void MirrorFramesButton_Click(object sender, RoutedEventArgs e) => 
            Service?.MakeRequest(Service.MirrorFrames);

        private void MoveFramesButton_Click(object sender, RoutedEventArgs e) =>
            Service?.MakeRequest(Service.MoveFrames);

        #endregion
    }
}
