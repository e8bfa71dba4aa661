namespace MelriZa.CustomControls.ToolTips
{
    using System.Windows.Controls;

    /// <summary>
    /// Tool-tip content built by CreationToImageToolTipConverter: a caption, the image before the
    /// tool runs (Image01) and the image of its result (Image02).
    /// </summary>
    public class ImageToolTipData
    {
        public string Text { get; set; }

        public Image Image01 { get; set; }

        public Image Image02 { get; set; }
    }
}
