/*
 * A ToggleButton that only declares dependency properties for images and tooltip text. It has no
 * behavior of its own; a style or control template has to bind these values to show anything.
 * There are two parallel image sets, main and secondary, each with normal, mouse-over and pressed
 * variants. Alongside them are one disabled image and a main and a secondary tooltip string. The
 * template decides which set and variant is visible in each state.
 */
namespace MelriZa.CustomControls.Buttons
{
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;

    public class ImageToggleButton : ToggleButton
    {
        /// <summary>
        /// The CLR wrappers only forward to GetValue and SetValue. Bindings, styles and XAML set
        /// the dependency property directly and skip the wrapper, so logic added to these setters
        /// would not run for them.
        /// </summary>
        public ImageSource MainImage
        {
            get => (ImageSource)GetValue(MainImageProperty);
            set => SetValue(MainImageProperty, value);
        }

        public ImageSource MouseOverImage
        {
            get => (ImageSource)GetValue(MouseOverImageProperty);
            set => SetValue(MouseOverImageProperty, value);
        }

        public ImageSource PressedImage
        {
            get => (ImageSource)GetValue(PressedImageProperty);
            set => SetValue(PressedImageProperty, value);
        }

        /// <summary>
        /// The secondary images mirror the main normal, mouse-over and pressed set.
        /// </summary>
        public ImageSource SecondaryImage
        {
            get => (ImageSource)GetValue(SecondaryImageProperty);
            set => SetValue(SecondaryImageProperty, value);
        }

        public ImageSource SecondaryMouseOverImage
        {
            get => (ImageSource)GetValue(SecondaryMouseOverImageProperty);
            set => SetValue(SecondaryMouseOverImageProperty, value);
        }

        public ImageSource SecondaryPressedImage
        {
            get => (ImageSource)GetValue(SecondaryPressedImageProperty);
            set => SetValue(SecondaryPressedImageProperty, value);
        }

        /// <summary>
        /// There is only one disabled image, not one per set, so the template shows the same image
        /// in either set when the button is disabled.
        /// </summary>
        public ImageSource DisabledImage
        {
            get => (ImageSource)GetValue(DisabledImageProperty);
            set => SetValue(DisabledImageProperty, value);
        }

        /// <summary>
        /// These are plain strings, so a template has to place them in its own ToolTip; nothing
        /// here sets the inherited ToolTip property.
        /// </summary>
        public string MainToolTip
        {
            get => (string)GetValue(MainToolTipProperty);
            set => SetValue(MainToolTipProperty, value);
        }

        public string SecondaryToolTip
        {
            get => (string)GetValue(SecondaryToolTipProperty);
            set => SetValue(SecondaryToolTipProperty, value);
        }

        /// <summary>
        /// Empty PropertyMetadata leaves the default at null, with no change callback and no
        /// inheritance. The registered name must equal the wrapper property's name so XAML and
        /// bindings can resolve it.
        /// </summary>
        public static readonly DependencyProperty MainImageProperty = DependencyProperty.Register("MainImage", typeof(ImageSource), typeof(ImageToggleButton), new PropertyMetadata());
        public static readonly DependencyProperty MouseOverImageProperty = DependencyProperty.Register("MouseOverImage", typeof(ImageSource), typeof(ImageToggleButton), new PropertyMetadata());
        public static readonly DependencyProperty PressedImageProperty = DependencyProperty.Register("PressedImage", typeof(ImageSource), typeof(ImageToggleButton), new PropertyMetadata());

        /// <summary>
        /// Registered under this class as owner, so the secondary images exist only on
        /// ImageToggleButton and its subclasses.
        /// </summary>
        public static readonly DependencyProperty SecondaryImageProperty = DependencyProperty.Register("SecondaryImage", typeof(ImageSource), typeof(ImageToggleButton), new PropertyMetadata());
        public static readonly DependencyProperty SecondaryMouseOverImageProperty = DependencyProperty.Register("SecondaryMouseOverImage", typeof(ImageSource), typeof(ImageToggleButton), new PropertyMetadata());
        public static readonly DependencyProperty SecondaryPressedImageProperty = DependencyProperty.Register("SecondaryPressedImage", typeof(ImageSource), typeof(ImageToggleButton), new PropertyMetadata());

        public static readonly DependencyProperty DisabledImageProperty = DependencyProperty.Register("DisabledImage", typeof(ImageSource), typeof(ImageToggleButton), new PropertyMetadata());

        /// <summary>
        /// The tooltip properties default to null, which the template must handle when no text is
        /// set.
        /// </summary>
        public static readonly DependencyProperty MainToolTipProperty = DependencyProperty.Register("MainToolTip", typeof(string), typeof(ImageToggleButton), new PropertyMetadata());
        public static readonly DependencyProperty SecondaryToolTipProperty = DependencyProperty.Register("SecondaryToolTip", typeof(string), typeof(ImageToggleButton), new PropertyMetadata());
    }
}
