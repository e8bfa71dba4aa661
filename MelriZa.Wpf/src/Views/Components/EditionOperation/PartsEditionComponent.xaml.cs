/*
 * A WPF user control for a parts-editing operation: it builds its PartsEditionData from the owning
 * list view, gives itself to a PartsEditionComponentCoreService, and sends the button clicks, menu
 * choices, popup actions and keyboard shortcuts shown here to that service. The constructor
 * gathers the data first, lets the service set its initial values, then loads resources and XAML,
 * and finally binds the view to itself. Mode menu items only set a mode on the service. Action
 * buttons and Ctrl+Shift shortcuts pass a service method to MakeRequest.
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
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.CustomControls.Buttons;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Dtos.Features.EditionOperation;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.EditionOperation;

namespace MelriZa.Views.Components.EditionOperation
{
    /// <summary>
    /// Interação para PartsEditionComponent.xaml
    /// </summary>
    public partial class PartsEditionComponent : OperationControlBase, IPartsEditionComponent<ElementItem>
    {
        /// <summary>
        /// Filled once in the constructor and returned by GetData, so the base class and the
        /// service see this same instance.
        /// </summary>
        public PartsEditionData Data { get; }
        public PartsEditionComponentCoreService<ElementItem> Service { get; }
        public IListControl<ElementItem> OwnerListControl { get; }

        public PartsEditionComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
        {
            // This is null when the owner is null, has no list controls, or its first list control
            // is not an IListControl<ElementItem>.
            OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;

            // SourceElements uses a hard cast, so an owner of another type throws
            // InvalidCastException here. Edition uses "as EditionData" and falls back to 0 when
            // the owner's data is null or not EditionData.
            Data = new PartsEditionData
            {
                SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements,
                Edition = (((IMainListOwnerUserControl<ElementItem>)ListOwner)?.GetData() as EditionData)?.Edition ?? 0
            };

            // The service is created after Data is set, and SetInitialValues runs before
            // InitializeComponent, so initial values are in place before XAML bindings are
            // created.
            Service = new PartsEditionComponentCoreService<ElementItem>(app, this);
            Service.SetInitialValues();

            SetResources(app);
            InitializeComponent();
            // Bindings in the XAML resolve against this component's own properties, such as Data
            // and Service.
            DataContext = this;
        }

        /// <summary>
        /// These overrides expose this component's data and service through the base class's
        /// general operation interfaces.
        /// </summary>
        public override IOperationData GetData() { return Data; }

        public override IOperationComponentCoreService GetService() { return Service; }

        public void OnListUpdate() { }


        //Buttons events

        private void SetDataContextOfLengthGlobalParameterPopup(Popup popup)
        {
            // The popup takes the DataContext of the VectorButton it is anchored to, so its
            // bindings act on that button's item. Any other target leaves the previous DataContext
            // in place.
            if (popup.PlacementTarget is VectorButton vectorButton)
            {
                LengthGlobalParameterOptionsPopup.DataContext = vectorButton.DataContext;
            }
        }

        private void UpdateParameterValue(FrameworkElement element)
        {
            // Only double-valued parameter data is forwarded. Elements bound to anything else are
            // ignored.
            if (element.DataContext is Model.Dtos.Storage.ParameterData<double> parameterData)
            {
                Service?.UpdateNumericParameterValue <double>(parameterData);
            }
        }


        /// <summary>
        /// Ctrl+Shift+W and Ctrl+Shift+E mirror the action buttons. When no matching button is
        /// usable, e.Handled stays false and the key passes on.
        /// </summary>
        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The mask requires both Ctrl and Shift to be held. Other modifiers are not checked,
            // so Ctrl+Shift+Alt+W masks to Ctrl|Shift and still matches.
            if (e.Key == Key.W &&
                (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                // The request runs only if the button is both enabled and visible, so the shortcut
                // never does what a click could not.
                if (ListInstersectingPartsButton.IsEnabled && ListInstersectingPartsButton.IsVisible)
                {
                    e.Handled = true;
                    Service?.MakeRequest(Service.RetrievePartsFromDividingElements);
                }
            }
            else if (e.Key == Key.E &&
                (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                // Ctrl+Shift+E runs only the first available action in this order:
                // divide/exclude/replace (either button variant), then offset, then merge.
                if ((DivideExcludeReplaceButtonButton.IsEnabled && DivideExcludeReplaceButtonButton.IsVisible) ||
                    (DE_DivideExcludeReplaceButtonButton.IsEnabled && DE_DivideExcludeReplaceButtonButton.IsVisible))
                {
                    e.Handled = true;
                    Service?.MakeRequest(Service.DivideAndExcludeParts);
                }
                else if (OffsetButton.IsEnabled && OffsetButton.IsVisible)
                {
                    e.Handled = true;
                    Service?.MakeRequest(Service.OffsetPartsFace);
                }
                else if ((MergeButton.IsEnabled && MergeButton.IsVisible) || 
                         (DE_MergeButton.IsEnabled && DE_MergeButton.IsVisible))
                {
                    e.Handled = true;
                    Service?.MakeRequest(Service.MergeParts);
                }
            }
        }



        //Event Handlers

        private void ShowLengthGlobalParameterOptions_Click(object sender, RoutedEventArgs e)
        {
            // Set PlacementTarget first
            LengthGlobalParameterOptionsPopup.PlacementTarget = sender as FrameworkElement;

            // Toggle visibility
            LengthGlobalParameterOptionsPopup.IsOpen = !LengthGlobalParameterOptionsPopup.IsOpen;
            // The DataContext is set after PlacementTarget is assigned, so the helper reads the
            // new target. It also runs when this click closes the popup.
            SetDataContextOfLengthGlobalParameterPopup(LengthGlobalParameterOptionsPopup);
        }

        /// <summary>
        /// Checking the lock button and changing the combo box selection both push the bound
        /// parameter's value to the service.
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
        /// Each dividing-edge menu item sets one DividingEdgeMode on the service and sends no
        /// request.
        /// </summary>
        private void DividingEdgeModeInferiorAboveMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetDividingEdgeMode(DividingEdgeMode.InferiorAbove);
        }

        private void DividingEdgeModeSuperiorAboveMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetDividingEdgeMode(DividingEdgeMode.SuperiorAbove);
        }

        private void DividingEdgeModeInferiorBelowMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetDividingEdgeMode(DividingEdgeMode.InferiorBelow);
        }

        private void DividingEdgeModeSuperiorBelowMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetDividingEdgeMode(DividingEdgeMode.SuperiorBelow);
        }


        
        /// <summary>
        /// Each operation-mode menu item sets one PartsOperationMode. Running the operation is left
        /// to the action buttons.
        /// </summary>
        private void OperationModeDivisionMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetOperationMode(PartsOperationMode.Division);
        }

        private void OperationModeExclusionMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetOperationMode(PartsOperationMode.Exclusion);

        }

        private void OperationModeReplacementMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetOperationMode(PartsOperationMode.Replacement);
        }

        private void OperationModeOffsetMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetOperationMode(PartsOperationMode.Offset);
        }

        private void OperationModeMergenceMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetOperationMode(PartsOperationMode.Mergence);
        }



        /// <summary>
        /// Each location-mode menu item sets one LocationMode on the service.
        /// </summary>
        private void LocationModeTopMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetLocationMode(LocationMode.Top);
        }

        private void LocationModeBaseMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetLocationMode(LocationMode.Base);
        }

        private void LocationModeStartMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetLocationMode(LocationMode.Start);
        }

        private void LocationModeEndMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetLocationMode(LocationMode.End);
        }



        /// <summary>
        /// Each selection-mode menu item sets one RetrievalMode on the service, either Filtering or
        /// Picking.
        /// </summary>
        private void SelectionModeFilteringMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetSelectionMode(RetrievalMode.Filtering);
        }

        private void SelectionModePickingMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetSelectionMode(RetrievalMode.Picking);
        }



        /// <summary>
        /// These click handlers send the same requests as the keyboard shortcuts, but without the
        /// enabled and visible checks, since WPF does not raise Click on a disabled button.
        /// </summary>
        private void ListInstersectingPartsButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.MakeRequest(Service.RetrievePartsFromDividingElements);
        }

        private void DivideExcludeReplaceButtonButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.MakeRequest(Service.DivideAndExcludeParts);
        }

        private void OffsetButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.MakeRequest(Service.OffsetPartsFace);
        }

        private void MergeButton_Click(object sender, RoutedEventArgs e)
        {
            Service?.MakeRequest(Service.MergeParts);
        }

    }
}
