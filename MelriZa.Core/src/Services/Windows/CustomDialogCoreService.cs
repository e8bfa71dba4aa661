using MelriZa.Abstractions.Interfaces.UI.Windows;

namespace MelriZa.Services.Windows
{
    /// <summary>
    /// Service for the CustomDialog UI implementation
    /// </summary>
    public class CustomDialogCoreService 
    {
        /// <summary>
        /// Referred instance of an ICustomDialog implementation
        /// </summary>
        private readonly ICustomDialog customDialog;

        /// <summary>
        /// The dialog instance is both read for its Data and closed by the actions below, so it
        /// must not be null.
        /// </summary>
        public CustomDialogCoreService(ICustomDialog customDialog)
        {
            this.customDialog = customDialog;
        }

        /// <summary>
        /// Main Action for this dialog
        /// </summary>
        public void MainAction()
        {
            // The response is recorded before Close so that code reading UserResponse once the
            // dialog has closed sees the chosen value.
            if(customDialog.Data != null)
            {
                customDialog.Data.UserResponse = customDialog.Data.MainResponse;
            }

            customDialog.Close();
        }

        /// <summary>
        /// Secondary Action for this dialog
        /// </summary>
        public void SecondaryAction()
        {
            if (customDialog.Data != null)
            {
                customDialog.Data.UserResponse = customDialog.Data.SecondaryResponse;
            }

            customDialog.Close();
        }

        /// <summary>
        /// Copies the content of the data's link text to the clipboard
        /// </summary>
        public void CopyLinkText()
        {
            // A null Data or an empty link text leaves the clipboard unchanged.
            if (!string.IsNullOrEmpty(customDialog.Data?.LinkText))
            {
                customDialog.App.SystemServices.CopyContentToClipboard(customDialog.Data.LinkText);
            }
        }
    }
}
