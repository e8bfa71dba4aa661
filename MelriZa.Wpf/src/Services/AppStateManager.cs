/*
 * Keeps the application's state and forwards UI calls to the main window and main page, either of
 * which may be null. Definitions are read from ProgramData when the object is made and written
 * back by SaveDefinitionsToFile. Authorization data stays empty until ExtractAuthPersistedData
 * reads it, and it is read and written in the TL format. The chosen theme is stored in
 * Definitions; StartApplicationResources builds the first resource dictionary and gives it to the
 * first view, and ApplyTheme rebuilds it and asks both containers to take it up.
 */
using System;
using System.Windows;

using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Pages;
using MelriZa.Abstractions.Interfaces.UI.Windows;
using MelriZa.Enums;
using MelriZa.Model.Dtos.IO;
using MelriZa.Model.Dtos.Settings;
using MelriZa.Resources.Constants;
using MelriZa.Resources.Strings;
using MelriZa.Storage;
using MelriZa.Utils;

namespace MelriZa.Services
{
    /// <summary>
    /// The application's state: its features, its saved data (in the app folder under ProgramData,
    /// through the app's LocalDataHandler), its resources and theme, and the main container (the
    /// main window or the main page).
    /// </summary>
    public class AppStateManager : IAppStateManager
    {
        /// <summary>
        /// File names passed to LocalDataHandler under the app folder in ProgramData.
        /// </summary>
        private const string DefinitionsFileName = "Definitions";
        private const string AuthPersistedDataFileName = "AuthPersistedData";

        private readonly IApp app;
        /// <summary>
        /// Replaced by a new dictionary on each theme change.
        /// </summary>
        private ResourceDictionary appResources;

        /// <summary>
        /// The app's LocalDataHandler must be set; its other services may still be missing.
        /// </summary>
        public AppStateManager(IApp app)
        {
            this.app = app;
            FeaturesStorage = new FeaturesStorage(app);
            // Empty until ExtractAuthPersistedData replaces it.
            AuthPersistedData = new AuthPersistedData();
            // When the read returns no Data, a default Definitions is used, so Definitions is not
            // null when the constructor returns.
            Definitions = app.LocalDataHandler.DeserializeFileFromFolderStructure<Definitions>(false, RootFolder.ProgramData,
                true, null, DefinitionsFileName).Data ?? new Definitions();
        }

        public FeaturesStorage FeaturesStorage { get; set; }
        public Definitions Definitions { get; set; }
        public AuthPersistedData AuthPersistedData { get; set; }
        public bool IsMainWindowOpen { get; set; }
        public IMainWindow MainWindow { get; set; }
        public IMainPage MainPage { get; set; }
        public bool MustRefresh { get; set; }
        public bool IsInRequest { get; set; }

        public void ExtractAuthPersistedData()
        {
            // openTLFormat matches the saveToTLFormat used when writing; no Data gives an empty
            // instance.
            AuthPersistedData = app.LocalDataHandler.DeserializeFileFromFolderStructure<AuthPersistedData>(false, RootFolder.ProgramData,
                true, null, AuthPersistedDataFileName, openTLFormat: true).Data ?? new AuthPersistedData();
        }

        /// <summary>
        /// The IOObject result is handed back so the caller can check the write.
        /// </summary>
        public IOObject<string> SaveAuthPersistedDataToFile() =>
            app.LocalDataHandler.SerializeFileInFolderStructure(false, AuthPersistedData, RootFolder.ProgramData, true, null,
                AuthPersistedDataFileName, saveToTLFormat: true);

        /// <summary>
        /// Written as plain JSON, unlike the auth data; RevitApp.DisposeApplication calls this
        /// before clearing the features.
        /// </summary>
        public IOObject<string> SaveDefinitionsToFile() =>
            app.LocalDataHandler.SerializeFileInFolderStructure(false, Definitions, RootFolder.ProgramData, true, null,
                DefinitionsFileName);

        /// <summary>
        /// Null until StartApplicationResources has made them.
        /// </summary>
        public object GetAppResources() => appResources;

        /// <summary>
        /// InheritedFromHost has no dictionary of its own: it takes the light one.
        /// </summary>
        public string GetThemePath(Theme theme)
        {
            // The default branch covers Light, InheritedFromHost and any other value.
            switch (theme)
            {
                case Theme.LightTwo:
                    return Paths.LightTwoTheme;
                case Theme.Dark:
                    return Paths.DarkTheme;
                case Theme.MelriZa:
                    return Paths.MelriZaTheme;
                default:
                    return Paths.LightTheme;
            }
        }

        public void StartApplicationResources(IView initialControl)
        {
            // Only this first view receives the dictionaries here; later themes reach MainWindow
            // and MainPage through SetResources.
            appResources = CreateResources(Definitions.ChosenTheme);
            (initialControl as FrameworkElement)?.Resources.OverwiteDictionaries(appResources);
        }

        /// <summary>
        /// Re-applies the stored theme, which builds a new dictionary.
        /// </summary>
        public void UpdateApplicationResourcesByHost() => ApplyTheme(Definitions.ChosenTheme);

        public void ApplyTheme(Theme theme)
        {
            // The theme is stored first so the next SaveDefinitionsToFile keeps it, and the
            // dictionary is rebuilt before the containers are told.
            Definitions.ChosenTheme = theme;
            appResources = CreateResources(theme);
            MainWindow?.SetResources(app);
            MainPage?.SetResources(app);
        }

        public void EnableBusyStatus() => SetBusy(true);

        public void DisableBusyStatus() => SetBusy(false);

        public void DisableMainContainer()
        {
            // Each container is optional, so both calls are null-conditional.
            MainWindow?.Disable();
            MainPage?.Disable();
        }

        public void EnableMainContainer()
        {
            MainWindow?.Enable();
            MainPage?.Enable();
        }

        public void FocusOnHostViewport(string overlayMessage = null)
        {
            (MainWindow as Window)?.BringHostBack();
            MainPage?.ShowOverlayMessage(overlayMessage);
        }

        public void RestoreMainContainerFocus()
        {
            (MainWindow as Window)?.Activate();
            MainPage?.HideOverlayMessage();
        }

        public void MaximizeMainWindow() => MainWindow?.Maximize();

        public void CloseMainContainer(bool promptForConfirmation = false)
        {
            // Without a Yes answer nothing closes.
            if (promptForConfirmation && app.DialogLauncher.ShowYesNoDialog(MessageStrings.Exit, DialogType.Default) != DialogResponse.Yes)
                return;

            if (MainWindow != null)
            {
                // Asked already (or not to be asked), so the window does not ask again.
                MainWindow.ForceClose = true;
                MainWindow.Close();
            }
            // The page is hidden rather than closed.
            MainPage?.Hide();
        }

        /// <summary>
        /// Later merged dictionaries win on duplicate keys: the theme first, then the vectors, then the
        /// base styles (the order of ResourcesUtils.SetControlResources).
        /// </summary>
        private ResourceDictionary CreateResources(Theme theme)
        {
            // A new dictionary each call, so containers never share one that is later changed.
            var resources = new ResourceDictionary();
            resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(GetThemePath(theme), UriKind.RelativeOrAbsolute) });
            resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(Paths.BaseVectorsDict, UriKind.RelativeOrAbsolute) });
            resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri(Paths.BaseDict, UriKind.RelativeOrAbsolute) });
            return resources;
        }

        private void SetBusy(bool isBusy)
        {
            // Both containers get the same flag when both exist.
            if (MainWindow != null) MainWindow.IsBusy = isBusy;
            if (MainPage != null) MainPage.IsBusy = isBusy;
        }
    }
}
