/*
 * Decides whether an element is shown from the bound AppEdition value and a string converter
 * parameter. The parameter names a group: "Online", "Offline", "MultiFeature" or
 * "SubscriptionLink". The element is Visible when the edition belongs to that group. Development
 * is Visible for any parameter, including none. A null value, a non-AppEdition value or an
 * unmatched parameter gives Collapsed. Deriving from MarkupExtension and returning itself lets
 * XAML use the converter inline, without declaring it as a resource.
 */
namespace MelriZa.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Markup;
    using MelriZa.Enums;

    public class AppEditionToVisibilityConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return System.Windows.Visibility.Collapsed;

            if (value is AppEdition)
            {
                var state = (AppEdition)value;
                if (parameter != null)
                {
                    string str = parameter.ToString();
                    // "Online" matches every edition except Free and Offline, so both Online and
                    // Development match it.
                    if ( state != AppEdition.Free &&  
                         state != AppEdition.Offline && str == "Online") // App Instance Normal Online
                    {
                        return System.Windows.Visibility.Visible;
                    }
                    else if (state == AppEdition.Free || state == AppEdition.Offline)
                    {
                        if (str == "Offline") // App Instance Normal Offline
                        {
                            return System.Windows.Visibility.Visible;
                        }
                    }

                    // "MultiFeature" excludes only Offline, so Free also shows these elements.
                    if (state != AppEdition.Offline && str == "MultiFeature")
                    {
                        return System.Windows.Visibility.Visible;
                    }

                    // "SubscriptionLink" needs exactly Online; Development reaches Visible only
                    // through the final check below.
                    if (state == AppEdition.Online && str == "SubscriptionLink") // App Instance Normal Online
                    {
                        return System.Windows.Visibility.Visible;
                    }
                }

                // Reached when no parameter group matched, or when there is no parameter, so a
                // Development edition shows every element bound through this converter.
                if (state == AppEdition.Development)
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
