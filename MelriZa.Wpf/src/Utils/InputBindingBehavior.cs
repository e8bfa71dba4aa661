/*
 * Moves keyboard and mouse shortcuts between an element and the Window that contains it. Each of
 * the two attached bool properties subscribes a one-shot Loaded handler when its value changes.
 * The handler waits for Loaded because the element must be in a window's tree before
 * Window.GetWindow can find it. The giver handler moves the element's InputBindings onto the
 * window, so they fire wherever focus is in that window. The taker handler copies the window's
 * bindings onto the element.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace MelriZa.Utils
{
    public class InputBindingBehavior
    {
        public static readonly DependencyProperty PropagateInputBindingsToWindowProperty =
            DependencyProperty.RegisterAttached("PropagateInputBindingsToWindow", typeof(bool), typeof(InputBindingBehavior)
            , new PropertyMetadata(false, OnPropagateInputBindingsToWindowChanged));

        public static bool GetPropagateInputBindingsToWindow(FrameworkElement obj)
        {
            return (bool)obj.GetValue(PropagateInputBindingsToWindowProperty);
        }

        public static void SetPropagateInputBindingsToWindow(FrameworkElement obj, bool value)
        {
            obj.SetValue(PropagateInputBindingsToWindowProperty, value);
        }

        /// <summary>
        /// The handler is added on any change of the value, and Giver_Loaded detaches itself after
        /// its first run.
        /// </summary>
        private static void OnPropagateInputBindingsToWindowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FrameworkElement)d).Loaded += Giver_Loaded;
        }

        public static readonly DependencyProperty PropagateInputBindingsFromWindowProperty =
            DependencyProperty.RegisterAttached("PropagateInputBindingsFromWindow", typeof(bool), typeof(InputBindingBehavior)
            , new PropertyMetadata(false, OnPropagateInputBindingsFromWindowChanged));

        public static bool GetPropagateInputBindingsFromWindow(FrameworkElement obj)
        {
            return (bool)obj.GetValue(PropagateInputBindingsFromWindowProperty);
        }

        public static void SetPropagateInputBindingsFromWindow(FrameworkElement obj, bool value)
        {
            obj.SetValue(PropagateInputBindingsFromWindowProperty, value);
        }

        private static void OnPropagateInputBindingsFromWindowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((FrameworkElement)d).Loaded += Taker_Loaded;
        }

        private static void Giver_Loaded(object sender, RoutedEventArgs e)
        {
            var element = (FrameworkElement)sender;
            // Unsubscribing before the null check means that if no window is found, the bindings
            // stay on the element and no later Loaded event tries again.
            element.Loaded -= Giver_Loaded;

            var window = Window.GetWindow(element);

            if (window is null)
                return;

            // Walking from the end keeps the index valid while each binding is removed. Bindings
            // reach the window in reverse order, e.g. A, B, C are added as C, B, A.
            for (int i = element.InputBindings.Count - 1; i >= 0; --i)
            {
                InputBinding binding = element.InputBindings[i];
                window.InputBindings.Add(binding);
                element.InputBindings.Remove(binding);
            }
        }

        private static void Taker_Loaded(object sender, RoutedEventArgs e)
        {
            var element = (FrameworkElement)sender;
            element.Loaded -= Taker_Loaded;

            var window = Window.GetWindow(element);

            if (element is null || window is null)
                return;

            // The window keeps its own bindings here. The element gets them added, also in reverse
            // order of the window's collection.
            for (int i = window.InputBindings.Count - 1; i >= 0; --i)
            {
                InputBinding binding = window.InputBindings[i];
                element.InputBindings.Add(binding);
            }
        }
    }
}
