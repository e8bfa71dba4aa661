/*
 * Code-behind for a WPF operation panel that splits walls. The constructor builds a WallsSplitData
 * object from the owning list view's source elements and, when that view's data is EditionData,
 * its Edition value. It then creates a core service for this component, builds the XAML and binds
 * it to itself. The split button and Ctrl+Shift+0 pass SplitWalls to the service through
 * MakeRequest. Label clicks flip the join and room-bounding toggles, and menu items choose base or
 * top location mode. Parameter popup and combo-box events send ParameterData<double> values to the
 * service.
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
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Enums.MainStructure;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Features;
using MelriZa.Model.Dtos.Features.EditionOperation;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.EditionOperation;

namespace MelriZa.Views.Components.EditionOperation;

/// <summary>
/// Lógica interna para WallsSplitComponent.xaml
/// </summary>
public partial class WallsSplitComponent: OperationControlBase, IWallsSplitComponent<ElementItem>
{
    public WallsSplitData Data { get; }
    public WallsSplitComponentCoreService<ElementItem> Service { get; }
    /// <summary>
    /// Taken from the owner's first list control, or null when that control is missing or of
    /// another type.
    /// </summary>
    public IListControl<ElementItem>? OwnerListControl { get; }

    public WallsSplitComponent(IApp app, IListOwnerView listOwner)
        : base(app, listOwner)
    {
        var listOwnerView = base.ListOwner;
        object? firstOrDefault;
        if (listOwnerView != null)
        {
            var listControls = listOwnerView.GetListControls();
            firstOrDefault = ((listControls != null) ? listControls.FirstOrDefault() : null);
        }
        else
        {
            firstOrDefault = null;
        }

        OwnerListControl = ((firstOrDefault != null) ? (firstOrDefault as IListControl<ElementItem>) : null);
        // GetData is called twice, once for the source elements and once for the Edition type
        // test. Owner data that is not EditionData yields Edition.None.
        Data = new WallsSplitData
        {
            SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner!).GetData().SourceElements,
            Edition = ((((IMainListOwnerUserControl<ElementItem>)ListOwner!).GetData() is EditionData editionData) ? editionData.Edition : Edition.None)
        };
        // The service receives this component with Data already filled. SetInitialValues runs
        // before InitializeComponent, and DataContext = this comes last, so the XAML bindings see
        // the finished properties.
        Service = new WallsSplitComponentCoreService<ElementItem>(app, this);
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
    /// The popup's DataContext is replaced only when its placement target is a VectorButton.
    /// </summary>
    private void SetDataContextOfLengthGlobalParameterPopup(Popup popup)
    {
        if (popup.PlacementTarget is CustomControls.Buttons.VectorButton vectorButton)
        {
            LengthGlobalParameterOptionsPopup.DataContext = vectorButton.DataContext;
        }
    }

    private void UpdateParameterValue(FrameworkElement element)
    {
        // Only double-valued parameters are forwarded.
        if (element.DataContext is Model.Dtos.Storage.ParameterData<double> parameter)
        {
            Service?.UpdateNumericParameterValue(parameter);
        }
    }

    private void ShowSettingsPopup_Click(object sender, RoutedEventArgs e)
    {
        // The settings popup opens and closes on alternate clicks, anchored to the clicked
        // element.
        SettingsPopup.PlacementTarget = sender as FrameworkElement;
        SettingsPopup.IsOpen = !SettingsPopup.IsOpen;
    }

    private void ShowLengthGlobalParameterOptions_Click(object sender, RoutedEventArgs e)
    {
        LengthGlobalParameterOptionsPopup.PlacementTarget = sender as FrameworkElement;
        // The DataContext is copied after IsOpen is toggled, so the target's parameter is applied
        // even when the click closes the popup.
        LengthGlobalParameterOptionsPopup.IsOpen = !LengthGlobalParameterOptionsPopup.IsOpen;
        SetDataContextOfLengthGlobalParameterPopup(LengthGlobalParameterOptionsPopup);
    }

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

    public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // This matches the top-row 0 key, not the numeric keypad. Extra modifiers such as Alt do
        // not block the match, because only the Ctrl and Shift bits are compared.
        if (e.Key == Key.D0
            && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)
            && SplitWallsButton.IsEnabled
            && SplitWallsButton.IsVisible)
        {
            // The event is handled so the key press goes no further.
            e.Handled = true;
            Service?.MakeRequest(Service.SplitWalls);
        }
    }

    private void IsJoinGeometryAllowed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // A checked state becomes unchecked and an unchecked state becomes checked, while an
        // indeterminate null state stays null. The same rule applies in the three handlers below.
        IsJoinGeometryAllowedToggleButton.IsChecked = ((IsJoinGeometryAllowedToggleButton.IsChecked != null) ? new bool?(!IsJoinGeometryAllowedToggleButton.IsChecked.GetValueOrDefault()) : null);
    }

    private void IsJoinEndAllowed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        IsJoinEndAllowedToggleButton.IsChecked = ((IsJoinEndAllowedToggleButton.IsChecked != null) ? new bool?(!IsJoinEndAllowedToggleButton.IsChecked.GetValueOrDefault()) : null);
    }

    private void IsMiterJoinAllowed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        IsMiterJoinAllowedToggleButton.IsChecked = ((IsMiterJoinAllowedToggleButton.IsChecked != null) ? new bool?(!IsMiterJoinAllowedToggleButton.IsChecked.GetValueOrDefault()) : null);
    }

    private void IsRoomBoundingAllowed_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        IsRoomBoundingAllowedToggleButton.IsChecked = ((IsRoomBoundingAllowedToggleButton.IsChecked != null) ? new bool?(!IsRoomBoundingAllowedToggleButton.IsChecked.GetValueOrDefault()) : null);
    }

    private void LocationModeBaseMenuItem_Click(object sender, RoutedEventArgs e)
    {
        // Each menu item passes a fixed LocationMode to the service, Base here and Top in the next
        // handler.
        Service?.SetLocationMode(LocationMode.Base);
    }

    private void LocationModeTopMenuItem_Click(object sender, RoutedEventArgs e)
    {
        Service?.SetLocationMode(LocationMode.Top);
    }

    private void SplitWallsButton_Click(object sender, RoutedEventArgs e)
    {
        // Performs the same request as the Ctrl+Shift+0 shortcut, but without checking whether the
        // button is enabled or visible.
        Service?.MakeRequest(Service.SplitWalls);
    }
}
