/*
 * Code-behind for a hardware authorization window. It creates its data object and core service,
 * then forwards key presses and button clicks to that service, which does the copying, pasting,
 * clearing and authorizing. Data is the binding source for the XAML. Enable and Disable lock or
 * unlock the form through ParentGrid.
 */
using System.Windows;
using System.Windows.Input;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI.Auth;
using MelriZa.CustomControls.Windows;
using MelriZa.Model.Dtos.UI;
using MelriZa.Services.Auth;

namespace MelriZa.Views.Auth
{
    /// <summary>
    /// Interaction logic for AuthHardwareView.xaml
    /// </summary>
    public partial class AuthHardwareView : TLWindow, IAuthHardwareView
    {
        public AuthHardwareViewData Data { get; }
        public AuthHardwareViewCoreService Service { get; }

        public AuthHardwareView(IApp app)
        {
            // Order matters here. The service is built and initialized before InitializeComponent,
            // so named XAML elements such as ParentGrid do not exist yet while SetInitialValues
            // runs. DataContext is set last, once the element tree exists.
            base.App = app;
            Data = new AuthHardwareViewData();
            Service = new AuthHardwareViewCoreService(this, null);
            Service.SetInitialValues();

            SetResources(app);
            InitializeComponent();
            DataContext = Data;
        }

        #region things

        public override void Disable()
        {
            // Disabling ParentGrid also disables every control inside it, because IsEnabled passes
            // down the element tree.
            this.ParentGrid.IsEnabled = false;
        }


        public override void Enable()
        {
            this.ParentGrid.IsEnabled = true;
        }
        #endregion

        #region Textboxes

        /// <summary>
        /// Pressing Enter in a text box moves focus to the next control below it.
        /// </summary>
        private void MoveFocusDownTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (sender is System.Windows.Controls.TextBox text)
            {
                if (e.Key == Key.Return && e.Key == Key.Return)
                {
                    text.MoveFocus(new TraversalRequest(FocusNavigationDirection.Down));
                }
            }
        }

        /// <summary>
        /// Pressing Enter in this text box starts authorization, the same as clicking the Authorize
        /// button.
        /// </summary>
        private void TryToLogin_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (sender is System.Windows.Controls.TextBox text)
            {
                if (e.Key == Key.Return && e.Key == Key.Return)
                {
                    Service.Authorize();
                }
            }
        }
        #endregion

        #region Buttons

        /// <summary>
        /// Each button handler only delegates to the matching service method.
        /// </summary>
        private void CopyButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Service.CopyRequestCodeToClipboard();
        }

        private void PasteButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Service.PasteAuthCodeFromClipboard();
        }
        private void ClearButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Service.ClearAuthField();
        }

        private void AuthorizeButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Service.Authorize();
        }

        #endregion
    }
}
