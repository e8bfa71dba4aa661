using System.Linq;
using System.Windows;
using System.Windows.Input;

using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation;
using MelriZa.Abstractions.Interfaces.UI.Components.CreationOperation;
using MelriZa.Abstractions.Interfaces.UI.Controls.Generic;
using MelriZa.Abstractions.Services;
using MelriZa.Model.Dtos.Features.EditionOperation;
using MelriZa.Model.Tree.Items;
using MelriZa.Services.Features.EditionOperation;
using System.Windows.Controls;

namespace MelriZa.Views.Components.EditionOperation;

//// Component for merging floors
public partial class FloorsMergenceComponent : OperationControlBase, IFloorsMergenceComponent<ElementItem>
{
    //// Constructor
    //// Initialize component with application and owner list control
    public FloorsMergenceComponent(IApp app, IListOwnerView listOwner) : base(app, listOwner)
    {
        // Null unless the owner's first list control is an IListControl<ElementItem>.
        OwnerListControl = ListOwner?.GetListControls()?.FirstOrDefault() as IListControl<ElementItem>;

        // Initialize data and source elements
        Data = new FloorsMergenceData();
        // This is a direct cast. An owner that does not implement
        // IMainListOwnerUserControl<ElementItem>, or a null owner, throws here.
        Data.SourceElements = ((IMainListOwnerUserControl<ElementItem>)ListOwner).GetData().SourceElements;

        // Initialize service
        Service = new FloorsMergenceComponentCoreService<ElementItem>(app, this);
        // This runs before InitializeComponent, so MergeFloorsByFramesButton does not exist yet.
        Service.SetInitialValues();

        // Set resources
        SetResources(app);

        // Initialize component
        InitializeComponent();

        // Set data context
        DataContext = this;
    }

    //// Properties
    //// Data for floors merging
    public FloorsMergenceData Data { get; }
    //// Service for floors merging
    public FloorsMergenceComponentCoreService<ElementItem> Service { get; }

    //// Owner list control
    public IListControl<ElementItem> OwnerListControl { get; }

    //// Methods
    //// Get data of the floors mergence component
    public override IOperationData GetData() => Data;
    //// Get service of the floors mergence component
    public override IOperationComponentCoreService GetService() => Service;
    //// Handle list update event
    public void OnListUpdate()
    {
    }

    //// Override of the PreviewKeyDown property
    public override void Control_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Ctrl+Shift+E acts only while the merge button is enabled and visible, so the shortcut
        // never merges when the button could not be pressed. The mask also accepts Alt held down.
        if (e.Key == Key.E && (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) == (ModifierKeys.Control | ModifierKeys.Shift)
            && MergeFloorsByFramesButton.IsEnabled && MergeFloorsByFramesButton.IsVisible)
        {
            e.Handled = true;
            ((RequestingClass)Service)?.MakeRequest(Service.MergeFloorsByFrame);
        }
    }
    #region ButtonHandlers
    /// <summary>
    /// No enabled check is needed here because WPF raises no Click on a disabled button.
    /// </summary>
    private void MergeFloorsByFramesButton_Click(object sender, RoutedEventArgs e) => ((RequestingClass)Service)?.MakeRequest(Service.MergeFloorsByFrame);
    #endregion ButtonHandlers
}
