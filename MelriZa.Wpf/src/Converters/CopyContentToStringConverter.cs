/*
 * Builds a "Copy …" label from an ItemProperty enum member passed as the converter parameter; the
 * bound value is ignored. Reflection reads the GeneralStringsDescriptionAttribute on that enum
 * member's field, and the localized Action_Copy text is put in front of it. A missing attribute or
 * a parameter of the wrong type gives an empty string.
 */
namespace MelriZa.Converters
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Reflection;
    using System.Windows.Data;
    using System.Windows.Markup;
    using MelriZa.Enums;
    using MelriZa.Resources.Strings;

    public class CopyContentToStringConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter is ItemProperty)
            {
                var param = (ItemProperty)parameter;
                // An enum's ToString returns the member name, which is then used as the field
                // name. A value that is not a defined member prints as digits, so GetField returns
                // null and the result is the empty string.
                string name = param.ToString();
                var attributes = (GeneralStringsDescriptionAttribute[])param.GetType().GetField(name)?.GetCustomAttributes(typeof(GeneralStringsDescriptionAttribute), false);

                if (attributes != null && attributes.Length > 0)
                {
                    // Only the first matching attribute is used, joined with a single space, for
                    // example Action_Copy + " " + Description.
                    return GeneralStrings.Action_Copy + " " + attributes[0].Description;
                }
            }

            return "";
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
