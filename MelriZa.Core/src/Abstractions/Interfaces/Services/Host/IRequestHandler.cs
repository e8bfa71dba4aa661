/*
 * Exposes a settable Action property and a TakeRequest method that receives an Action.
 */
using System;

namespace MelriZa.Abstractions.Interfaces.Services.Host
{
    public interface IRequestHandler
    {
        Action RequestAction { get; set; }
        void TakeRequest(Action requestAction);
    }
}
