/*
 * Maps a bound bool to Visible or Hidden. Hidden, unlike Collapsed, keeps the element's layout
 * space reserved when the value is false.
 */
namespace MelriZa.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    public class CanExpandConverter : IValueConverter
    {
        public object Convert(object value, Type type, object parameter, CultureInfo culture)
        {
            // The value must be a boxed bool; null or another type makes the cast throw.
            if ( (bool)value )
                return System.Windows.Visibility.Visible;

            return System.Windows.Visibility.Hidden;
        }

        public object ConvertBack(object value, Type type, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
