using System;
using System.Collections.Generic;
using MelriZa.Abstractions.Interfaces.Events;

namespace MelriZa.Events
{
    /// <summary>
    /// Defines a "read-only" event agent (class that one assigns functionalities to).
    /// When the event is triggered by the emitter, all added actions (functionalities) are executed.
    /// </summary>
    public class EventAgent<T> : IEventEmitter<T>, IEventAgent, IEventListener<T>
    {
        /// <summary>
        /// Event handler for triggered event.
        /// </summary>
        private EventHandler<T> eventHandler;
        
        /// <summary>
        /// Structure of the connection between an action and the event handler.
        /// </summary>
        private readonly Dictionary<Action<object, T>, EventHandler<T>> actions;

        /// <summary>
        /// Maps each subscribed action to its wrapper delegate so it can be unsubscribed later.
        /// </summary>
        public EventAgent() => 
            actions = new Dictionary<Action<object, T>, EventHandler<T>>();

        /// <summary>
        /// The sender passed to handlers is always null.
        /// </summary>
        public void Pub(T eventArgs) => 
            eventHandler?.Invoke(null, eventArgs);

        /// <summary>
        /// Adds a method (an action to be executed) to the event.
        /// </summary>
        /// <param name="action">Method (an action to be executed)</param>
        public void Sub(Action<object, T> action)
        {
            var innerAction = new EventHandler<T>(action);

            eventHandler += innerAction;
            // Subscribing the same action twice throws from Dictionary.Add, after the handler has
            // already been attached once more.
            actions.Add(action, innerAction);
        }
        
        /// <summary>
        /// Removes a method (an action to be executed) from the event.
        /// </summary>
        /// <param name="action">Method (an action to be executed)</param>
        public void UnSub(Action<object, T> action)
        {
            // Unknown actions are ignored, so calling UnSub twice is harmless.
            if (!actions.TryGetValue(action, out var innerAction)) return;
            
            actions.Remove(action);
            eventHandler -= innerAction;
        }
    }
}
