/*
 * Code-behind for a hardware authorization window: it builds a data object bound as the
 * DataContext and a core service that is given this window and the hardware gate, then hands every
 * copy, paste, clear and authorize action to that service. Pressing Enter in a text box either
 * moves focus down or starts authorization. The IWindow and IView members forward straight to the
 * WPF Window properties and methods of the same name.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Auth;
using MelriZa.Abstractions.Interfaces.UI.Windows;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Auth;
using MelriZa.CustomControls.Windows;
using MelriZa.Model.Dtos.UI;
using MelriZa.Services.Auth;

namespace MelriZa.Views.Auth;

[SuppressMessage("ReSharper", "InconsistentNaming")]
public partial class AuthHardwareView : TLWindow, IAuthHardwareView
{
    public AuthHardwareViewData Data { get; }

    public AuthHardwareViewCoreService Service { get; }

    /// <summary>
    /// Service.SetInitialValues runs before DataContext is assigned, so the bindings read the
    /// prepared values when they first attach.
    /// </summary>
    public AuthHardwareView(IApp app, IHardwareGate hardwareGate)
    {
        App = app;
        Data = new AuthHardwareViewData();
        Service = new AuthHardwareViewCoreService(this, hardwareGate);

        Service.SetInitialValues();
        
        SetResources(app);
        InitializeComponent();

        DataContext = Data;
    }

    /// <summary>
    /// Disabling ParentGrid disables every control inside it, because child elements inherit
    /// IsEnabled from their parent.
    /// </summary>
    public override void Disable()
    {
        ParentGrid.IsEnabled = false;
    }

    public override void Enable()
    {
        ParentGrid.IsEnabled = true;
    }
    
    private void MoveFocusDownTextBox_KeyDown(object sender, KeyEventArgs e)
    {
        // Key.Return and Key.Enter share one value in WPF, so this test is true only when the
        // Enter key is pressed.
        if (sender is TextBox textBox
            && e.Key == Key.Return
            && e.Key == Key.Enter)
        {
            textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Down));
        }
    }
    
    /// <summary>
    /// Enter in a box bound to this handler submits the code without clicking the authorize button.
    /// </summary>
    private void TryToLogin_KeyDown(object sender, KeyEventArgs e)
    {
        if (sender is TextBox
            && e.Key == Key.Return
            && e.Key == Key.Enter)
        {
            Service.Authorize();
        }
    }
    
    private void CopyButton_Click(object sender, RoutedEventArgs e)
    {
        Service.CopyRequestCodeToClipboard();
    }
    
    private void PasteButton_Click(object sender, RoutedEventArgs e)
    {
        Service.PasteAuthCodeFromClipboard();
    }
    
    private void ClearButton_Click(object sender, RoutedEventArgs e)
    {
        Service.ClearAuthField();
    }
    
    private void AuthorizeButton_Click(object sender, RoutedEventArgs e)
    {
        Service.Authorize();
    }

    #region Implementation of IWindow

    bool IWindow.IsActive => IsActive;

    bool IWindow.Topmost
    {
        get => Topmost;
        set => Topmost = value;
    }

    bool? IWindow.ShowDialog() => ShowDialog();

    void IWindow.Show() => Show();

    void IWindow.Close() => Close();

    #endregion

    #region Implementation of IView

    string IView.Title
    {
        get => Title;
        set => Title = value;
    }

    double IView.Height
    {
        get => Height;
        set => Height = value;
    }

    double IView.Width
    {
        get => Width;
        set => Width = value;
    }

    double IView.MinWidth
    {
        get => MinWidth;
        set => MinWidth = value;
    }

    double IView.MinHeight
    {
        get => MinHeight;
        set => MinHeight = value;
    }

    object IView.FindName(string uIElement)
    {
        return FindName(uIElement);
    }

    #endregion
}
