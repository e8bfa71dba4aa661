/*
 * Shows a dialog described by a CustomDialogData object, which is also the DataContext for its
 * bindings. The main, secondary, Enter and Ctrl+C actions go to a CustomDialogCoreService built
 * around this view. Callers use ShowDialogAndGetResponse, which blocks until the window closes and
 * then reads the response stored on the data object. Once loaded, the window sizes itself to its
 * content and moves focus to the most relevant control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelriZa.Enums;
using MelriZa.Model.Dtos.UI;
using MelriZa.Resources.Strings;
using MelriZa.Services;
using MelriZa.Abstractions.Interfaces.UI.Windows;
using MelriZa.CustomControls.Windows;
using MelriZa.Services.Windows;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.Application;

namespace MelriZa.Views.Windows;

/// <summary>
///     Interaction logic for CustomDialogView.xaml
/// </summary>
public partial class CustomDialogView : TLMinimalWindow, ICustomDialog
{
    bool IWindow.IsActive => IsActive;

    bool IWindow.Topmost
    {
        get => Topmost;
        set => Topmost = value;
    }

    bool? IWindow.ShowDialog() => ShowDialog();

    void IWindow.Show() => Show();

    void IWindow.Close() => Close();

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

    object IView.FindName(string uIElement) => FindName(uIElement);


    public CustomDialogData Data { get; }
    /// <summary>
    /// The service is given this view when it is created, before InitializeComponent runs, so it
    /// must not touch named controls during construction.
    /// </summary>
    private readonly CustomDialogCoreService service;

    public CustomDialogView(IApp app, CustomDialogData dialogData)
    {
        App = app;
        Data = dialogData;
        service = new CustomDialogCoreService(this);

        // Resources are applied before the XAML loads, so lookups made during InitializeComponent
        // can resolve them.
        SetResources(app);

        InitializeComponent();
        DataContext = Data;
    }

    #region IView Implementations

    public override void Disable()
    {
        ParentGrid.IsEnabled = false;
    }

    public override void Enable()
    {
        ParentGrid.IsEnabled = true;
    }

    #endregion

    public DialogResponse ShowDialogAndGetResponse()
    {
        // ShowDialog is modal, so the next line runs only after the window has closed.
        ShowDialog();

        //If user closes the window using the X
        return Data?.UserResponse ?? DialogResponse.None;
    }

    /// <summary>
    /// Focus priority goes to an editable message box first, then to a visible main button. If
    /// neither applies, no control is focused.
    /// </summary>
    protected override void WindowBase_Loaded(object sender, RoutedEventArgs e)
    {
        //Make size to content only after the window is loaded otherwise it will
        //trim out the controls when the message is longer than the minimum width
        //Adjust the size of the custom dialog to the number of controls contained in it
        SizeToContent = SizeToContent.WidthAndHeight;

        if (MessageTextBox.IsVisible && MessageTextBox.IsEnabled && MessageTextBox.IsReadOnly == false)
        {
            MessageTextBox.Focus();
            Keyboard.Focus(MessageTextBox);
        }
        else if (MainButton.IsVisible)
        {
            MainButton.Focus();
            Keyboard.Focus(MainButton);
        }
    }

    private void MessageTextBox_KeyDown(object sender, KeyEventArgs e)
    {
        // Pressing Enter in the message box runs the same main action as clicking the main button.
        if (sender is TextBox && e.Key == Key.Enter && (e.Key == Key.Enter))
            service.MainAction();
    }

    private void CopyLink_Click(object sender, RoutedEventArgs e)
    {
        service.CopyLinkText();
    }

    private void NavigateToLinkPathLink_Click(object sender, RoutedEventArgs e)
    {
        // The link path is passed unchecked, so a null Data results in a null argument.
        ExternalDataHandler.OpenExternalLink(Data?.LinkPath);
    }

    private void MainButton_Click(object sender, RoutedEventArgs e)
    {
        service.MainAction();
    }

    private void SecondaryButton_Click(object sender, RoutedEventArgs e)
    {
        service.SecondaryAction();
    }

    private void TLMinimalWindow_KeyDown(object sender, KeyEventArgs e)
    {
        // The modifier check needs Control alone, so Ctrl+Shift+C does not copy.
        if (e.Key == Key.C && Keyboard.Modifiers == ModifierKeys.Control)
            service.CopyLinkText();
    }

    private void ExpandButton_Click(object sender, RoutedEventArgs e)
    {
        // The button label always names what the next click will do. While the message is shown,
        // the label reads Hide.
        if (ExpandableMessage.Visibility == Visibility.Visible)
        {
            ExpandButton.Content = UIStrings.Button_Expand;
            ExpandableMessage.Visibility = Visibility.Collapsed;
        }
        else
        {
            ExpandButton.Content = UIStrings.Button_Hide;
            ExpandableMessage.Visibility = Visibility.Visible;
        }
    }
}
