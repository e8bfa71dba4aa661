/*
 * Hosts the lines conversion operation for element items. The constructor gathers the owner's
 * source elements into Data, builds a core service around this component and sets its initial
 * values before the XAML loads. Both the button and the Ctrl+Shift+E shortcut send ConvertLines
 * through the service's MakeRequest.
 */
using System.Linq;
using System.Windows;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Services;

namespace MelriZa.Views.Components.EditionOperation
{
  public partial class LinesConversionComponent : OperationControlBase,
    MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation.ILinesConversionComponent<MelriZa.Model.Tree.Items.ElementItem>
  {
    public override IOperationData GetData() => this.Data;
    public override IOperationComponentCoreService GetService() => this.Service;
    public LinesConversionComponent
    (
      Abstractions.Interfaces.Application.IApp app,
      Abstractions.Interfaces.UI.IListOwnerView listOwner
    )
      : base(app, listOwner)
    {
      this.OwnerListControl = this
        .ListOwner?.GetListControls()
        ?.FirstOrDefault() as Abstractions.Interfaces.UI.Controls.Generic.IListControl<MelriZa.Model.Tree.Items.ElementItem>;
      // The owner must implement the main list owner interface for element items, or this direct
      // cast throws.
      this.Data = new()
      {
        SourceElements = ((Abstractions.Interfaces.UI.Controls.Generic.IMainListOwnerUserControl<MelriZa.Model.Tree.Items.ElementItem>)this.ListOwner).GetData().SourceElements,
      };

      this.Service = new Services.Features.EditionOperation.LinesConversionComponentCoreService<MelriZa.Model.Tree.Items.ElementItem>
      (
        app,
        this
      );
      this.Service.SetInitialValues();

      this.SetResources(app);
      this.InitializeComponent();

      // XAML bindings resolve against this component itself.
      this.DataContext = this;
    }
    public void OnListUpdate() { }
    /// <summary>
    /// Other modifiers are masked out, so Ctrl+Shift+Alt+E also converts. When the button is
    /// disabled or hidden, the key stays unhandled and passes on.
    /// </summary>
    public override void Control_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
      if
      (
        e.Key == System.Windows.Input.Key.E
        && (System.Windows.Input.Keyboard.Modifiers & (System.Windows.Input.ModifierKeys.Control | System.Windows.Input.ModifierKeys.Shift))
        == (System.Windows.Input.ModifierKeys.Control | System.Windows.Input.ModifierKeys.Shift)
        && this.ConvertLinesButton.IsEnabled && this.ConvertLinesButton.IsVisible
      )
      {
        e.Handled = true;
        this.Service?.MakeRequest(this.Service.ConvertLines);
        return;
      }
    }
    private void ConvertLinesButton_Click(object sender, RoutedEventArgs e) =>
      this.Service.MakeRequest(this.Service.ConvertLines);
  }
}
