/*
 * A WPF page control whose static constructor makes it take its default style from the theme style
 * keyed to TLPage.
 */
namespace MelriZa.CustomControls.Pages
{
    using System.Windows;

    using MelriZa.Abstractions.BaseControls;

    public class TLPage : PageBase
    {
        static TLPage()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TLPage),
                new FrameworkPropertyMetadata(typeof(TLPage)));
        }

        public TLPage() : base()
        {
        }
    }
}
