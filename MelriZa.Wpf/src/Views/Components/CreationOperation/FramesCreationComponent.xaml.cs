/*
 * Code-behind for a frame-creation panel. It has the same construction order as the floors panel:
 * FramesCreationData with the owner's source elements, then a FramesCreationComponentCoreService
 * around this control, then the XAML and self-binding. Global parameter popups handle both int and
 * double values, and changing the frame mode makes the service rebuild its collections. Menu items
 * set the placement mode and choose between filtering and picking retrieval. Two create buttons,
 * one per retrieval mode, and Ctrl+Shift+E all trigger CreateFrames through Service.MakeRequest.
 */
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.ViewModels;
using MelriZa.Extensions;
using MelriZa.Model.Dtos.Features.CreationOperation;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.CreationOperation;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Input;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Services.Features.Base;
using MelriZa.Enums.Host;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Services.Revit.Data.ParameterHandling;
using MelriZa.CustomControls.Buttons;

namespace MelriZa.Views.Components.CreationOperation
{
    /// <summary>
    /// Interaction logic for FramesCreationComponent.xaml
    /// </summary>
    public partial class FramesCreationComponent : OperationControlBase, IFramesCreationComponent<ElementItem>
    {
        public FramesCreationComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
        {
            // Yields null when ListOwner is null, when it returns no list controls, or when the
            // first control is not an IListControl<ElementItem>.
            OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;
            Data = new FramesCreationData
            {
                SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements
            };
            Service = new FramesCreationComponentCoreService<ElementItem>(app, this);
            Service.SetInitialValues();
            SetResources(app);
            InitializeComponent();
            // Bindings in the XAML resolve against this control, which is why this runs after
            // InitializeComponent.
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
        /// The popup argument supplies only the placement target. The context is copied only when
        /// that target is a VectorButton.
        /// </summary>
        private void SetDataContextOfIntGlobalParameterPopup(Popup popup)
        {
            if ((popup.PlacementTarget as VectorButton) is VectorButton placementTarget)
                IntGlobalParameterOptionsPopup.DataContext = placementTarget.DataContext;
        }

        private void SetDataContextOfLengthGlobalParameterPopup(Popup popup)
        {
            if ((popup.PlacementTarget as VectorButton) is VectorButton placementTarget)
                LengthGlobalParameterOptionsPopup.DataContext = placementTarget.DataContext;
        }

        /// <summary>
        /// Double is tested before int. A DataContext of any other type is ignored, so no update is
        /// sent.
        /// </summary>
        private void UpdateParameterValue(FrameworkElement element)
        {
            if (element.DataContext is ParameterData<double> lengthParameterData)
            {
                Service?.UpdateNumericParameterValue(lengthParameterData);
            }
            else if (element.DataContext is ParameterData<int> intParameterData)
            {
                Service?.UpdateNumericParameterValue(intParameterData);
            }
        }

        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The mask keeps only Ctrl and Shift, so an extra Alt still matches while Ctrl+E alone
            // does not.
            if (e.Key == Key.E && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                // Either create button being usable is enough. The filtering button checks only
                // its own Visibility, while IsVisible on the picking button also requires its
                // ancestors to be shown. For example, a filtering button inside a collapsed panel
                // still passes here.
                if ((FilteringCreateFramesButton.IsEnabled && FilteringCreateFramesButton.Visibility == Visibility.Visible) ||
                    (PickingCreateFramesButton.IsEnabled && PickingCreateFramesButton.IsVisible))
                {
                    e.Handled = true;
                    Service?.MakeRequest(Service.CreateFrames);
                }
            }
        }

        /// <summary>
        /// The same click opens or closes the popup; the target's DataContext is copied after the
        /// toggle in both cases.
        /// </summary>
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
        /// Any FrameworkElement is accepted; the parameter's DataContext type decides whether the
        /// int or the double update runs.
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
        /// Any change of frame mode makes the service rebuild its collections.
        /// </summary>
        private void FrameModeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Service?.SetCollections(false, false);
        }

        /// <summary>
        /// Each placement-mode item passes one FramePlacementMode to the service; five are offered.
        /// </summary>
        private void PlacementModeFromCenterToEndMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetFramePlacementMode(FramePlacementMode.FromCenterToEnd);
        }

        private void PlacementModeFromCenterToStartMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetFramePlacementMode(FramePlacementMode.FromCenterToStart);
        }

        private void PlacementModeFromStartToEndMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetFramePlacementMode(FramePlacementMode.FromStartToEnd);
        }

        private void PlacementModeFromEndToStartMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetFramePlacementMode(FramePlacementMode.FromEndToStart);
        }

        private void PlacementModeEquidistantMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetFramePlacementMode(FramePlacementMode.Equidistant);
        }

        /// <summary>
        /// These two items switch between the filtering and picking retrieval modes, which match
        /// the two create buttons checked by the shortcut.
        /// </summary>
        private void CreationByRetrievalModeFilteringMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetCreationByRetrievalMode(CreationByRetrievalMode.Filtering);
        }

        private void CreationByRetrievalModePickingMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetCreationByRetrievalMode(CreationByRetrievalMode.Picking);
        }

        private void CreateFramesButton_Click(object sender, RoutedEventArgs e)
        {
            // Shared by both create buttons: the creation method goes to MakeRequest as a
            // delegate, just as the keyboard shortcut sends it.
            Service?.MakeRequest(Service.CreateFrames);
        }
    }
}
