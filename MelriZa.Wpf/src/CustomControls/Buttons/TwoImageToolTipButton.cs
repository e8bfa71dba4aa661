/*
 * A VectorButton that adds one ImageToolTipData property. A template can show it as a tooltip with
 * text and two images, for example the object built by CreationToImageToolTipConverter.
 */
namespace MelriZa.CustomControls.Buttons
{
    using System.Windows;
    using MelriZa.CustomControls.ToolTips;

    public class TwoImageToolTipButton : VectorButton
    {
        public ImageToolTipData ImageToolTipData
        {
            get => (ImageToolTipData)GetValue(ImageToolTipDataProperty);
            set => SetValue(ImageToolTipDataProperty, value);
        }

        /// <summary>
        /// Defaults to null, so the template has to allow for a button that has no tooltip data.
        /// </summary>
        public static readonly DependencyProperty ImageToolTipDataProperty = DependencyProperty.Register("ImageToolTipData", typeof(ImageToolTipData), typeof(TwoImageToolTipButton), new PropertyMetadata());
    }
}
