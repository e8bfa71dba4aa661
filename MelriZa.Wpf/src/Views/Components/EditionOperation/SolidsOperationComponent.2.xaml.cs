/*
 * Hosts the solids-operation panel: it wires a WPF user control to a
 * SolidsOperationComponentCoreService and routes every button, menu item and keyboard shortcut to
 * that service. The constructor gets the list control, operation data and source elements from the
 * owning view, builds the service, loads the XAML and then binds to itself. Join, Unjoin, Switch,
 * RemoveCut, Cut and ListInteractions each start either from a button click or from a Ctrl+Shift
 * shortcut, and both paths hand the same lambda to Service.MakeRequest. Settings popups,
 * interaction filters and retrieval-mode menu items change service or control state without
 * issuing a request.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Data.Operation;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.EditionOperation;
using MelriZa.Views.Features;
using Color = System.Windows.Media.Color;
using Control = System.Windows.Controls.Control;
using MessageBox = System.Windows.MessageBox;
using UserControl = System.Windows.Controls.UserControl;

namespace MelriZa.Views.Components.EditionOperation;

/// <summary>
/// Interação lógica para SolidsOperationComponent.xaml
/// </summary>
public partial class SolidsOperationComponent : OperationControlBase, ISolidsOperationComponent<ElementItem>
{
    public SolidsOperationComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
    {
        // Uses only the first list control the owner returns; the `as` cast yields null if the
        // owner has none or if the first one is not an IListControl<ElementItem>.
        OwnerListControl =
            ListOwner.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;

        // The data object is not created here but taken from the owning SolidsView's
        // ComponentsData, so listOwner must be a SolidsView with ComponentsData set; otherwise
        // Data is null and the next line throws.
        Data = (ListOwner as SolidsView)?.ComponentsData;
        // Points the operation data at the owner's SourceElements, so operations act on the
        // elements the owning view already holds.
        Data.SourceElements = ListOwner.GetData().SourceElements;

        // The service gets this component and runs SetInitialValues before InitializeComponent, so
        // it runs before any XAML-named control exists.
        Service = new SolidsOperationComponentCoreService<ElementItem>(app, this);
        Service.SetInitialValues();

        SetResources(app);

        InitializeComponent();

        // Set after InitializeComponent, so the XAML bindings resolve against this control only
        // once the data and service above are in place.
        DataContext = this;
    }

    /// <summary>
    /// Returns the same Data instance the constructor took from the owning view.
    /// </summary>
    public override IOperationData GetData()
    {
        return Data;
    }

    public override IOperationComponentCoreService GetService()
    {
        return Service;
    }

    public void OnListUpdate() { }

    /// <summary>
    /// Each shortcut fires only if its button is both enabled and visible, so a keystroke cannot
    /// run an operation the panel currently disables or hides.
    /// </summary>
    public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // The mask only requires Ctrl and Shift to both be held and ignores other modifiers, so
        // Ctrl+Shift+Alt+W also matches, while Ctrl+W alone gives Control, which is not equal to
        // Control|Shift.
        if (e.Key == Key.W
            && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)
            && ListInteractionsButton.IsEnabled
            && ListInteractionsButton.IsVisible)
        {
            e.Handled = true;

            // ListInteractions is gated only by the button state, with no Allow flag on the data.
            Service?.MakeRequest(() => Service.ListInteractions(null));
        }
        else if (e.Key == Key.J
                 && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)
                 && JoinButton.IsEnabled
                 && JoinButton.IsVisible)
        {
            // The Allow flag is checked inside the branch, so when it is false e.Handled stays
            // false and the key keeps routing; the else-if chain stops here and no other shortcut
            // is tried.
            if (Data.AllowPerformJoin)
            {
                e.Handled = true;

                Service?.MakeRequest(() => Service.PerformOperation(SolidsOperation.Join));
            }
        }
        else if (e.Key == Key.U
                 && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)
                 && UnjoinButton.IsEnabled
                 && UnjoinButton.IsVisible)
        {
            if (Data.AllowPerformUnjoin)
            {
                e.Handled = true;

                Service?.MakeRequest(() => Service.PerformOperation(SolidsOperation.Unjoin));
            }
        }
        else if (e.Key == Key.S
                 && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)
                 && SwitchButton.IsEnabled
                 && SwitchButton.IsVisible)
        {
            if (Data.AllowPerformSwitch)
            {
                e.Handled = true;

                Service?.MakeRequest(() => Service.PerformOperation(SolidsOperation.Switch));
            }
        }
        else if (e.Key == Key.R
                 && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)
                 && RemoveCutButton.IsEnabled
                 && RemoveCutButton.IsVisible)
        {
            if (Data.AllowPerformRemoveCut)
            {
                e.Handled = true;

                Service?.MakeRequest(() => Service.PerformOperation(SolidsOperation.RemoveCut));
            }
        }
        else if (e.Key == Key.T
                 && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)
                 && CutButton.IsEnabled
                 && CutButton.IsVisible
                 && Data.AllowPerformCut)
        {
            // Here AllowPerformCut is part of the branch condition rather than checked inside it;
            // since this is the last branch, the effect when it is false is the same: nothing runs
            // and the key is not handled.
            e.Handled = true;

            Service?.MakeRequest(() => Service.PerformOperation(SolidsOperation.Cut));
        }
    }

    private void ShowCheckSettings_Click(object sender, RoutedEventArgs e)
    {
        // Anchors the popup to the element that was clicked and flips IsOpen, so the same button
        // both opens and closes it.
        CheckSettingsPopup.PlacementTarget = sender as FrameworkElement;
        CheckSettingsPopup.IsOpen = !CheckSettingsPopup.IsOpen;
    }

    private void ShowSolidsOperationSettings_Click(object sender, RoutedEventArgs e)
    {
        SolidsOperationSettingsPopup.PlacementTarget = sender as FrameworkElement;
        SolidsOperationSettingsPopup.IsOpen = !SolidsOperationSettingsPopup.IsOpen;
    }

    /// <summary>
    /// The retrieval-mode and interaction menu handlers only pass a value to the service and make
    /// no request; with a null Service they do nothing.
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
        Service?.SetInteraction(SolidsInteraction.Intersection);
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

    /// <summary>
    /// These row handlers flip the matching toggle button so that clicking the surrounding element
    /// acts like clicking the toggle; because IsChecked is bool?, a null (indeterminate) value
    /// stays null when negated.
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

    /// <summary>
    /// Click handlers issue the same requests as the shortcuts but do not check the data's Allow
    /// flags; they depend only on the button being clickable.
    /// </summary>
    private void ListInteractionsButton_Click(object sender, RoutedEventArgs e)
    {
        Service?.MakeRequest(() => Service.ListInteractions(null));
    }

    private void JoinButton_Click(object sender, RoutedEventArgs e)
    {
        Service?.MakeRequest(() => Service.PerformOperation(SolidsOperation.Join));
    }

    private void UnjoinButton_Click(object sender, RoutedEventArgs e)
    {
        Service?.MakeRequest(() => Service.PerformOperation(SolidsOperation.Unjoin));
    }

    private void SwitchButton_Click(object sender, RoutedEventArgs e)
    {
        Service?.MakeRequest(() => Service.PerformOperation(SolidsOperation.Switch));
    }

    private void RemoveCutButton_Click(object sender, RoutedEventArgs e)
    {
        Service?.MakeRequest(() => Service.PerformOperation(SolidsOperation.RemoveCut));
    }

    private void CutButton_Click(object sender, RoutedEventArgs e)
    {
        Service?.MakeRequest(() => Service.PerformOperation(SolidsOperation.Cut));
    }
}
