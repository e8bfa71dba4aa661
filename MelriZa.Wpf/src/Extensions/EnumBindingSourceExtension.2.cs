/*
 * Supplies all values of an enum type from XAML, for example as an ItemsSource; EnumType is
 * checked when it is set and the array is built in ProvideValue.
 */
using System;
using System.Windows;
using System.Windows.Markup;

namespace MelriZa.Extensions
{
    public class EnumBindingSourceExtension : MarkupExtension
    {
        private Type enumType;
        public Type EnumType
        {
            get
            {
                return this.enumType;
            }
            set
            {
                if (value != this.enumType)
                {
                    if (null != value)
                    {
                        // A Nullable of an enum is accepted by checking its underlying type; null
                        // passes here but is rejected in ProvideValue.
                        var enumTypeCheck = Nullable.GetUnderlyingType(value) ?? value;

                        if (!enumTypeCheck.IsEnum)
                            throw new ArgumentException("Type must be for an Enum.");
                    }

                    this.enumType = value;
                }
            }
        }

        public EnumBindingSourceExtension() { }

        public EnumBindingSourceExtension(Type enumType)
        {
            this.EnumType = enumType;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (null == this.enumType)
                throw new InvalidOperationException("The EnumType must be specified.");

            Type actualEnumType = Nullable.GetUnderlyingType(enumType) ?? enumType;
            Array enumValues = Enum.GetValues(actualEnumType);

            if (actualEnumType == enumType)
                return enumValues;

            // For a nullable type the array is one longer and its first slot keeps the element
            // default, the enum's zero value; values A and B give three elements.
            Array tempArray = Array.CreateInstance(actualEnumType, enumValues.Length + 1);
            enumValues.CopyTo(tempArray, 1);
            return tempArray;
        }
    }

}
