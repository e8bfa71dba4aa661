/*
 * A XAML markup extension that yields the values of an enum type as an array, for use as a binding
 * items source. The type is checked when it is set and required when the value is provided. A
 * nullable enum type gets one extra leading element.
 */
using System;
using System.Linq;
using System.Windows.Markup;

namespace MelriZa.Extensions
{
    /// <summary>
    /// Extensión para que el binding de ComboBoxes con enums sirva ConverterParameter={x:Static System:Enum}, Path=.
    /// https://social.technet.microsoft.com/wiki/contents/articles/34276.wpf-binding-enum-values-to-combobox.aspx
    /// </summary>
    public class EnumBindingSourceExtension : MarkupExtension
    {
        private System.Type enumType;
        public System.Type EnumType
        {
            get { return this.enumType; }
            set
            {
                if (value != this.enumType)
                {
                    if (null != value)
                    {
                        // Nullable<E> is unwrapped so that nullable enums pass the check; null
                        // itself is accepted here and rejected later in ProvideValue.
                        System.Type enumType = System.Nullable.GetUnderlyingType(value) ?? value;
                        if (!enumType.IsEnum)
                            throw new System.ArgumentException("Type must be for an Enum.");
                    }

                    this.enumType = value;
                }
            }
        }

        public EnumBindingSourceExtension() { }

        public EnumBindingSourceExtension(System.Type enumType)
        {
            this.EnumType = enumType;
        }

        public override object ProvideValue(System.IServiceProvider serviceProvider)
        {
            if (null == this.enumType)
                throw new System.InvalidOperationException("The EnumType must be specified.");

            System.Type actualEnumType = System.Nullable.GetUnderlyingType(enumType) ?? enumType;
            // Aliases (names that share a value) are listed once.
            System.Array enumValues = System.Enum.GetValues(actualEnumType).Cast<object>().Distinct().ToArray();

            if (actualEnumType == enumType)
                return enumValues;

            // For a nullable enum with three distinct values, this builds an array of four E,
            // copies the values into indices 1 to 3 and leaves index 0 at E's default, zero.
            System.Array tempArray = System.Array.CreateInstance(actualEnumType, enumValues.Length + 1);
            enumValues.CopyTo(tempArray, 1);
            return tempArray;
        }
    }
}
