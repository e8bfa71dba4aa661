/*
 * Helpers for WPF controls: one sets a PasswordBox selection or caret through its non-public
 * Select method and then focuses it, the other swaps a main container view's extra input bindings
 * for an element's own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MelriZa.Abstractions.Interfaces.UI;

namespace MelriZa.Extensions
{
    public static class ControlsExtensions
    {
        public static void SetSelectionOrCaret(this PasswordBox passwordBox, int start, int length)
        {
            // If the box is null or no such method is found, nothing is invoked; start and length
            // are passed as its two arguments.
            passwordBox?.GetType().GetMethod("Select", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.Invoke(passwordBox, [start, length]);
            passwordBox?.Focus();
        }

        public static void PropagateBindingsToMainContainerView(this FrameworkElement frameworkElement, IMainContainerView mainContainerView)
        {
            FrameworkElement _mainView = mainContainerView as FrameworkElement;

            if (_mainView == null)
            {
                return;
            }

            // The view's first two bindings are kept and all later ones removed before copying, so
            // repeated calls replace the copied bindings rather than pile them up.
            if (_mainView?.InputBindings?.Count > 2)
            {
                while (_mainView.InputBindings.Count > 2)
                {
                    _mainView.InputBindings.RemoveAt(2);
                }
            }

            if (frameworkElement?.InputBindings?.Count > 0)
            {
                foreach (InputBinding _binding in frameworkElement.InputBindings)
                {
                    _mainView?.InputBindings?.Add(_binding);
                }
            }
        }
    }
}
