/*
 * Declares an attached bool property, UseAppThemeStyle, with static get and set accessors and a
 * default of true.
 */
using System.Windows;

namespace MelriZa.Extensions
{
    public static class TextBlockExtension
    {
        public static bool GetUseAppThemeStyle(DependencyObject obj)
        {
            return (bool)obj.GetValue(UseAppThemeStyleProperty);
        }

        public static void SetUseAppThemeStyle(DependencyObject obj, bool value)
        {
            obj.SetValue(UseAppThemeStyleProperty, value);
        }

        /// <summary>
        /// Inherits makes a value set on a container flow down to descendant elements unless they
        /// set their own.
        /// </summary>
        public static readonly DependencyProperty UseAppThemeStyleProperty =
                DependencyProperty.RegisterAttached("UseAppThemeStyle", typeof(bool), typeof(TextBlockExtension),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));
    }
}
