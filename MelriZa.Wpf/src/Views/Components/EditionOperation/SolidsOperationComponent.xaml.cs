/*
 * WPF code-behind for a panel that lists interactions between solid elements and runs join,
 * unjoin, switch-join-order, add-cut and remove-cut operations on them. The constructor ties the
 * panel to its owning list view. It takes the owner's first list control, reuses the owner's
 * SolidsListingAndOperationData, and fills that data with the owner's source elements. It then
 * builds a core service bound to this component. Buttons and Ctrl+Shift shortcuts both hand their
 * work to Service.MakeRequest with the same service call, while menu items and check rows only
 * change settings or toggle states.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelriZa.Abstractions;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Services;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Tree.Items;
using MelriZa.Resources.Strings;
using MelriZa.Services.Features.EditionOperation;
using MelriZa.Views.Features;

namespace MelriZa.Views.Components.EditionOperation
{
    /// <summary>
    /// Interaction logic for SolidsOperationComponent.xaml
    /// </summary>
    public partial class SolidsOperationComponent : OperationControlBase, ISolidsOperationComponent<ElementItem>
    {
        /// <summary>
        /// Data is taken from the owning SolidsView, not created here, so the view and this
        /// component read and write the same object, including the AllowPerform flags the shortcuts
        /// check.
        /// </summary>
        public SolidsListingAndOperationData Data { get; }
        public SolidsOperationComponentCoreService<ElementItem> Service { get; }
        public IListControl<ElementItem> OwnerListControl { get; }

        public SolidsOperationComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
        {
            // Only the first list control is kept. If the owner is null, has no list controls, or
            // the first one is not an IListControl<ElementItem>, this stays null.
            OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;
            // The owner must be a SolidsView, or this cast throws. If ListOwner is null, Data
            // becomes null and the next line throws when it assigns to it.
            Data = ((SolidsView)ListOwner)?.ComponentsData;
            // The owner is also cast to IMainListOwnerUserControl<ElementItem>, and its source
            // elements are placed in the shared data so the service works on the elements the
            // owner list holds.
            Data.SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements;

            // The service is built only after Data and OwnerListControl are assigned, because it
            // receives this component and SetInitialValues runs right away.
            Service = new SolidsOperationComponentCoreService<ElementItem>(app, this);
            Service.SetInitialValues();

            SetResources(app);
            InitializeComponent();
            // Binding to the component itself lets the XAML reach Data, Service and
            // OwnerListControl through these properties.
            DataContext = this;
        }

        /// <summary>
        /// These overrides give OperationControlBase callers the solids data and service through
        /// the general operation interfaces.
        /// </summary>
        public override IOperationData GetData() => Data;
        public override IOperationComponentCoreService GetService() => Service;

        public void OnListUpdate()
        {
        }

        #region Eventos da Interface Gráfica

        #region Keyboard

        /// <summary>
        /// Each shortcut needs both Ctrl and Shift, because HasFlag on the combined value needs
        /// both bits; other held modifiers do not block it. The matching button must also be
        /// enabled and visible, so a shortcut cannot start an action the panel is hiding or
        /// disabling.
        /// </summary>
        public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.W
                && Keyboard.Modifiers.HasFlag(ModifierKeys.Control | ModifierKeys.Shift)
                && ListInteractionsButton.IsEnabled && ListInteractionsButton.IsVisible)
            {
                // Marking the event handled keeps the key from reaching the focused child, since
                // PreviewKeyDown tunnels. The return means one key press runs at most one action.
                e.Handled = true;
                // This is the same call ListInteractionsButton_Click makes. Unlike the operation
                // shortcuts below, it checks no AllowPerform flag.
                Service?.MakeRequest(() => Service.ListInteractions(null));
                return;
            }

            // Operation shortcuts also need the matching Data.AllowPerform flag, on top of the
            // button state. For example, Ctrl+Shift+J does nothing while AllowPerformJoin is
            // false, even if JoinButton is shown and enabled.
            if (e.Key == Key.J
                && Keyboard.Modifiers.HasFlag(ModifierKeys.Control | ModifierKeys.Shift)
                && (JoinButton.IsEnabled && JoinButton.IsVisible)
                && Data.AllowPerformJoin)
            {
                e.Handled = true;
                Service?.MakeRequest(() => Service.PerformOperation(SolidsOperation.Join));
                return;
            }

            if (e.Key == Key.U
                && Keyboard.Modifiers.HasFlag(ModifierKeys.Control | ModifierKeys.Shift)
                && (UnjoinButton.IsEnabled && UnjoinButton.IsVisible)
                && Data.AllowPerformUnjoin)
            {
                e.Handled = true;
                Service?.MakeRequest(() => Service.PerformOperation(SolidsOperation.Unjoin));
                return;
            }

            if (e.Key == Key.S
                && Keyboard.Modifiers.HasFlag(ModifierKeys.Control | ModifierKeys.Shift)
                && (SwitchButton.IsEnabled && SwitchButton.IsVisible)
                && Data.AllowPerformSwitch)
            {
                e.Handled = true;
                Service?.MakeRequest(() => Service.PerformOperation(SolidsOperation.SwitchJoinOrder));
                return;
            }

            if (e.Key == Key.R
                && Keyboard.Modifiers.HasFlag(ModifierKeys.Control | ModifierKeys.Shift)
                && (RemoveCutButton.IsEnabled && RemoveCutButton.IsVisible)
                && Data.AllowPerformRemoveCut)
            {
                e.Handled = true;
                Service?.MakeRequest(() => Service.PerformOperation(SolidsOperation.RemoveCut));
                return;
            }

            // T, not C, maps to the add-cut operation that CutButton runs.
            if (e.Key == Key.T
                && Keyboard.Modifiers.HasFlag(ModifierKeys.Control | ModifierKeys.Shift)
                && (CutButton.IsEnabled && CutButton.IsVisible)
                && Data.AllowPerformCut)
            {
                e.Handled = true;
                Service?.MakeRequest(() => Service.PerformOperation(SolidsOperation.AddCut));
                return;
            }
        }

        #endregion
        #region Mouse Click

        /// <summary>
        /// The popup opens anchored to whatever element was clicked. Because IsOpen is inverted, a
        /// second click on the same control closes it.
        /// </summary>
        private void ShowCheckSettings_Click(object sender, RoutedEventArgs e)
        {
            CheckSettingsPopup.PlacementTarget = sender as FrameworkElement;
            CheckSettingsPopup.IsOpen = !CheckSettingsPopup.IsOpen;
        }
        private void ShowSolidsOperationSettings_Click(object sender, RoutedEventArgs e)
        {
            SolidsOperationSettingsPopup.PlacementTarget = sender as FrameworkElement;
            SolidsOperationSettingsPopup.IsOpen = !SolidsOperationSettingsPopup.IsOpen;
        }
        #region Interaction

        /// <summary>
        /// Retrieval-mode and interaction menu items only pass a setting to the service and start
        /// no request. Nothing happens if Service is null.
        /// </summary>
        private void InteractionRetrievalModeFilteringMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetInteractionRetrievalMode(RetrievalMode.Filtering);
        }
        private void InteractionRetrievalModeTLFilterMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetInteractionRetrievalMode(RetrievalMode.TLFilter);
        }
        private void InteractionIntersectionsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetInteraction(SolidsInteraction.Intersections);
        }
        private void InteractionJoinedMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetInteraction(SolidsInteraction.Joined);
        }
        private void InteractionCanCutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetInteraction(SolidsInteraction.CanCut);
        }
        private void InteractionCanBeCutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetInteraction(SolidsInteraction.CanBeCut);
        }
        private void InteractionCutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetInteraction(SolidsInteraction.Cut);
        }
        private void InteractionBeingCutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            Service?.SetInteraction(SolidsInteraction.BeingCut);
        }

        #endregion
        #region CheckSettings

        /// <summary>
        /// Clicking the row flips its toggle button. IsChecked is a nullable bool, so an
        /// indeterminate (null) state stays null after negation.
        /// </summary>
        private void IsCutSplitFaces_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsCutSplitFacesToggleButton.IsChecked = !IsCutSplitFacesToggleButton.IsChecked;
        }
        private void IsJoinPermissionAllowed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsJoinPermissionAllowedToggleButton.IsChecked = !IsJoinPermissionAllowedToggleButton.IsChecked;
        }
        private void IsAdjacencyAllowed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            AdjacencyToggleButton.IsChecked = !AdjacencyToggleButton.IsChecked;
        }
        private void ExcludeStructural_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ExcludeStructuralToggleButton.IsChecked = !ExcludeStructuralToggleButton.IsChecked;
        }
        private void ExcludeNonStructural_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ExcludeNonStructuralToggleButton.IsChecked = !ExcludeNonStructuralToggleButton.IsChecked;
        }

        #endregion
        #region Buttons

        /// <summary>
        /// Button handlers make the same service calls as the shortcuts, but they do not check the
        /// AllowPerform flags; only the button's own enabled state limits them.
        /// </summary>
        private void ListInteractionsButton_Click(object sender, RoutedEventArgs e)
            => Service?.MakeRequest(() => Service.ListInteractions(null));
        private void JoinButton_Click(object sender, RoutedEventArgs e)
            => Service?.MakeRequest(() => Service.PerformOperation(SolidsOperation.Join));
        private void UnjoinButton_Click(object sender, RoutedEventArgs e)
            => Service?.MakeRequest(() => Service.PerformOperation(SolidsOperation.Unjoin));
        private void SwitchButton_Click(object sender, RoutedEventArgs e)
            => Service?.MakeRequest(() => Service.PerformOperation(SolidsOperation.SwitchJoinOrder));
        private void RemoveCutButton_Click(object sender, RoutedEventArgs e)
            => Service?.MakeRequest(() => Service.PerformOperation(SolidsOperation.RemoveCut));
        /// <summary>
        /// CutButton maps to SolidsOperation.AddCut, the same operation as the Ctrl+Shift+T
        /// shortcut.
        /// </summary>
        private void CutButton_Click(object sender, RoutedEventArgs e)
            => Service?.MakeRequest(() => Service.PerformOperation(SolidsOperation.AddCut));

        #endregion
        #endregion

        #endregion
    }
}
