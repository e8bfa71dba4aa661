using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Pages;
using MelriZa.Abstractions.Interfaces.UI.Windows;
using MelriZa.Enums;
using MelriZa.Model.Dtos.IO;
using MelriZa.Model.Dtos.Settings;
using MelriZa.Storage;

namespace MelriZa.Abstractions.Interfaces.Services
{
    /// <summary>
    /// Application state manager interface.
    /// </summary>
    public interface IAppStateManager
    {
        /// <summary>
        /// Feature definitions and settings held in memory.
        /// </summary>
        FeaturesStorage FeaturesStorage { get; set; }
        
        Definitions Definitions { get; set; }
        
        /// <summary>
        /// Auth data held in memory; ExtractAuthPersistedData loads it and
        /// SaveAuthPersistedDataToFile writes it.
        /// </summary>
        AuthPersistedData AuthPersistedData { get; set; }
        
        /// <summary>
        /// Tracks whether the main window is open, separately from the MainWindow reference.
        /// </summary>
        bool IsMainWindowOpen { get; set; }
        
        IMainWindow MainWindow { get; set; }
        
        IMainPage MainPage { get; set; }
        
        /// <summary>
        /// Signals that views must reload their data.
        /// </summary>
        bool MustRefresh { get; set; }
        
        /// <summary>
        /// Marks that a request is in progress.
        /// </summary>
        bool IsInRequest { get; set; }
        
        
        void ExtractAuthPersistedData();

        /// <summary>
        /// Get Method.
        /// </summary>
        object GetAppResources();
        
        /// <summary>
        /// Get Method.
        /// </summary>
        string GetThemePath(Theme theme);

        /// <summary>
        /// Loads the resources starting from the initial view.
        /// </summary>
        void StartApplicationResources(IView initialControl);
        
        /// <summary>
        /// Method for updating the application resources according to the host style.
        /// </summary>
        void UpdateApplicationResourcesByHost();
        
        /// <summary>
        /// Applies the theme whose resources GetThemePath locates.
        /// </summary>
        void ApplyTheme(Theme theme);

        /// <summary>
        /// Method save for saving authenticate data to disk.
        /// </summary>
        IOObject<string> SaveAuthPersistedDataToFile();
        
        /// <summary>
        /// Save Method.
        /// </summary>
        IOObject<string> SaveDefinitionsToFile();

        /// <summary>
        /// Enable and disable calls are meant to come in pairs around long work.
        /// </summary>
        void EnableBusyStatus();

        void DisableBusyStatus();

        /// <summary>
        /// Disabling the container blocks input until EnableMainContainer is called.
        /// </summary>
        void DisableMainContainer();
        
        void EnableMainContainer();
        
        /// <summary>
        /// Move focus away from any UI control in the application, creating an
        /// additional visual indication over the BIM host viewport. Suggested
        /// use before performing elements selection or visualization.
        /// </summary>
        /// <param name="overlayMessage">The message to display.</param>
        void FocusOnHostViewport(string overlayMessage = null);
        
        /// <summary>
        /// Restore focus to the MainWindow.
        /// </summary>
        void RestoreMainContainerFocus();
        
        /// <summary>
        /// Maximizes the main window.
        /// </summary>
        void MaximizeMainWindow();
        
        /// <summary>
        /// By default the method only is executed without any prompting.
        /// </summary>
        /// <param name="promptForConfirmation">Flags should prompt for confirmation.</param>
        void CloseMainContainer(bool promptForConfirmation = false);
    }
}
