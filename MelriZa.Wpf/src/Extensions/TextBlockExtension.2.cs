/*
 * Declares an inheritable attached boolean that XAML can set on any element through the Get and
 * Set accessors.
 */
using System.Windows;

namespace MelriZa.Extensions
{
    public static class TextBlockExtension
    {
        /// <summary>
        /// Defaults to true; because it inherits, a value set on a container reaches descendants
        /// that do not set their own.
        /// </summary>
        public static readonly DependencyProperty UseAppThemeStyleProperty = DependencyProperty.RegisterAttached(
            "UseAppThemeStyle",
            typeof(bool),
            typeof(TextBlockExtension),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits));

        public static bool GetUseAppThemeStyle(DependencyObject obj)
        {
            return (bool)obj.GetValue(UseAppThemeStyleProperty);
        }

        public static void SetUseAppThemeStyle(DependencyObject obj, bool value)
        {
            obj.SetValue(UseAppThemeStyleProperty, value);
        }
    }
}
