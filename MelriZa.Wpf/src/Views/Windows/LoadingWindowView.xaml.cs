/*
 * Provides a minimal window that shows a loading message and binds to itself, so the XAML reads
 * DisplayText directly from this view. It re-exposes the inherited window members through explicit
 * IWindow and IView implementations, and it can disable or enable its content grid.
 */
using System.Windows.Controls;
using MelriZa.Abstractions.Interfaces.UI.Windows;
using MelriZa.CustomControls.Windows;
using MelriZa.Services;
using MelriZa.Utils;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.Application;

namespace MelriZa.Views.Windows;

/// <summary>
///     Interaction logic for LoadingWindowView.xaml
/// </summary>
public partial class LoadingWindowView : TLMinimalWindow, IWindow, IView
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

    /// <summary>
    /// The value is stored before the XAML loads and the DataContext is set, so the first binding
    /// pass already sees it.
    /// </summary>
    public string DisplayText { get; set; }

    public LoadingWindowView(IApp app, string displayText)
    {
        DisplayText = displayText;

        SetResources(app);

        InitializeComponent();
        // Using the window itself as the DataContext is what lets the XAML bind to DisplayText.
        DataContext = this;
    }

    /// <summary>
    /// Toggling ParentGrid affects all content inside it, but the window itself stays open.
    /// </summary>
    public override void Disable()
    {
        ParentGrid.IsEnabled = false;
    }

    public override void Enable()
    {
        ParentGrid.IsEnabled = true;
    }
}
