using System;

namespace MelriZa.Abstractions.Interfaces.Services
{
    /// <summary>
    /// Dispatcher related events interface.
    /// </summary>
    public interface IDispatcher
    {
        /// <summary>
        /// Processes pending UI messages.
        /// </summary>
        void DoEvents();
        
        /// <summary>
        /// Queues the action on the dispatcher; toBackground picks the lower priority.
        /// </summary>
        void DispatchAction(Action action, bool toBackground = false);
    }
}
