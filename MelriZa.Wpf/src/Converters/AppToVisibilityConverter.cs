/*
 * Shows an element only for certain apps by looking for the bound IApp's short name inside the
 * converter parameter string. A "Not:" prefix turns the test into an exclusion list. Anything
 * other than an IApp, or a missing parameter, gives Collapsed.
 */
namespace MelriZa.Converters
{
    using System;
    using System.Globalization;
    using MelriZa.Abstractions.Interfaces.Application;
    using System.Windows.Data;
    using System.Windows.Markup;

    public class AppToVisibilityConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null && value is IApp app && parameter != null)
            {
                // The short name is lowercased and has its spaces removed, so "My App" becomes
                // "myapp". The parameter is only lowercased, so names listed in it must be written
                // without spaces.
                string appName = app.ShortName.ToLower().Replace(" ", string.Empty);

                // The "Not:" prefix is checked before lowercasing, so it must be written with this
                // exact casing.
                if (parameter.ToString()?.StartsWith("Not:") == true)
                {
                    if (parameter.ToString()?.ToLower()?.Contains(appName) == false)
                    {
                        return System.Windows.Visibility.Visible;
                    }
                }
                else if (parameter.ToString()?.ToLower()?.Contains(appName) == true)
                {
                    return System.Windows.Visibility.Visible;
                }
            }

            return System.Windows.Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
