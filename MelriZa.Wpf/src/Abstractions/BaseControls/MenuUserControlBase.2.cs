/*
 * Menu bar for a main window or page. Each handler reaches the container's app for themes, help
 * pages, the release notes dialog and the limit-to-visible setting. It reaches the container's
 * current main control's service for reset and CSV export. Exit closes a window or hides a page.
 */
using System.Windows;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Data;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Model.Tree.Types;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Windows;
using MelriZa.Abstractions.Interfaces.UI.Pages;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Enums;
using MelriZa.Services;
using MelriZa.Extensions;

namespace MelriZa.Abstractions.BaseControls
{
    public abstract partial class MenuUserControlBase : UserControlBase, IMenuUserControl
    {
        #region INHERIT
        //CONSTRUCTORS
        protected MenuUserControlBase(IMainContainerView mainContainerView)
        {
            MainContainerView = mainContainerView;
            // The container is used here without a null check, so one must be given. The handlers
            // below still guard against nulls.
            InitializeBaseDependencies(mainContainerView.App);
        }
        #endregion

        #region PROTECTED
        //EVENTS
        protected void HostThemeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Theme handlers pass a fixed Theme value to the state manager.
            MainContainerView?.App?.StateManager?.ApplyTheme(Theme.Host);
        }
        protected void LightThemeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            MainContainerView?.App?.StateManager?.ApplyTheme(Theme.Light);
        }
        protected void DarkThemeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            MainContainerView?.App?.StateManager?.ApplyTheme(Theme.Dark);
        }
        protected void ResetAppMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Reset and CSV export apply only to the main control currently shown in the
            // container.
            MainContainerView?.Data?.CurrentMainControl?.GetService()?.ResetToInitialState();
        }
        protected void ExitMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // A window is closed and a page is hidden. Any other container type ignores the
            // command.
            if (MainContainerView is IMainWindow mainWindow)
                mainWindow.Close();
            else if (MainContainerView is IMainPage mainPage)
                mainPage.Hide();
        }
        protected void ReleaseNotesMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Release notes are shown in a dialog that scrolls, as notes can be long.
            MainContainerView?.App?.DialogLauncher?.ShowOkDialog(MainContainerView?.App?.ReleaseNotes, DialogType.ScrolledText);
        }
        protected void DocumentationMenuItem_Click(object sender, RoutedEventArgs e)
        {
            MainContainerView?.App?.LaunchDocumentationPage();
        }
        protected void PrivacyPolicyMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The app is passed even when null, so ExternalDataHandler receives whatever the
            // container holds.
            ExternalDataHandler.LaunchPrivacyPolicy(MainContainerView?.App);
        }
        protected void GuidesAndTutorialsMenuItem_Click(object sender, RoutedEventArgs e)
        {
            ExternalDataHandler.LaunchGuidesAndTutorialsPage(MainContainerView?.App);
        }
        protected void AboutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The pattern match skips the call when no app is available.
            if(MainContainerView?.App is IApp app)
                app.LaunchAbout();
        }
        protected void ExportCSVMenuItem_Click(object sender, RoutedEventArgs e)
        {
            MainContainerView?.Data?.CurrentMainControl?.GetService()?.ExportToCSV();
        }
        protected void LimitToVisibleEnableMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The enable and disable items write true or false to the same setting.
            MainContainerView?.App?.StateManager?.Definitions?.SetLimitToVisible(true);
        }
        protected void LimitToVisibleDisableMenuItem_Click(object sender, RoutedEventArgs e)
        {
            MainContainerView?.App?.StateManager?.Definitions?.SetLimitToVisible(false);
        }
        #endregion
    }
}
