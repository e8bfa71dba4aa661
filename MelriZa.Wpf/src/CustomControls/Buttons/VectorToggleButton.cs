/*
 * The ToggleButton counterpart of VectorButton, with the same vector templates and brushes. It
 * adds main and secondary tooltip strings and a ViewDataAssociation enum value, and has no
 * IsInAlternateMode flag. It only stores these values; a style or control template has to bind
 * them to the checked state and visuals. Its properties are registered separately from
 * VectorButton's, so the two classes cannot share one style's setters.
 */
namespace MelriZa.CustomControls.Buttons
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;

    public class VectorToggleButton : ToggleButton
    {
        /// <summary>
        /// MainVector and SecondaryVector are factories for the icon's visual tree; a template
        /// usually chooses between them using the inherited IsChecked.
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
        /// All brushes default to null, so shapes bound to them stay unpainted until a style or the
        /// caller sets them.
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
        /// Plain strings that the template must place in its own ToolTip; nothing here sets the
        /// inherited ToolTip property.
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
        /// Typed as System.Enum, so a member of any enum type can be stored here boxed. Code that
        /// reads it must cast it to the enum type it expects.
        /// </summary>
        public Enum ViewDataAssociation
        {
            get => (Enum)GetValue(ViewDataAssociationProperty);
            set => SetValue(ViewDataAssociationProperty, value);
        }

        /// <summary>
        /// The owner type is VectorToggleButton, so these are separate properties from
        /// VectorButton's even where the names match. A setter aimed at one class does not apply to
        /// the other.
        /// </summary>
        public static readonly DependencyProperty MainVectorProperty = DependencyProperty.Register("MainVector", typeof(ControlTemplate), typeof(VectorToggleButton), new PropertyMetadata());
        public static readonly DependencyProperty SecondaryVectorProperty = DependencyProperty.Register("SecondaryVector", typeof(ControlTemplate), typeof(VectorToggleButton), new PropertyMetadata());
        public static readonly DependencyProperty StrokeBrushProperty = DependencyProperty.Register("StrokeBrush", typeof(Brush), typeof(VectorToggleButton), new PropertyMetadata());
        public static readonly DependencyProperty SecondaryForegroundProperty = DependencyProperty.Register("SecondaryForeground", typeof(Brush), typeof(VectorToggleButton), new PropertyMetadata());
        public static readonly DependencyProperty TerciaryForegroundProperty = DependencyProperty.Register("TerciaryForeground", typeof(Brush), typeof(VectorToggleButton), new PropertyMetadata());
        public static readonly DependencyProperty QuaternaryForegroundProperty = DependencyProperty.Register("QuaternaryForeground", typeof(Brush), typeof(VectorToggleButton), new PropertyMetadata());
        /// <summary>
        /// Tooltip text properties default to null, and no callback reacts when they change.
        /// </summary>
        public static readonly DependencyProperty MainToolTipProperty = DependencyProperty.Register("MainToolTip", typeof(string), typeof(VectorToggleButton), new PropertyMetadata());
        public static readonly DependencyProperty SecondaryToolTipProperty = DependencyProperty.Register("SecondaryToolTip", typeof(string), typeof(VectorToggleButton), new PropertyMetadata());
        /// <summary>
        /// Empty metadata gives a null default, so readers must handle a button that has no
        /// association assigned.
        /// </summary>
        public static readonly DependencyProperty ViewDataAssociationProperty = DependencyProperty.Register("ViewDataAssociation", typeof(Enum), typeof(VectorToggleButton), new PropertyMetadata());
    }
}
