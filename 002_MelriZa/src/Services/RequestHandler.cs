using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.Services.Host;

namespace MelriZa.Services
{
    /// <summary>
    /// Runs a queued action inside a Revit API context through an external event.
    /// </summary>
    public class RequestHandler : IExternalEventHandler, IRequestHandler
    {
        private readonly IAppStateManager appStateManager;

        public string GetName() => "MelriZa_RequestHandler";
        public ExternalEvent ExternalEvent { get; set; }
        public Action RequestAction { get; set; }
        public RequestHandler(IAppStateManager appStateManager)
        {
            this.ExternalEvent = ExternalEvent.Create(this);
            this.appStateManager = appStateManager;
        }

        /// <summary>
        /// IsInRequest stays true while the action runs; if the action throws, the flag is not
        /// reset.
        /// </summary>
        public void Execute(UIApplication app)
        {
            this.appStateManager.IsInRequest = true;
            this.RequestAction?.Invoke();
            this.appStateManager.IsInRequest = false;
        }

        /// <summary>
        /// Only the last action set before the event fires is run, since a later call replaces the
        /// earlier one.
        /// </summary>
        public void TakeRequest(Action requestAction)
        {
            this.RequestAction = requestAction;
            this.ExternalEvent.Raise();
        }
    }
}
