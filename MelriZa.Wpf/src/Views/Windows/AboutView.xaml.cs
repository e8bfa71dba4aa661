/*
 * Defines the about window, which binds to the application object and sends each link or button
 * click to a dialog or an external-link helper. The window members are re-exposed through explicit
 * IWindow and IView implementations that forward to the inherited window, so callers only need
 * those interfaces. The constructor keeps a fixed order: it stores App, calls
 * InitializeBaseDependencies, applies theme resources, loads the XAML, and only then sets the
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Windows;
using MelriZa.CustomControls.Windows;
using MelriZa.Resources.Strings;
using MelriZa.Services;
using MelriZa.Utils;
using MelriZa.Model.Dtos.UI;
using MelriZa.Resources;
using MelriZa.Services.Windows;
using MelriZa.Abstractions.Interfaces.Application;

namespace MelriZa.Views.Windows;

/// <summary>
///     Interaction logic for AboutView.xaml
/// </summary>
public partial class AboutView : TLMinimalWindow, IAboutView
{
    /// <summary>
    /// Each explicit member forwards to the Window member of the same name, so setting it through
    /// the interface changes the real window.
    /// </summary>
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


    public AboutView(IApp app)
    {
        App = app;
        InitializeBaseDependencies();
        // The theme resources come from the MelriZa theme path. They are set before
        // InitializeComponent so resource lookups made while the XAML loads can find them.
        this.SetControlResources(App.StateManager.GetThemePath(Enums.Theme.MelriZa));
        InitializeComponent();

        // Bindings in the XAML resolve against the application object, not against this window.
        DataContext = App;
    }
    #region IView Implementations

    /// <summary>
    /// Disabling ParentGrid also disables every control inside it, while the window itself stays
    /// open and movable.
    /// </summary>
    public override void Disable()
    {
        ParentGrid.IsEnabled = false;
    }

    public override void Enable()
    {
        ParentGrid.IsEnabled = true;
    }


    private void ReleaseNotesLink_Click(object sender, RoutedEventArgs e)
    {
        // If App or its DialogLauncher is null, the null-conditional chain skips the call and no
        // dialog appears.
        App?.DialogLauncher?.ShowOkDialog(App?.ReleaseNotes);
    }

    private void DocumentationPageLink_Click(object sender, RoutedEventArgs e)
    {
        ExternalDataHandler.LaunchDocumentationPage(App);
    }

    private void GuidesAndTutorialsLink_Click(object sender, RoutedEventArgs e)
    {
        ExternalDataHandler.LaunchGuidesAndTutorialsPage(App);
    }

    private void WebsiteButton_Click(object sender, RoutedEventArgs e)
    {
        // The website, LinkedIn, TikTok and Instagram handlers pass a fixed UrlStrings value,
        // while the documentation, guides and mail handlers pass App instead.
        ExternalDataHandler.OpenExternalLink(UrlStrings.LorvovelWebSite);
    }

    private void EmailButton_Click(object sender, RoutedEventArgs e)
    {
        ExternalDataHandler.MailToLorvovel(App);
    }

    private void LinkedInButton_Click(object sender, RoutedEventArgs e)
    {
        ExternalDataHandler.OpenExternalLink(UrlStrings.LorrenoLinkedIn);
    }

    private void TikTokInButton_Click(object sender, RoutedEventArgs e)
    {
        ExternalDataHandler.OpenExternalLink(UrlStrings.LorvovelTikTok);
    }

    private void InstagramButton_Click(object sender, RoutedEventArgs e)
    {
        ExternalDataHandler.OpenExternalLink(UrlStrings.LorvovelInstagram);
    }

    #endregion
}
