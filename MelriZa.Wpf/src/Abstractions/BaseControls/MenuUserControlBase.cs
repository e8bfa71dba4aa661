/*
 * Menu bar base for a main container view. Its click handlers reach the container's app to switch
 * themes, reset or export the current main view, close or hide the container, open help and about
 * content, and toggle the limit-to-visible setting. Most handlers chain ?. through the container,
 * so a missing app, state manager or current main control makes the click do nothing. Size members
 * and FindName are exposed through IView by forwarding to the WPF control's own members.
 */
using System.Windows;
using MelriZa.Enums;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Pages;
using MelriZa.Abstractions.Interfaces.UI.Windows;
using MelriZa.Extensions;
using MelriZa.Services;

namespace MelriZa.Abstractions.BaseControls
{
    public abstract class MenuUserControlBase : UserControlBase, IMenuUserControl
    {
        public IMainContainerView MainContainerView { get; }

        /// <summary>
        /// mainContainerView is dereferenced here, so it must not be null even though the handlers
        /// below use ?. on it.
        /// </summary>
        protected MenuUserControlBase(IMainContainerView mainContainerView)
        {
            this.MainContainerView = mainContainerView;
            InitializeBaseDependencies(mainContainerView.App);
        }


        // Event Methods:
        protected void HostThemeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.MainContainerView?.App?.StateManager?.ApplyTheme(Theme.InheritedFromHost);
        }
        protected void LightThemeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.MainContainerView?.App?.StateManager?.ApplyTheme(Theme.Light);
        }
        protected void DarkThemeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.MainContainerView?.App?.StateManager?.ApplyTheme(Theme.Dark);
        }

        protected void ResetAppMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Reset and CSV export act on whichever main control is current in the container's
            // data, through that control's service.
            this.MainContainerView?.Data?.CurrentMainControl?.GetService()?.ResetToInitialState();
        }
        protected void ExitMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // A window container is closed and a page container is hidden; any other container
            // type is left as is.
            if (this.MainContainerView is IMainWindow mainWindow)
            {
                mainWindow.Close();
            }
            else if (this.MainContainerView is IMainPage mainPage)
            {
               mainPage.Hide();
            }
        }

        protected void ReleaseNotesMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.MainContainerView?.App?.DialogLauncher?.ShowOkDialog(this.MainContainerView?.App?.ReleaseNotes, DialogType.Ok);
        }
        protected void DocumentationMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.MainContainerView?.App?.LaunchDocumentationPage();
        }
        protected void PrivacyPolicyMenuItem_Click(object sender, RoutedEventArgs e)
        {
            ExternalDataHandler.LaunchPrivacyPolicy(this.MainContainerView?.App);
        }
        protected void GuidesAndTutorialsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            ExternalDataHandler.LaunchGuidesAndTutorialsPage(this.MainContainerView?.App);
        }
        protected void AboutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the other help items, About checks App for null before calling the helper.
            if (this.MainContainerView?.App != null)
            {
                AppExtensions.LaunchAbout(this.MainContainerView.App);
            }
        }

        protected void ExportCSVMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.MainContainerView?.Data?.CurrentMainControl?.GetService()?.ExportToCSV();
        }

        protected void LimitToVisibleEnableMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.MainContainerView?.App?.StateManager?.Definitions?.SetLimitToVisible(true);
        }
        protected void LimitToVisibleDisableMenuItem_Click(object sender, RoutedEventArgs e)
        {
            this.MainContainerView?.App?.StateManager?.Definitions?.SetLimitToVisible(false);
        }

        /// <summary>
        /// Explicit IView implementations that forward to the inherited FrameworkElement size
        /// properties.
        /// </summary>
        double IView.Height { get => base.Height; set => base.Height = value; }
        double IView.Width { get => base.Width; set => base.Width = value; }
        double IView.MinWidth { get => base.MinWidth; set => base.MinWidth = value; }
        double IView.MinHeight { get => base.MinHeight; set => base.MinHeight = value; }

        /// <summary>
        /// Inside an explicit implementation, this.FindName resolves to the class's public
        /// FrameworkElement.FindName, so this call does not recurse into itself.
        /// </summary>
        object IView.FindName(string uIElement) => this.FindName(uIElement);
    }
}
