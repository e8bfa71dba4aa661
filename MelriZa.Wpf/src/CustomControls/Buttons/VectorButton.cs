/*
 * A Button that carries vector icons and extra brushes as dependency properties for its style or
 * template to consume. Icons are ControlTemplates, not images, so the template can place them in a
 * Control and recolor them through the brush properties. The class has no behavior of its own.
 * IsInAlternateMode is a bool flag the template can test to switch between the main and secondary
 * vectors or colors.
 */
namespace MelriZa.CustomControls.Buttons
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    public class VectorButton : Button
    {
        /// <summary>
        /// A ControlTemplate works as a factory, so each button builds its own copy of the vector's
        /// visual tree from one shared resource.
        /// </summary>
        public ControlTemplate MainVector
        {
            get => (ControlTemplate)GetValue(MainVectorProperty);
            set => SetValue(MainVectorProperty, value);
        }

        public ControlTemplate SecondaryVector
        {
            get => (ControlTemplate)GetValue(SecondaryVectorProperty);
            set => SetValue(SecondaryVectorProperty, value);
        }

        /// <summary>
        /// StrokeBrush and the numbered foregrounds default to null; shapes that bind to them stay
        /// unpainted until a style or the caller sets them.
        /// </summary>
        public Brush StrokeBrush
        {
            get => (Brush)GetValue(StrokeBrushProperty);
            set => SetValue(StrokeBrushProperty, value);
        }

        public Brush SecondaryForeground
        {
            get => (Brush)GetValue(SecondaryForegroundProperty);
            set => SetValue(SecondaryForegroundProperty, value);
        }

        public Brush TerciaryForeground
        {
            get => (Brush)GetValue(TerciaryForegroundProperty);
            set => SetValue(TerciaryForegroundProperty, value);
        }

        public Brush QuaternaryForeground
        {
            get => (Brush)GetValue(QuaternaryForegroundProperty);
            set => SetValue(QuaternaryForegroundProperty, value);
        }

        /// <summary>
        /// IsInAlternateMode is a value type, so with empty metadata it defaults to false, not
        /// null.
        /// </summary>
        public bool IsInAlternateMode
        {
            get => (bool)GetValue(IsInAlternateModeProperty);
            set => SetValue(IsInAlternateModeProperty, value);
        }

        /// <summary>
        /// Each registration uses VectorButton as the owner type, and its name must match the
        /// wrapper property so XAML can find it.
        /// </summary>
        public static readonly DependencyProperty MainVectorProperty = DependencyProperty.Register("MainVector", typeof(ControlTemplate), typeof(VectorButton), new PropertyMetadata());
        public static readonly DependencyProperty SecondaryVectorProperty = DependencyProperty.Register("SecondaryVector", typeof(ControlTemplate), typeof(VectorButton), new PropertyMetadata());
        public static readonly DependencyProperty StrokeBrushProperty = DependencyProperty.Register("StrokeBrush", typeof(Brush), typeof(VectorButton), new PropertyMetadata());
        public static readonly DependencyProperty SecondaryForegroundProperty = DependencyProperty.Register("SecondaryForeground", typeof(Brush), typeof(VectorButton), new PropertyMetadata());
        public static readonly DependencyProperty TerciaryForegroundProperty = DependencyProperty.Register("TerciaryForeground", typeof(Brush), typeof(VectorButton), new PropertyMetadata());
        public static readonly DependencyProperty QuaternaryForegroundProperty = DependencyProperty.Register("QuaternaryForeground", typeof(Brush), typeof(VectorButton), new PropertyMetadata());
        /// <summary>
        /// Nothing here reacts when this flag changes; only triggers or bindings in the template
        /// act on it.
        /// </summary>
        public static readonly DependencyProperty IsInAlternateModeProperty = DependencyProperty.Register("IsInAlternateMode", typeof(bool), typeof(VectorButton), new PropertyMetadata());
    }
}
