/*
 * Code-behind for a WPF operation panel that adjusts wall types. The constructor copies the owning
 * list view's source elements into a WallTypeAdjustmentData object, creates a core service for
 * this component, then builds the XAML and binds it to itself. Button clicks and the Ctrl+Shift+0
 * shortcut pass AdjustWallsTypeToFunction to the service through MakeRequest. Global-parameter
 * popup and combo-box events forward ParameterData<double> values to the same service.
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
using MelriZa.Model.Dtos.Features.EditionOperation;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.EditionOperation;

namespace MelriZa.Views.Components.EditionOperation;

/// <summary>
/// Lógica interna para WallTypeAdjustmentComponent.xaml
/// </summary>
public partial class WallTypeAdjustmentComponent: OperationControlBase, IWallTypeAdjustmentComponent<ElementItem>
{
    public WallTypeAdjustmentData Data { get; }
    public WallTypeAdjustmentComponentCoreService<ElementItem> Service { get; }
    /// <summary>
    /// Null when the owner is null, returns no controls or an empty list, or when its first control
    /// is not an IListControl&lt;ElementItem&gt;.
    /// </summary>
    public IListControl<ElementItem>? OwnerListControl { get; }

    public WallTypeAdjustmentComponent(IApp app, IListOwnerView listOwner)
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
        // ListOwner must implement IMainListOwnerUserControl<ElementItem>. Any other type throws
        // InvalidCastException, and a null owner fails at GetData.
        Data = new WallTypeAdjustmentData
        {
            SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner!).GetData().SourceElements
        };
        // Data exists before the service is built. DataContext is set last, so the bindings read
        // the get-only Data and Service properties after both are assigned.
        Service = new WallTypeAdjustmentComponentCoreService<ElementItem>(app, this);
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
    /// Only a VectorButton target passes its DataContext to the popup. With any other target, the
    /// popup keeps its previous DataContext.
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
        // A DataContext of any other type is ignored.
        if (element.DataContext is Model.Dtos.Storage.ParameterData<double> parameter)
        {
            Service?.UpdateNumericParameterValue(parameter);
        }
    }

    private void ShowLengthGlobalParameterOptions_Click(object sender, RoutedEventArgs e)
    {
        LengthGlobalParameterOptionsPopup.PlacementTarget = sender as FrameworkElement;
        // Clicking the same button again closes the popup. A sender that is not a FrameworkElement
        // leaves PlacementTarget null.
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
        // The mask requires only Ctrl and Shift, so Ctrl+Alt+Shift+0 also matches. Either adjust
        // button being enabled and visible is enough.
        if (e.Key == Key.D0
            && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)
            && ((AdjustWallsTypeToFunctionButton.IsEnabled && AdjustWallsTypeToFunctionButton.IsVisible)
                || (AdjustWallsTypeToFunctionAssignedButton.IsEnabled && AdjustWallsTypeToFunctionAssignedButton.IsVisible)))
        {
            // Later KeyDown handlers skip this key press.
            e.Handled = true;
            Service?.MakeRequest(Service.AdjustWallsTypeToFunction);
        }
    }

    private void AdjustWallsTypeToFunctionButton_Click(object sender, RoutedEventArgs e)
    {
        Service.MakeRequest(Service.AdjustWallsTypeToFunction);
    }
}
