/*
 * Turns a bound bool into a FontWeight. A parameter of "IsBold" gives Bold or Normal; any other
 * parameter gives SemiBold or Light. Conversion is one-way only.
 */
namespace MelriZa.Converters
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    public class BoolToFontWeightConverter : IValueConverter
    {
        public object Convert(object value, Type type, object parameter, CultureInfo culture)
        {
            if (parameter as string == "IsBold")
                return (bool)value ? FontWeights.Bold : FontWeights.Normal;

            return (bool)value ? FontWeights.SemiBold : FontWeights.Light;
        }

        public object ConvertBack(object value, Type type, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
