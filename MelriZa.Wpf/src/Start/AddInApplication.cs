/*
 * At the host's start-up, builds the one RevitApp with its services, adds a tab with one panel of
 * five buttons and registers the main page as a dockable pane. The static PaneId, App and MainPage
 * are what the ribbon commands read when clicked, so OnStartup must have run before any command
 * executes; shutdown does nothing.
 */
using System;
using System.IO;

using Autodesk.Revit.UI;

using Licensing;
using MelriZa.Abstractions.Interfaces.UI.Pages;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Resources.Strings;
using MelriZa.Services;

namespace MelriZa.Start
{
    /// <summary>
    /// The add-in's entry point (named in MelriZa.addin): at the host's start-up it creates the app,
    /// adds the ribbon and registers the main page as a dockable pane. The commands of the ribbon
    /// buttons reach the app through App.
    /// </summary>
    public class AddInApplication : IExternalApplication
    {
        public static readonly DockablePaneId PaneId = new DockablePaneId(new Guid("3f2b8c1e-6d4a-4e7b-9a15-2c8e0f4d7b63"));

        public static RevitApp App { get; private set; }

        public static IMainPage MainPage { get; private set; }

        public Result OnStartup(UIControlledApplication application)
        {
            // int.Parse throws unless the host's version string is a plain integer, and that
            // exception ends start-up.
            var hostInfo = new HostInfo { VersionNumber = int.Parse(application.ControlledApplication.VersionNumber) };
            App = new RevitApp(hostInfo, new ExpandedLocalDataHandler("MelriZa" + Path.DirectorySeparatorChar), app => new AppStateManager(app));
            // The view initializer is set before InitializePage below, which is called through it.
            App.ViewInitializer = new ViewInitializer(App);
            App.EventDispatcher = new EventDispatcher();
            App.SystemServices = new SystemServices();
            App.AuthService = new AuthService();

            application.CreateRibbonTab(App.Name);
            RibbonPanel panel = application.CreateRibbonPanel(App.Name, RibbonStrings.Access);
            AddButton(panel, "Filter", typeof(FilterCommand), RibbonStrings.Filter_Desc);
            AddButton(panel, "Creation", typeof(CreationCommand), RibbonStrings.Creation_Desc);
            AddButton(panel, "Edition", typeof(EditionCommand), RibbonStrings.Edition_Desc);
            AddButton(panel, "Solids", typeof(SolidsCommand), RibbonStrings.Solids_Desc);
            AddButton(panel, "Xpress", typeof(XpressCommand), RibbonStrings.Xpress_Desc);

            MainPage = App.ViewInitializer.InitializePage<IMainPage>();
            // The cast needs the page to implement IDockablePaneProvider, or start-up throws an
            // InvalidCastException.
            application.RegisterDockablePane(PaneId, App.Name, (IDockablePaneProvider)MainPage);

            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application) => Result.Succeeded;

        /// <summary>
        /// The host finds the command again by its assembly path and full type name, and the one
        /// name serves as both the button's id and its label.
        /// </summary>
        private static void AddButton(RibbonPanel panel, string name, Type command, string toolTip) =>
            panel.AddItem(new PushButtonData(name, name, command.Assembly.Location, command.FullName)
            {
                ToolTip = toolTip,
                LongDescription = RibbonStrings.DefaultLongDesc
            });
    }
}
