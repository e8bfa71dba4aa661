/*
 * Code-behind for a parts editing panel in WPF. The constructor builds a PartsEditionData from the
 * owning list view's data, creates a core service bound to this control, and only then loads the
 * XAML and binds the view to itself. Menu item clicks pass mode choices (dividing edge, operation,
 * location, selection) to the service. Action buttons and Ctrl+Shift shortcuts hand service
 * methods to MakeRequest. A length global parameter popup borrows the DataContext of the
 * VectorButton it is placed on, and checkbox or combo changes on a numeric parameter push the
 * value back through the service.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PropertyChanged;
using MelriZa.CustomControls.Buttons;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Services.Features.EditionOperation;
using MelriZa.Model.Tree.Items;
using MelriZa.Model.Dtos.Features.EditionOperation;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Enums.MainStructure;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Features;

namespace MelriZa.Views.Components.EditionOperation
{
    /// <summary>
    /// Lógica interna para PartsEditionComponent.xaml
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public partial class PartsEditionComponent : OperationControlBase, IPartsEditionComponent<ElementItem>
    {
        public PartsEditionComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
        {
            // This is null when ListOwner is null, when it has no list controls, or when the first
            // one is not an IListControl<ElementItem>.
            OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;

            // The SourceElements line uses a direct cast, so ListOwner must implement
            // IMainListOwnerUserControl<ElementItem>. Edition uses a safe cast and falls back to
            // Edition.Revit when the owner's data is not EditionData.
            Data = new PartsEditionData
            {
                SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements,
                Edition = (((IMainListOwnerUserControl<ElementItem>)ListOwner)?.GetData() as EditionData)?.Edition ?? Edition.Revit,
            };

            // Data is assigned before the service is created with this component.
            // InitializeComponent and DataContext = this come after SetInitialValues, so XAML
            // bindings see Data and Service already set.
            Service = new PartsEditionComponentCoreService<ElementItem>(app, this);
            Service.SetInitialValues();

            SetResources(app);

            InitializeComponent();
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
        }

        /// <summary>
        /// Only a VectorButton target transfers its DataContext. Any other target leaves the
        /// popup's previous DataContext in place.
        /// </summary>
        private void SetDataContextOfLengthGlobalParameterPopup(System.Windows.Controls.Primitives.Popup popup)
        {
            if (popup.PlacementTarget is VectorButton button)
            {
                LengthGlobalParameterOptionsPopup.DataContext = button.DataContext;
            }
        }

        private void UpdateParameterValue(FrameworkElement element)
        {
            // Only double-valued parameters are forwarded. Other DataContext types, and a null
            // Service, make this a no-op.
            if (element.DataContext is ParameterData<double> parameter)
                Service?.UpdateNumericParameterValue(parameter);
        }

        /// <summary>
        /// The masked comparison requires both Control and Shift but ignores Alt and Windows. So
        /// Ctrl+Shift+Alt+W still matches, while Ctrl+W alone does not.
        /// </summary>
        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.W && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                // e.Handled is set only when the action actually fires, so an unusable button lets
                // the key keep routing to other handlers.
                if (ListInstersectingPartsButton.IsEnabled && ListInstersectingPartsButton.IsVisible)
                {
                    e.Handled = true;
                    // Service.RetrievePartsFromDividingElements is passed as a delegate rather
                    // than called, leaving MakeRequest to decide when it runs.
                    Service?.MakeRequest(Service.RetrievePartsFromDividingElements);
                }
            }
            else if (e.Key == Key.E && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift))
            {
                // Ctrl+Shift+E is shared by three actions and checked in priority order:
                // divide/exclude/replace, then offset, then merge. Only the first enabled and
                // visible button fires. Each action also accepts its DE_-prefixed button.
                if (DivideExcludeReplaceButtonButton.IsEnabled && DivideExcludeReplaceButtonButton.IsVisible
                    || DE_DivideExcludeReplaceButtonButton.IsEnabled && DE_DivideExcludeReplaceButtonButton.IsVisible)
                {
                    e.Handled = true;
                    Service?.MakeRequest(Service.DivideAndExcludeParts);
                }
                else if (OffsetButton.IsEnabled && OffsetButton.IsVisible)
                {
                    e.Handled = true;
                    Service?.MakeRequest(Service.OffsetPartsFace);
                }
                else if (MergeButton.IsEnabled && MergeButton.IsVisible
                    || DE_MergeButton.IsEnabled && DE_MergeButton.IsVisible)
                {
                    e.Handled = true;
                    Service?.MakeRequest(Service.MergeParts);
                }
            }
        }

        private void ShowLengthGlobalParameterOptions_Click(object sender, RoutedEventArgs e)
        {
            // The target is set before toggling, so the popup opens at the clicked element. A
            // second click on an open popup closes it, yet still refreshes its DataContext.
            LengthGlobalParameterOptionsPopup.PlacementTarget = sender as FrameworkElement;
            LengthGlobalParameterOptionsPopup.IsOpen = !LengthGlobalParameterOptionsPopup.IsOpen;

            SetDataContextOfLengthGlobalParameterPopup(LengthGlobalParameterOptionsPopup);
        }

        /// <summary>
        /// Checking the lock button and changing the combo selection both funnel into
        /// UpdateParameterValue, which re-submits the numeric value.
        /// </summary>
        private void GlobalParameterLockingButton_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is FrameworkElement element)
                UpdateParameterValue(element);
        }

        private void GlobalParameterComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (sender is FrameworkElement element)
                UpdateParameterValue(element);
        }

        /// <summary>
        /// Each menu item maps to exactly one enum value. These handlers only forward the choice
        /// and hold no state of their own.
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

        private void SelectionModeFilteringMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetSelectionMode(RetrievalMode.Filtering);
        }

        private void SelectionModePickingMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetSelectionMode(RetrievalMode.Picking);
        }

        /// <summary>
        /// Button clicks make the same requests as the keyboard shortcuts. There is no explicit
        /// IsEnabled check here, because WPF raises Click only for enabled buttons.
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
