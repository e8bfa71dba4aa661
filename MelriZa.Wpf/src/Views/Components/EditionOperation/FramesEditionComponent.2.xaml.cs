/*
 * Hosts the frame edition operation for element items. The constructor gathers the owner's source
 * elements and current edition into Data, then builds a core service around this component, which
 * sets its initial values before the XAML loads. Buttons, Ctrl+Shift shortcuts and the length
 * parameter popup all forward to that service. Frame actions go through MakeRequest, while
 * parameter edits call UpdateNumericParameterValue directly.
 */
using System.Linq;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Model.Data.Operation;
using MelriZa.Abstractions.Interfaces.Services;

namespace MelriZa.Views.Components.EditionOperation
{
  public partial class FramesEditionComponent : OperationControlBase,
    MelriZa.Abstractions.Interfaces.UI.Components.EditionOperation.IFramesEditionComponent<MelriZa.Model.Tree.Items.ElementItem>
  {
    public override IOperationData GetData() => this.Data;
    public override IOperationComponentCoreService GetService() => this.Service;
    public FramesEditionComponent
    (
      Abstractions.Interfaces.Application.IApp app,
      Abstractions.Interfaces.UI.IListOwnerView listOwner
    )
      : base(app, listOwner)
    {
      // Uses the owner's first list control, and stays null when the owner has none or that
      // control is not a list of element items.
      this.OwnerListControl = this
        .ListOwner?.GetListControls()
        ?.FirstOrDefault() as Abstractions.Interfaces.UI.Controls.Generic.IListControl<MelriZa.Model.Tree.Items.ElementItem>;
      // Data is filled before the service is built, because the service receives this component.
      // The owner must implement the main list owner interface for element items, or the direct
      // cast throws. Edition falls back to None when the owner's data is not edition data.
      this.Data = new()
      {
        SourceElements = ((Abstractions.Interfaces.UI.Controls.Generic.IMainListOwnerUserControl<MelriZa.Model.Tree.Items.ElementItem>)this.ListOwner).GetData().SourceElements,
        Edition = ((this.ListOwner as Abstractions.Interfaces.UI.Controls.IMainUserControl)
          ?.GetData() as Model.Dtos.Features.EditionData)
          ?.Edition ?? Enums.MainStructure.Edition.None,
      };

      this.Service = new Services.Features.EditionOperation.FramesEditionComponentCoreService<MelriZa.Model.Tree.Items.ElementItem>(app, this);

      this.Service.SetInitialValues();

      // Runs before InitializeComponent, so whatever it sets is already in place when the XAML
      // loads.
      this.SetResources(app);
      this.InitializeComponent();

      this.DataContext = this;
    }
    public void OnListUpdate() { }
    /// <summary>
    /// Gives the popup the data context of the vector button it is placed on, so the options act on
    /// that button's parameter. Any other target keeps the previous context.
    /// </summary>
    private void SetDataContextOfLengthGlobalParameterPopup(System.Windows.Controls.Primitives.Popup popup)
    {
      if (popup.PlacementTarget is CustomControls.Buttons.VectorButton castSender)
        this.LengthGlobalParameterOptionsPopup.DataContext = castSender.DataContext;
    }
    private void UpdateParameterValue(System.Windows.FrameworkElement element)
    {
      if (element.DataContext is Model.Dtos.Storage.ParameterData<double> parameterData)
        this.Service?.UpdateNumericParameterValue(parameterData);
    }
    /// <summary>
    /// Shortcuts need both Ctrl and Shift, and other modifiers are masked out: Ctrl+Shift+Alt+M
    /// matches, but Ctrl+M does not. A shortcut acts only when its button is enabled and visible;
    /// otherwise the key stays unhandled.
    /// </summary>
    public override void Control_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
    {
      if
      (
        e.Key == System.Windows.Input.Key.M
        && (System.Windows.Input.Keyboard.Modifiers & (System.Windows.Input.ModifierKeys.Control | System.Windows.Input.ModifierKeys.Shift))
        == (System.Windows.Input.ModifierKeys.Control | System.Windows.Input.ModifierKeys.Shift)
      )
      {
        // Mirroring wins, so Ctrl+Shift+M moves frames only when the mirror button is disabled or
        // hidden.
        if (this.MirrorFramesButton.IsEnabled && this.MirrorFramesButton.IsVisible)
        {
          e.Handled = true;
          this.Service?.MakeRequest(this.Service.MirrorFrames);
          return;
        }
        if (this.MoveFramesButton.IsEnabled && this.MoveFramesButton.IsVisible)
        {
          e.Handled = true;
          this.Service?.MakeRequest(this.Service.MoveFrames);
          return;
        }
      }
      else if
      (
        e.Key == System.Windows.Input.Key.H
        && (System.Windows.Input.Keyboard.Modifiers & (System.Windows.Input.ModifierKeys.Control | System.Windows.Input.ModifierKeys.Shift))
        == (System.Windows.Input.ModifierKeys.Control | System.Windows.Input.ModifierKeys.Shift)
        && this.FlipFramesByHandButton.IsEnabled && this.FlipFramesByHandButton.IsVisible
      )
      {
        e.Handled = true;
        // H passes true, the same as the by-hand button; F below passes false, like the by-face
        // button.
        this.Service?.MakeRequest(() => this.Service.FlipFrames(true));
        return;
      }
      else if
      (
        e.Key == System.Windows.Input.Key.F
        && (System.Windows.Input.Keyboard.Modifiers & (System.Windows.Input.ModifierKeys.Control | System.Windows.Input.ModifierKeys.Shift))
        == (System.Windows.Input.ModifierKeys.Control | System.Windows.Input.ModifierKeys.Shift)
        && this.FlipFramesByFaceButton.IsEnabled && this.FlipFramesByFaceButton.IsVisible
      )
      {
        e.Handled = true;
        this.Service?.MakeRequest(() => this.Service.FlipFrames(false));
        return;
      }
    }
    private void ShowLengthGlobalParameterOptions_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      // The target is set first because the data context step reads it. Each click toggles the
      // popup, so a second click closes it.
      this.LengthGlobalParameterOptionsPopup.PlacementTarget = sender as System.Windows.FrameworkElement;
      this.LengthGlobalParameterOptionsPopup.IsOpen = !this.LengthGlobalParameterOptionsPopup.IsOpen;
      this.SetDataContextOfLengthGlobalParameterPopup(this.LengthGlobalParameterOptionsPopup);
    }
    /// <summary>
    /// The locking button and the combo box both push the double parameter bound to the sender;
    /// other data contexts are ignored.
    /// </summary>
    private void GlobalParameterLockingButton_Checked(object sender, System.Windows.RoutedEventArgs e)
    {
      if (sender is System.Windows.FrameworkElement correctSender)
        this.UpdateParameterValue(correctSender);
    }
    private void GlobalParameterComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
      if (sender is System.Windows.FrameworkElement correctSender)
        this.UpdateParameterValue(correctSender);
    }
    private void FlipFramesByFaceButton_Click(object sender, System.Windows.RoutedEventArgs e) =>
      this.Service?.MakeRequest(() => this.Service.FlipFrames(false));
    private void FlipFramesByHandButton_Click(object sender, System.Windows.RoutedEventArgs e) =>
      this.Service?.MakeRequest(() => this.Service.FlipFrames(true));
    private void MirrorFramesButton_Click(object sender, System.Windows.RoutedEventArgs e) =>
      this.Service?.MakeRequest(this.Service.MirrorFrames);
    private void MoveFramesButton_Click(object sender, System.Windows.RoutedEventArgs e) =>
      this.Service?.MakeRequest(this.Service.MoveFrames);
  }
}
