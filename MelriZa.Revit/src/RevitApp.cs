using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.UI;

using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Auth;
using MelriZa.Abstractions.Interfaces.Events;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.Services.Host;
using MelriZa.Enums;
using MelriZa.Events;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Resources.Constants;
using MelriZa.Resources.Strings;
using MelriZa.Services;
using MelriZa.Services.Storage;
using MelriZa.Utils;

namespace MelriZa
{
    /// <summary>
    /// The add-in's application object: the host's document and views come from the UIApplication,
    /// the services are the project's own. The part that sees the views hands in the state manager
    /// and sets the view services (ViewInitializer, EventDispatcher, SystemServices).
    /// </summary>
    public class RevitApp : IRevitApp
    {
        public RevitApp(UIApplication uiApplication, LocalDataHandler localDataHandler, Func<IApp, IAppStateManager> createStateManager)
            : this(new HostInfo { VersionNumber = int.Parse(uiApplication.Application.VersionNumber) }, localDataHandler, createStateManager)
        {
            UIApplication = uiApplication;
        }

        /// <summary>
        /// The form made at the host's start-up, before there is a UIApplication (the commands set it).
        /// </summary>
        public RevitApp(HostInfo hostInfo, LocalDataHandler localDataHandler, Func<IApp, IAppStateManager> createStateManager)
        {
            Name = "MelriZa";
            ShortName = "MelriZa";
            Version = "1.0.0";
            ReleaseNotes = "1.0.0";
            Edition = AppEdition.None;
            HostInfo = hostInfo;

            LocalDataHandler = localDataHandler;
            ExceptionHandler = new ExceptionHandler(LocalDataHandler);
            StateManager = createStateManager(this);
            RequestHandler = new RequestHandler(StateManager);
            OperationInitializer = new RevitOperationInitializer(this);
            Retriever = new RevitDataRetriever(this);
            VisualizationService = new RevitVisualizationService(this);
            EventAgent = new EventAgent<Event>();
            ParametersManager = new ParametersManager(this);
            DialogLauncher = new DialogLauncher(this);
            ExternalDataHandler = new ExternalDataHandler();
            HiddenIds = new HashSet<long>();
        }

        /// <summary>
        /// The host's interface over the open model; the commands set it anew on each run.
        /// </summary>
        public UIApplication UIApplication { get; set; }

        public string Name { get; set; }
        public string ShortName { get; set; }
        public string Version { get; set; }
        public HostInfo HostInfo { get; set; }
        public AppEdition Edition { get; set; }
        public string ReleaseNotes { get; set; }

        public IAppStateManager StateManager { get; set; }
        public IAuthService AuthService { get; set; }
        public IRequestHandler RequestHandler { get; set; }
        public IOperationInitializer OperationInitializer { get; set; }
        public IEventAgent EventAgent { get; set; }
        public IDispatcher EventDispatcher { get; set; }
        public ISystemServices SystemServices { get; set; }
        public IDataRetriever Retriever { get; set; }
        public IVisualizationService VisualizationService { get; set; }
        public IViewInitializer ViewInitializer { get; set; }
        public ParametersManager ParametersManager { get; set; }
        public LocalDataHandler LocalDataHandler { get; set; }
        public ExternalDataHandler ExternalDataHandler { get; set; }
        public DialogLauncher DialogLauncher { get; set; }
        public ExceptionHandler ExceptionHandler { get; set; }

        public HashSet<long> HiddenIds { get; set; }
        public bool IsTrialUse { get; set; }

        public UIDocument GetUIDocument() => UIApplication?.ActiveUIDocument;

        public Document GetDocument() => GetUIDocument()?.Document;

        public View GetActiveView() => GetDocument()?.ActiveView;

        public View3D Get3DView() => GetDocument() is Document document
            ? new FilteredElementCollector(document).OfClass(typeof(View3D)).Cast<View3D>().FirstOrDefault(v => !v.IsTemplate)
            : null;

        public void LaunchDocumentationPage() => IOUtils.OpenHyperlink(UrlStrings.Documentation);

        public void LaunchPrivacyPolicy() => IOUtils.OpenHyperlink(UrlStrings.PrivacyPolicy);

        public void LaunchGuidesAndTutorialsPage() => IOUtils.OpenHyperlink(UrlStrings.GuidesAndTutorials);

        public string GetCharsToSequence(bool isHardwareLocked) => isHardwareLocked ? CharsToSequence.Xml + Environment.MachineName : CharsToSequence.Xml;

        public string[] GetAuthProperiesValues()
        {
            var data = StateManager?.AuthPersistedData;
            return new[] { data?.CommonId, data?.OlId, data?.HwId, data?.UsrNm, data?.Psrd };
        }

        /// <summary>
        /// addinVersions lists the published versions separated by ';', a mandatory one marked with a
        /// trailing '!'.
        /// </summary>
        public bool IsUnderLatestVersion(string addinVersions, out bool isUnderMandatory)
        {
            var current = System.Version.Parse(Version);
            var newer = (addinVersions ?? string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Where(v => System.Version.Parse(v.TrimEnd('!')) > current).ToList();

            isUnderMandatory = newer.Any(v => v.EndsWith("!"));
            return newer.Count > 0;
        }

        /// <summary>
        /// Saves the definitions, then drops the features, the cached operations and the hidden ids,
        /// so the next command starts afresh.
        /// </summary>
        public void DisposeApplication()
        {
            StateManager?.SaveDefinitionsToFile();
            StateManager?.FeaturesStorage?.Instances.Clear();
            OperationInitializer = new RevitOperationInitializer(this);
            HiddenIds.Clear();
        }
    }
}
