namespace MelriZa.CustomControls.Buttons
{
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// Vector button that opens its ContextMenu below itself when clicked. Menu is that context
    /// menu, whose tagged items the views read to copy a MainVector onto the button.
    /// </summary>
    public class DropDownButton : VectorButton
    {
        public ContextMenu Menu => ContextMenu;

        protected override void OnClick()
        {
            if (ContextMenu != null)
            {
                ContextMenu.PlacementTarget = this;
                ContextMenu.Placement = PlacementMode.Bottom;
                ContextMenu.IsOpen = true;
            }
            base.OnClick();
        }
    }
}
