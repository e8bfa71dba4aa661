namespace MelriZa.CustomControls.ItemsControls
{
    using System.Windows.Controls;
    using MelriZa.Abstractions.Interfaces.UI.Features;

    /// <summary>
    /// Items control of the filter rows. ComboBoxName is the x:Name of the combo box inside the
    /// item template; FocusOnComboBox focuses that combo box in the last row, the one just added.
    /// </summary>
    public class FilterItemsControl : ItemsControl, IFilterItemsControl
    {
        public string ComboBoxName { get; set; }

        public void FocusOnComboBox()
        {
            if (Items.Count == 0 || string.IsNullOrEmpty(ComboBoxName))
                return;

            // The row added last may not have its container yet, so layout is brought up to date
            // first.
            UpdateLayout();
            if (ItemContainerGenerator.ContainerFromIndex(Items.Count - 1) is ContentPresenter presenter
                && presenter.ContentTemplate?.FindName(ComboBoxName, presenter) is ComboBox comboBox)
            {
                comboBox.Focus();
            }
        }
    }
}
