/*
 * Builds a CustomDialogData description for each kind of message box and hands it to the app's
 * ViewInitializer, which creates the view that is then shown. Every method except the popup shows
 * the dialog through ShowDialogAndGetResponse and either returns or ignores its response. The
 * popup calls Show and returns without any answer. The input-based methods pass the same data
 * object to the view and read its InputValue back after the dialog closes, which is how the typed
 * text reaches the caller through the ref parameter.
 */
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Enums;
using MelriZa.Model.Dtos.UI;
using MelriZa.Resources.Strings;
using MelriZa.Utils;

namespace MelriZa.Services
{
    public class DialogLauncher
    {
        private readonly IApp app;

        public DialogLauncher(IApp app)
        {
            this.app = app;
        }


        /// <summary>
        /// Shows a small non-input message without waiting for an answer; when alwaysOnTop is true,
        /// Topmost keeps the popup above other windows.
        /// </summary>
        public void ShowAsPopup(string dialogText, bool alwaysOnTop, DialogType dialogType = DialogType.Info)
        {
            // HideButtons is true and no responses are set, since Show returns nothing to read
            // back.
            CustomDialogData customDialogData = new CustomDialogData()
            {
                IsInputBased = false,
                DialogText = dialogText,
                DialogType = dialogType,
                HideButtons = true
            };

            var view = app.ViewInitializer.InitializeCustomDialog(customDialogData);

            // When InitializeCustomDialog returns null, nothing is shown and the call simply
            // returns.
            if (view != null)
            {
                // Minimum and actual size are both 250 by 70, so the popup opens at exactly that
                // size.
                view.SetMinWidthAndMinHeight(250, 70);
                view.SetWidthAndHeight(250, 70);
                view.AdjustMargins(20, 5, 20, 30);

                // Manual placement uses 100 and 50 as the position, so the popup appears at the
                // same place each time.
                view.SetWindowStartupLocation(Enums.Host.TLWindowStartupLocation.Manual, 100, 50);
                view.Topmost = alwaysOnTop;
                view.Show();
            }
        }

        /// <summary>
        /// For dialogs with custom button texts and responses.
        /// </summary>
        public DialogResponse ShowDialog(string dialogText, string mainButtonText, DialogResponse mainResponse, string secondaryButtonText = null, DialogResponse secondaryResponse = DialogResponse.None, DialogType dialogType = DialogType.None)
        {
            // HasTwoButtons follows from secondaryButtonText: passing "Retry" adds a second button
            // tied to secondaryResponse, while leaving it null shows only the main button and
            // secondaryResponse keeps its default of None.
            CustomDialogData customDialogData = new CustomDialogData()
            {
                DialogText = dialogText,
                MainButtonText = mainButtonText,
                MainResponse = mainResponse,
                DialogType = dialogType,
                SecondaryButtonText = secondaryButtonText,
                SecondaryResponse = secondaryResponse,
                HasTwoButtons = secondaryButtonText != null
            };

            // Returns the DialogResponse the view reports for the user's choice.
            return app.ViewInitializer.InitializeCustomDialog(customDialogData).ShowDialogAndGetResponse();
        }

        /// <summary>
        /// Yes is the main button and No the secondary, so callers compare the result with
        /// DialogResponse.Yes.
        /// </summary>
        public DialogResponse ShowYesNoDialog(string dialogText, DialogType dialogType = DialogType.Question)
        {
            CustomDialogData customDialogData = new CustomDialogData()
            {
                DialogText = dialogText,
                MainButtonText = UIStrings.Button_Yes,
                SecondaryButtonText = UIStrings.Button_No,
                DialogType = dialogType,
                MainResponse = DialogResponse.Yes,
                SecondaryResponse = DialogResponse.No,
                HasTwoButtons = true
            };

            return app.ViewInitializer.InitializeCustomDialog(customDialogData).ShowDialogAndGetResponse();
        }

        /// <summary>
        /// Ok is the main button and Cancel the secondary, with Question as the default type, as
        /// for Yes/No.
        /// </summary>
        public DialogResponse ShowOkCancelDialog(string dialogText, DialogType dialogType = DialogType.Question)
        {
            CustomDialogData customDialogData = new CustomDialogData()
            {
                DialogText = dialogText,
                MainButtonText = UIStrings.Button_Ok,
                SecondaryButtonText = UIStrings.Button_Cancel,
                DialogType = dialogType,
                MainResponse = DialogResponse.Ok,
                SecondaryResponse = DialogResponse.Cancel,
                HasTwoButtons = true
            };

            return app.ViewInitializer.InitializeCustomDialog(customDialogData).ShowDialogAndGetResponse();
        }

        /// <summary>
        /// Single-button dialog with only the Ok response configured; the response is ignored
        /// because the method returns nothing.
        /// </summary>
        public void ShowOkDialog(string dialogText, DialogType dialogType = DialogType.Info)
        {
            CustomDialogData customDialogData = new CustomDialogData()
            {
                DialogText = dialogText,
                MainButtonText = UIStrings.Button_Ok,
                DialogType = dialogType,
                MainResponse = DialogResponse.Ok,
                HasTwoButtons = false
            };

            app.ViewInitializer.InitializeCustomDialog(customDialogData).ShowDialogAndGetResponse();
        }

        /// <summary>
        /// Same as ShowOkDialog but also passes expandableDialogText for the view's expandable
        /// section.
        /// </summary>
        public void ShowExpandableOkDialog(string dialogText, string expandableDialogText, DialogType dialogType = DialogType.Info)
        {
            CustomDialogData customDialogData = new CustomDialogData()
            {
                DialogText = dialogText,
                MainButtonText = UIStrings.Button_Ok,
                DialogType = dialogType,
                MainResponse = DialogResponse.Ok,
                HasTwoButtons = false,
                ExpandableDialogText = expandableDialogText
            };

            app.ViewInitializer.InitializeCustomDialog(customDialogData).ShowDialogAndGetResponse();
        }

        /// <summary>
        /// One button labelled Cancel, with Cancel as its response and Failure as the default type.
        /// </summary>
        public void ShowCancelDialog(string dialogText, DialogType dialogType = DialogType.Failure)
        {
            CustomDialogData customDialogData = new CustomDialogData()
            {
                DialogText = dialogText,
                MainButtonText = UIStrings.Button_Cancel,
                DialogType = dialogType,
                MainResponse = DialogResponse.Cancel,
                HasTwoButtons = false
            };

            app.ViewInitializer.InitializeCustomDialog(customDialogData).ShowDialogAndGetResponse();
        }

        /// <summary>
        /// linkText and linkPath are passed through unchanged; how the link opens is left to the
        /// view.
        /// </summary>
        public void ShowOkDialogWithLink(string dialogText, string linkText, string linkPath, DialogType dialogType = DialogType.Info)
        {
            CustomDialogData customDialogData = new CustomDialogData()
            {
                DialogText = dialogText,
                LinkText = linkText,
                LinkPath = linkPath,
                MainButtonText = UIStrings.Button_Ok,
                DialogType = dialogType,
                MainResponse = DialogResponse.Ok,
                HasTwoButtons = false
            };

            app.ViewInitializer.InitializeCustomDialog(customDialogData).ShowDialogAndGetResponse();
        }

        #region Input-Based Dialogs

        /// <summary>
        /// inputValue is both the initial text given to the dialog and, on return, whatever text
        /// the view left in the data object, whichever button was pressed.
        /// </summary>
        public DialogResponse ShowInputBasedYesNoDialog(string dialogText, ref string inputValue, DialogType dialogType = DialogType.Question)
        {
            CustomDialogData customDialogData = new CustomDialogData()
            {
                IsInputBased = true,
                DialogText = dialogText,
                MainButtonText = UIStrings.Button_Yes,
                SecondaryButtonText = UIStrings.Button_No,
                DialogType = dialogType,
                MainResponse = DialogResponse.Yes,
                SecondaryResponse = DialogResponse.No,
                HideButtons = false,
                HasTwoButtons = true,
                InputValue = inputValue
            };

            var dialogResponse = app.ViewInitializer.InitializeCustomDialog(customDialogData).ShowDialogAndGetResponse();

            // Read from the data object rather than the local copy, so any text the view stored
            // there during the dialog is returned.
            inputValue = customDialogData.InputValue;

            return dialogResponse;
        }

        public DialogResponse ShowInputBasedOkCancelDialog(string dialogText, ref string inputValue, DialogType dialogType = DialogType.Info)
        {
            // Discards the caller's incoming value, so this dialog starts with a null input,
            // unlike the Yes/No variant, which pre-fills it.
            inputValue = null;
            CustomDialogData customDialogData = new CustomDialogData()
            {
                IsInputBased = true,
                DialogText = dialogText,
                MainButtonText = UIStrings.Button_Ok,
                SecondaryButtonText = UIStrings.Button_Cancel,
                DialogType = dialogType,
                MainResponse = DialogResponse.Ok,
                SecondaryResponse = DialogResponse.Cancel,
                HideButtons = false,
                HasTwoButtons = true,
                InputValue = inputValue
            };

            var dialogResponse = app.ViewInitializer.InitializeCustomDialog(customDialogData).ShowDialogAndGetResponse();

            // Copied back even on Cancel, so callers check the response before using the text.
            inputValue = customDialogData.InputValue;

            return dialogResponse;
        }

        #endregion
    }
}
