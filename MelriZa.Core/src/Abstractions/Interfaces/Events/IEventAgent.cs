/*
 * IEventAgent is a marker interface with no members, giving emitters and listeners of any argument
 * type one shared base type; Pub publishes, and Sub and UnSub add and remove handlers.
 */
using System;

namespace MelriZa.Abstractions.Interfaces.Events
{
    /// <summary>
    /// Common agent interface for events.
    /// </summary>
    public interface IEventAgent {}
    
    public interface IEventEmitter<T> : IEventAgent
    {
        void Pub(T eventArgs);
    }

    public interface IEventListener<T> : IEventAgent
    {
        void Sub(Action<object, T> action);

        void UnSub(Action<object, T> action);
    }
}
