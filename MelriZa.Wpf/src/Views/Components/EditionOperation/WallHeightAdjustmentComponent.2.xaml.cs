/*
 * Hosts the wall-height-adjustment panel: it connects a WPF user control to a
 * WallHeightAdjustmentComponentCoreService. The constructor creates fresh operation data, copies
 * the owner's source elements into it, builds the service and binds the XAML to this control. Two
 * actions, listing the walls found from dividing elements and adjusting their heights, can each
 * start from a button or a Ctrl+Shift shortcut and are passed as method groups to
 * Service.MakeRequest. Menu items only set the dividing-edge mode on the service.
 */
using System.Windows.Controls;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Enums.Modes;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Model.Dtos.Features.EditionOperation;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.EditionOperation;
using UserControl = System.Windows.Controls.UserControl;
using System.Windows.Input;

namespace MelriZa.Views.Components.EditionOperation;

/// <summary>
/// Interação lógica para WallHeightAdjustmentComponent.xaml
/// </summary>
public partial class WallHeightAdjustmentComponent : OperationControlBase, IWallHeightAdjustmentComponent<ElementItem>
{
    public WallHeightAdjustmentComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
    {
        OwnerListControl =
            ListOwner.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;

        // Unlike the solids component, this one creates its own data object instead of taking it
        // from the owning view.
        Data = new WallHeightAdjustmentData();
        Data.SourceElements = ListOwner.GetData().SourceElements;

        Service = new WallHeightAdjustmentComponentCoreService<ElementItem>(app, this);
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

    public void OnListUpdate() { }

    /// <summary>
    /// Ctrl+Shift+W lists the walls and Ctrl+Shift+E adjusts their heights; each is gated only by
    /// its button being enabled and visible, with no flag on the data.
    /// </summary>
    public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.W
            && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)
            && ListInstersectingWallsButton.IsEnabled
            && ListInstersectingWallsButton.IsVisible)
        {
            e.Handled = true;
            
            // Passes the service method itself as the request, the same delegate the matching
            // button click uses.
            Service?.MakeRequest(Service.RetrieveWallsFromDividingElements);
        }
        else if (e.Key == Key.E
                 && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)
                 && AdjustWallsHeightButton.IsEnabled
                 && AdjustWallsHeightButton.IsVisible)
        {
            e.Handled = true;
            
            Service?.MakeRequest(Service.AdjustWallsHeightByDividingElements);
        }
    }

    /// <summary>
    /// Stores the chosen DividingEdgeMode on the service without making a request; the mode is used
    /// by later list or adjust calls only if the service reads it.
    /// </summary>
    private void DividingEdgeModeInferiorMenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        Service?.SetDividingEdgeMode(DividingEdgeMode.Inferior);
    }

    private void DividingEdgeModeSuperiorMenuItem_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        Service?.SetDividingEdgeMode(DividingEdgeMode.Superior);
    }

    private void ListInstersectingWallsButton_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        Service?.MakeRequest(Service.RetrieveWallsFromDividingElements);
    }

    private void AdjustWallsHeightButton_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        Service?.MakeRequest(Service.AdjustWallsHeightByDividingElements);
    }
}
