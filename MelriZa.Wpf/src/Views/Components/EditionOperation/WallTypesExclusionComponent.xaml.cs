/*
 * Code-behind for a WPF view that deletes wall types through
 * WallTypesExclusionComponentCoreService. The constructor creates the service with this component
 * and sets its initial values. It then loads the resources and XAML and binds the view to itself.
 * The component keeps no operation data: GetData returns null and OnListUpdate does nothing. Both
 * the delete button and Ctrl+Shift+E send DeleteWallTypes through Service.MakeRequest.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Extensions;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.EditionOperation;


namespace MelriZa.Views.Components.EditionOperation;

/// <summary>
/// Type that define the hybrid component of Wall Types Exclusion Component
/// </summary>
public partial class WallTypesExclusionComponent : OperationControlBase, IWallTypesExclusionComponent<ElementItem>
{




    public WallTypesExclusionComponentCoreService<ElementItem> Service { get; }

    public IListControl<ElementItem>? OwnerListControl { get; }



    public WallTypesExclusionComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
    {
        // Null when the owner is null, has no list controls, or its first one is not an
        // IListControl<ElementItem>.
        OwnerListControl = this.ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;

        Service = new WallTypesExclusionComponentCoreService<ElementItem>(app, this);

        // The initial values are set before InitializeComponent, so the XAML binds to a service
        // that is already set up.
        Service.SetInitialValues();

        SetResources(app);


        InitializeComponent();


        DataContext = this;
    }

    public override IOperationData GetData()
    {
        // Callers receive null here, because this component has no operation data.
        return null;
    }

    public override IOperationComponentCoreService GetService() => Service;

    public void OnListUpdate()
    {
        
    }

    public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Fires when Ctrl and Shift are both held, with other modifiers allowed. It acts only
        // while the delete button is enabled and visible.
        if (e.Key == Key.E && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift) && DeleteWallTypesButton.IsEnabled && DeleteWallTypesButton.IsVisible)
        {
            e.Handled = true;
            Service?.MakeRequest(Service.DeleteWallTypes);
        }
    }

  
    private void DeleteWallTypesButton_Click(object sender, RoutedEventArgs e)
    {
        // Uses the same request as the keyboard shortcut.
        Service?.MakeRequest(Service.DeleteWallTypes);
    }

    
}
