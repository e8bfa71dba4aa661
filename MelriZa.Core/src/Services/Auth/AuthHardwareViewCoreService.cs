/*
 * Drives a hardware-bound authorization dialog. It fills the view's title and request code from
 * the hardware gate, and moves codes to and from the clipboard through the app's system services.
 * Authorize asks the gate for the result, then either closes the view with a success dialog or
 * shows a failure dialog. LaunchDialogIfNeeded skips the dialog when the gate already holds a
 * stored code. The request code written by SetInitialValues is one of the values Authorize
 * requires, so it runs before the user can authorize.
 */
using MelriZa.Abstractions.Interfaces.Auth;
using MelriZa.Abstractions.Interfaces.UI.Auth;
using MelriZa.Enums;
using MelriZa.Resources.Strings;

namespace MelriZa.Services.Auth
{
    public class AuthHardwareViewCoreService
    {
        private readonly IAuthHardwareView authHardwareView;
        private readonly IHardwareGate hardwareGate;

        public AuthHardwareViewCoreService(IAuthHardwareView authHardwareView, IHardwareGate hardwareGate)
        {
            this.authHardwareView = authHardwareView;
            this.hardwareGate = hardwareGate;
        }

        public void SetInitialValues()
        {
            // When App is null the `?.` yields null, which string concatenation treats as empty,
            // so the upper-cased title then begins with the separator.
            authHardwareView.Title = (authHardwareView.App?.ShortName + " – " + AuthStrings.Auth_Authorization).ToUpper();
            authHardwareView.Data.IsAuthorized = false;
            authHardwareView.Data.RequestCode = GetRequestCode();
        }

        public string GetRequestCode()
        {
            return hardwareGate.RequestCode;
        }

        public void CopyRequestCodeToClipboard()
        {
            // Nothing is copied when SystemServices is null, because of the `?.`.
            authHardwareView.App.SystemServices?.CopyContentToClipboard(authHardwareView.Data.RequestCode);
        }

        public void PasteAuthCodeFromClipboard()
        {
            // A null SystemServices leaves AuthCode null, which Authorize treats like an empty
            // field and answers with the wrong-input dialog.
            authHardwareView.Data.AuthCode = authHardwareView.App.SystemServices?.GetContentFromClipboard();
        }

        public void ClearAuthField()
        {
            authHardwareView.Data.AuthCode = "";
        }

        public void Authorize()
        {
            // The typed codes only decide whether the gate is asked at all; its IsAuthorized()
            // result alone sets IsAuthorized.
            if (hardwareGate != null && !string.IsNullOrEmpty(authHardwareView.Data.RequestCode) && !string.IsNullOrEmpty(authHardwareView.Data.AuthCode))
            {
                authHardwareView.Data.IsAuthorized = hardwareGate.IsAuthorized();

                if (authHardwareView.Data.IsAuthorized)
                {
                    // The view closes first, and only then is the success dialog shown.
                    authHardwareView.Close();
                    authHardwareView.App.DialogLauncher.ShowOkDialog(MessageStrings.Auth_Authorized, DialogType.Success);
                }
                else
                {
                    authHardwareView.App.DialogLauncher.ShowOkDialog(MessageStrings.Auth_WrongAuthCode, DialogType.Failure);
                }
            }
            else
            {
                authHardwareView.App.DialogLauncher.ShowOkDialog(MessageStrings.Auth_WrongInput, DialogType.Failure);
            }
        }

        public void LaunchDialogIfNeeded()
        {
            // With a stored code the user is treated as authorized and the view closes without
            // ever being shown.
            if (hardwareGate.IsAuthCodeStored())
            {
                authHardwareView.Data.IsAuthorized = true;
                authHardwareView.Close();
            }
            else
            {
                authHardwareView.ShowDialog();
            }
        }
    }
}
