/*
 * Picks the icon resource for a CustomDialogView from its Data.DialogType. The bound value must be
 * the window itself, not its data, because lookups use window.FindResource. That call searches the
 * window's own resources and then its ancestors and the application resources. A missing Data, a
 * DialogType that is not of the expected enum, or an unlisted member gives null and so no icon.
 */
namespace MelriZa.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Markup;
    using MelriZa.Views.Windows;

    public class DialogTypeToVectorConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is CustomDialogView window && window != null)
            {
                // The null-conditional access means a null Data or a DialogType without an
                // Enums.DialogType value skips the switch and returns null.
                if (window.Data?.DialogType is Enums.DialogType dialogType)
                {
                    switch (window.Data.DialogType)
                    {
                        case Enums.DialogType.Info:
                            // FindResource throws when the key is not found, so all six vector
                            // keys must be in scope of the window. Failure maps to the
                            // "ErrorVector" key.
                            return window.FindResource("InfoVector");
                            
                        case Enums.DialogType.Question:
                            return window.FindResource("QuestionVector");
                            
                        case Enums.DialogType.Warning:
                            return window.FindResource("WarningVector");
                            
                        case Enums.DialogType.Failure:
                            return window.FindResource("ErrorVector");
                            
                        case Enums.DialogType.Success:
                            return window.FindResource("SuccessVector");
                            
                        case Enums.DialogType.Tip:
                            return window.FindResource("TipVector");

                        // Any DialogType member not listed here returns null instead of throwing.
                        default:
                            return null;
                    }
                }
            }
            return null;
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
