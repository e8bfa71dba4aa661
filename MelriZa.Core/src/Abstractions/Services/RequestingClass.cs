/*
 * Keeps an application reference and passes request actions to its RequestHandler, dropping them
 * when App or its handler is null.
 */
using System;
using MelriZa.Abstractions.Interfaces.Application;

namespace MelriZa.Abstractions.Services
{
    public abstract class RequestingClass
    {
        public readonly IApp App;

        public RequestingClass(IApp app) => this.App = app;

        public void MakeRequest(Action requestAction) => this.App?.RequestHandler?.TakeRequest(requestAction);
    }
}
