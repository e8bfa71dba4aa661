using System.Windows;
using System.Windows.Controls;

namespace MelriZa.Views.Tools
{
    /// <summary>
    /// Busy indicator of the loading window. It has no members; its default style (Themes/Generic.xaml)
    /// draws a turning arc.
    /// </summary>
    public class Spinner : Control
    {
        static Spinner()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Spinner), new FrameworkPropertyMetadata(typeof(Spinner)));
        }
    }
}
