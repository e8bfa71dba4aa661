using System.Reflection;
using System.Windows.Controls;
using MelriZa.Abstractions.Interfaces.UI;

namespace MelriZa.Extensions
{
    public static class ControlsExtensions
    {
        /// <summary>
        /// PasswordBox has a non-public Select(int, int), called here by reflection. A null box
        /// does nothing. If the method is not found, no selection is made but focus is still
        /// requested.
        /// </summary>
        public static void SetSelectionOrCaret(this PasswordBox passwordBox, int start, int length)
        {
            // PasswordBox does not give you a select method for the text in it. However it has a method with the following signature:
            // void Select(int start, int length)
            passwordBox?.GetType()?.GetMethod("Select", BindingFlags.NonPublic | BindingFlags.Instance)
                ?.Invoke(passwordBox, [start, length]);
            passwordBox?.Focus();
        }

        public static void PropagateBindingsToMainContainerView(this System.Windows.FrameworkElement frameworkElement, IMainContainerView mainContainerView)
        {
            if (mainContainerView is not System.Windows.FrameworkElement mainContainerViewElement)
                return;

            // Only the container's first two input bindings are kept. Whatever an earlier element
            // propagated is removed, so bindings from successive views do not pile up.
            if (mainContainerViewElement?.InputBindings?.Count > 2)
                while(mainContainerViewElement.InputBindings.Count > 2)
                    mainContainerViewElement.InputBindings.RemoveAt(2);

            // The same InputBinding instances are added to the container, not copies.
            if (frameworkElement?.InputBindings?.Count > 0)
                foreach (System.Windows.Input.InputBinding inputBinding in frameworkElement.InputBindings)
                    mainContainerViewElement?.InputBindings?.Add(inputBinding);

        }
    }
}
