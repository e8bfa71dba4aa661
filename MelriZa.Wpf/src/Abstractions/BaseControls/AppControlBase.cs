/*
 * Base for user controls that carry an application object. It keeps the IApp given at construction
 * and merges the application-wide resource dictionaries into the control's own Resources. It also
 * offers LostFocus handlers that check a text box's numeric content. When the check fails, a
 * handler warns through the app's dialog launcher and resets the text to a fallback value.
 * Subclasses wire these handlers to their text boxes and can override any of them.
 */
using System.Windows;
using System.Windows.Controls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Extensions;
using MelriZa.Resources.Strings;
using MelriZa.Utils;

namespace MelriZa.Abstractions.BaseControls
{
    public abstract class AppControlBase : UserControlBase
    {
        /// <summary>
        /// Set once in the constructor. SetResources and the validation handlers fall back to this
        /// instance when they are not given one.
        /// </summary>
        public IApp App { get; protected set; }

        #region PROTECTED
        //CONSTRUCTORS
        public AppControlBase(IApp app)
        {
            App = app;
        }
        public override void SetResources(IApp app = null)
        {
            // A null argument means "use this control's own App", so callers can call
            // SetResources() with no argument.
            if (app == null)
                app = App;

            // If the state manager already holds app resources, they are merged into this
            // control's Resources. Otherwise the state manager is asked to start them with this
            // control. When both the argument and App are null, the null-conditionals make the
            // call do nothing.
            if (app?.StateManager?.GetAppResources() is ResourceDictionary appResources)
                ResourcesUtils.OverwiteDictionaries(Resources, appResources);
            else
                app?.StateManager?.StartApplicationResources(this);
        }
        #endregion

        #region PROTECTED
        //TEXT BOX NUMERIC FORMAT VALIDATION METHODS
        protected virtual void NumericTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox tb)
                if (!tb.Text.AsNumericValue().HasValue)
                {
                    App?.DialogLauncher?.ShowOkDialog(MessageStrings.ValidNumericValue);
                    // The warning is shown first and the text is then reset to 0, so the box never
                    // keeps text that failed the check.
                    tb.Text = "0";
                }
        }
        protected virtual void PositiveNumericTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox tb)
                if (!tb.Text.AsPositiveNumericValue().HasValue)
                {
                    App?.DialogLauncher?.ShowOkDialog(MessageStrings.ValidPositiveNumericValue);
                    tb.Text = "1";
                }
        }
        protected virtual void GreaterThan1IntegerTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox tb)
                if (!tb.Text.AsEqualOrGreaterThanNumericValue(2, true).HasValue)
                {
                    App?.DialogLauncher?.ShowOkDialog(MessageStrings.ValidGreaterThan1NumericValue);
                    tb.Text = "2";
                }
        }
        protected virtual void ZeroOrPositiveTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox tb)
                if (!tb.Text.AsEqualOrGreaterThanNumericValue(0, true).HasValue)
                {
                    App?.DialogLauncher?.ShowOkDialog(MessageStrings.ValidZeroOrPositiveNumericValue);
                    tb.Text = "0";
                }
        }
        protected virtual void NumericParamTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Validation and any follow-up for parameter-style numeric input are left entirely to
            // the App extension method.
            if (sender is TextBox sTextBox)
                App.TryHandleNumericParamTextBoxInput(sTextBox);
        }
        #endregion
    }
}
