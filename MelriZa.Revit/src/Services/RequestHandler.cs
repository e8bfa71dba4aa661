/*
 * Lets code run a stored action inside Revit's API context. TakeRequest stores the action and
 * raises an ExternalEvent. Revit later calls Execute, which runs the stored action while the
 * shared app state marks a request as in progress.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.Services.Host;

namespace MelriZa.Services
{
    public class RequestHandler : IExternalEventHandler, IRequestHandler
    {
        private readonly IAppStateManager appStateManager;

        public string GetName() => "MelriZa_RequestHandler";
        public ExternalEvent ExternalEvent { get; set; }
        public Action RequestAction { get; set; }
        public RequestHandler(IAppStateManager appStateManager)
        {
            // The handler registers itself as the target of its own external event.
            this.ExternalEvent = ExternalEvent.Create(this);
            this.appStateManager = appStateManager;
        }

        /// <summary>
        /// IsInRequest stays true while the action runs; the flag is reset afterwards, even if
        /// the action throws.
        /// </summary>
        public void Execute(UIApplication app)
        {
            this.appStateManager.IsInRequest = true;
            try
            {
                this.RequestAction?.Invoke();
            }
            finally
            {
                this.appStateManager.IsInRequest = false;
            }
        }

        public void TakeRequest(Action requestAction)
        {
            // Only one action is held, so a second call made before Execute runs replaces the
            // first.
            this.RequestAction = requestAction;
            this.ExternalEvent.Raise();
        }
    }
}
