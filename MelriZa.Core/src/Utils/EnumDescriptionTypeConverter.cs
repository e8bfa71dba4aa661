using System;
using System.ComponentModel;
using System.Globalization;

namespace MelriZa.Utils
{
    /// <summary>
    /// Converts an enum value to the text of its Description attribute (including
    /// GeneralStringsDescription); a member without one converts as usual.
    /// </summary>
    public class EnumDescriptionTypeConverter : EnumConverter
    {
        public EnumDescriptionTypeConverter(Type type) : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null)
            {
                var field = value.GetType().GetField(value.ToString());
                if (field != null)
                {
                    var attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
                    if (attributes.Length > 0 && !string.IsNullOrEmpty(attributes[0].Description))
                        return attributes[0].Description;
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
