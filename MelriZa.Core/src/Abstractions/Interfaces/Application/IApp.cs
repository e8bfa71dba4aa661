/*
 * Defines the central application contract: one object that carries identity, version and edition
 * data, exposes each shared service as a settable property, and offers methods to open help pages,
 * check versions and tear the application down. Every member has a setter, so an implementation
 * can be filled in after construction and any service can be swapped at runtime. HiddenIds and
 * IsTrialUse sit alongside the services as application-wide values that any holder of this
 * reference can read or change. DisposeApplication is the teardown call on this contract.
 */
using System;
using System.Collections.Generic;

using MelriZa.Abstractions.Interfaces.Auth;
using MelriZa.Abstractions.Interfaces.Events;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.Services.Host;
using MelriZa.Enums;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Services;
using MelriZa.Services.Storage;

namespace MelriZa.Abstractions.Interfaces.Application
{
    /// <summary>
    /// Application Main Data Interface
    /// </summary>
    public interface IApp
    {
        #region ApplicationVariables
        
        string Name { get; set; }
        
        string ShortName { get; set; }
        
        string Version { get; set; }
        
        HostInfo HostInfo { get; set; }
        
        AppEdition Edition { get; set; }
        
        string ReleaseNotes { get; set; }
        
        #endregion

        #region Services

        IAppStateManager StateManager { get; set; }
        
        IAuthService AuthService { get; set; }
        
        IRequestHandler RequestHandler { get; set; }

        IOperationInitializer OperationInitializer { get; set; }
        
        IEventAgent EventAgent { get; set; }
        
        IDispatcher EventDispatcher { get; set; }
        
        ISystemServices SystemServices { get; set; }
        
        IDataRetriever Retriever { get; set; }

        IVisualizationService VisualizationService { get; set; }
        
        IViewInitializer ViewInitializer { get; set; }
        
        ParametersManager ParametersManager { get; set; }
        
        LocalDataHandler LocalDataHandler { get; set; }
        
        ExternalDataHandler ExternalDataHandler { get; set; }
        
        DialogLauncher DialogLauncher { get; set; }
        
        ExceptionHandler ExceptionHandler { get; set; }

        #endregion

        #region GeneralShortcuts

        /// <summary>
        /// HashSet gives constant-time membership checks and stores each id at most once, so adding
        /// a duplicate has no effect.
        /// </summary>
        HashSet<long> HiddenIds { get; set; }
        
        bool IsTrialUse { get; set; }

        #endregion

        #region ApplicationMethods

        void LaunchDocumentationPage();

        void LaunchPrivacyPolicy();

        void LaunchGuidesAndTutorialsPage();

        string GetCharsToSequence(bool isHardwareLocked);

        string[] GetAuthProperiesValues();

        /// <summary>
        /// The bool result and the isUnderMandatory out value are separate, so one call against the
        /// passed addinVersions string can report two distinct version conditions.
        /// </summary>
        bool IsUnderLatestVersion(string addinVersions, out bool isUnderMandatory);

        void DisposeApplication();
        
        #endregion
    }
}
