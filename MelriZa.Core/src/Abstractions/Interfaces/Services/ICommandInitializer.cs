/*
 * Builds ICommand objects from an execute delegate, with an overload that also takes a can-execute
 * predicate.
 */
using System;
using System.Windows.Input;

namespace MelriZa.Abstractions.Interfaces.Services
{
    public interface ICommandInitializer
    {
        ICommand Initialize(Action<object> execute);

        ICommand Initialize(Action<object> execute, Predicate<object> canExecute);
    }
}
