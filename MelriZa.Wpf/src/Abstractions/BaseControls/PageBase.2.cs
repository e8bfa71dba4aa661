using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Events;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.CustomControls.Buttons;
using MelriZa.Enums;
using MelriZa.Extensions;
using MelriZa.Resources.Strings;
using MelriZa.Utils;

namespace MelriZa.Abstractions.BaseControls
{
    /// <summary>
    /// Serves a base for <typeparamref name="System.Windows.Controls.Page"/> controls definition.
    /// </summary>
    public abstract partial class PageBase : Page, IView
    {
        /// <summary>
        ///     IsBusy Attached Dependency Property
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty =
            DependencyProperty.RegisterAttached("IsBusy", typeof(bool), typeof(PageBase),
                new PropertyMetadata((bool)false, null));

        /// <summary>
        /// The page IsBusy property, that gets and sets the IsBusyProperty DepencyProperty value.
        /// </summary>
        public bool IsBusy
        {
            // IsBusy is registered as an attached property owned by PageBase, defaulting to false
            // with no change callback. This wrapper reads and writes it on this page only.
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        //Initizalizers:

        /// <summary>
        /// Overrides standard method and sets resources.
        /// </summary>
        /// <param name="app">Running application.</param>
        public virtual void SetResources(IApp app = null)
        {
            // When no app is passed, the page's own App is used. If both are null, nothing below
            // has any effect.
            if (app is null)
            {
                app = App;
            }
            // The shared resources are used only when they are a ResourceDictionary. Any other
            // type counts as missing and falls through to the start branch.
            var resources = app?.StateManager?.GetAppResources() as ResourceDictionary;
            if (resources != null)
            {
                // The existing app resources are handed to ResourcesUtils together with this
                // page's own Resources.
                ResourcesUtils.OverwiteDictionaries(Resources, resources);
            }
            else
            {
                if (app?.StateManager != null)
                {
                    // No shared resources exist yet, so the state manager is asked to start them,
                    // with this page passed in.
                    app.StateManager.StartApplicationResources(this);
                }
            }
        }

        /// <summary>
        /// Sets the event emitter and the event listener from the running application's event agent.
        /// </summary>
        protected virtual void InitializeBaseDependencies()
        {
            // Both members come from the same event agent. A cast that does not match leaves that
            // member null, and a null App leaves both null.
            EventEmitter = App?.EventAgent as IEventEmitter<Event>;
            EventListener = App?.EventAgent as IEventListener<Event>;
        }

        //Focus:

        /// <summary>
        /// Abstracted standard method, should be overridden by user to set the input focus on the most important control or main parent container.
        /// </summary>
        public virtual void SetFocusOnMainElement()
        {
        }

        //States:

        /// <summary>
        /// Abstracted standard method, should be overridden by user to set the control in a Disabled state.
        /// </summary>
        public virtual void Disable()
        {
        }

        /// <summary>
        /// Abstracted standard method, should be overridden by user to set control in a Enabled state.
        /// </summary>
        public virtual void Enable()
        {
        }

        //Events:

        /// <summary>
        /// Abstracted standard method, should be overridden by user to react to events and topics.
        /// </summary>
        /// <param name="incomingEvent">An app base event summarizing what should the listener do.</param>
        /// <param name="sender">The sender of the action that triggered the event.</param>
        protected virtual void ExecuteOnListening(object sender, Event incomingEvent)
        {
        }

        //Styles

        /// <summary>
        /// Apply the style of a menu item to a drop down button.
        /// </summary>
        /// <param name="menuItemTag">Tag of the given menu item.</param>
        /// <param name="dropDownButtonTag">Tag of the given drop down button.</param>
        public void ApplyMenuItemTemplateToDropDownButton(string menuItemTag, string dropDownButtonTag)
        {
            // Only DropDownButton children found under this page are searched.
            var meuItems = this.GetInstancedChildrenOfType<DropDownButton>();
            if (meuItems?.Count > 0)
            {
                // Only buttons whose Tag is a string equal to dropDownButtonTag match; non-string
                // tags never match. Every matching button is updated, not just the first.
                var ddBtns = meuItems.Where(b => b?.Tag as string is string tag && tag == dropDownButtonTag);
                if (ddBtns != null && ddBtns.Count() > 0)
                {
                    foreach (var ddBtn in ddBtns)
                    {
                        MenuItem matchingItem = null;
                        // The first menu item whose string Tag equals menuItemTag wins, and later
                        // items with the same tag are ignored.
                        foreach (var item in ddBtn.Menu.Items)
                        {
                            if (item is MenuItem mi && mi.Tag as string is string tag && tag == menuItemTag)
                            {
                                matchingItem = mi;
                                break;
                            }
                        }
                        if (matchingItem != null)
                        {
                            // Copying happens only when the menu item's Icon is a VectorButton.
                            // Otherwise the drop-down button keeps its current vector and tooltip.
                            var vBtn = matchingItem.Icon as VectorButton;
                            if (vBtn != null)
                            {
                                ddBtn.MainVector = vBtn.MainVector;
                                // The tooltip is copied together with the vector, so the button
                                // shows and describes the same choice.
                                ddBtn.ToolTip = matchingItem.ToolTip;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the DataContext of the page.
        /// </summary>
        /// <returns></returns>
        public object GetDataContext()
        {
            return DataContext;
        }

        /// <summary>
        /// Set the DataContext of the page.
        /// </summary>
        public void SetDataContext(object newDataContextObj)
        {
            // Null is ignored, so this never clears the DataContext and the previous one stays.
            if (newDataContextObj != null)
            {
                DataContext = newDataContextObj;
            }
        }

        /// <summary>
        /// Set the Width and Height.
        /// </summary>
        /// <param name="width">The possible "new" width of the page.</param>
        /// <param name="height">The possible "new" height of the page.</param>
        public void SetWidthAndHeight(double? width, double? height)
        {
            // A null argument leaves that dimension unchanged. For example, SetWidthAndHeight(300,
            // null) changes only Width.
            if (width.HasValue)
            {
                Width = width.Value;
            }
            if (height.HasValue)
            {
                Height = height.Value;
            }
        }

        /// <summary>
        /// Set the MinWidth and MinHeight.
        /// </summary>
        /// <param name="minWidth">The possible "new" minimum width of the page.</param>
        /// <param name="minHeight">The possible "new" minimum height of the page.</param>
        public void SetMinWidthAndMinHeight(double? minWidth, double? minHeight)
        {
            // A null argument leaves that minimum unchanged, so one minimum can be set alone.
            if (minWidth.HasValue)
            {
                MinWidth = minWidth.Value;
            }
            if (minHeight.HasValue)
            {
                MinHeight = minHeight.Value;
            }
        }

        //Event handlers:

        /// <summary>
        /// Abstracted method, should be overridden by user to toggle Loaded actions.
        /// </summary>
        protected virtual void PageBase_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Abstracted method, should be overridden by user to toggle MouseEnter actions.
        /// </summary>
        protected virtual void PageBase_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Abstracted method, should be overridden by user to toggle Deactivated actions.
        /// </summary>
        protected virtual void PageBase_Deactivated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Abstracted method, should be overridden by user to toggle Closing actions.
        /// </summary>
        protected virtual void PageBase_Closing(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Abstracted method, should be overridden by user to toggle Closed actions.
        /// </summary>
        protected virtual void PageBase_Closed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Default method to deal with common textbox number validation.
        /// </summary>
        protected virtual void NumericTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                // Text that AsNumericValue cannot read is replaced by "0" after the warning, while
                // readable text stays as typed.
                if (textBox.Text.AsNumericValue() is null)
                {
                    // Without an App or dialog launcher, no warning is shown, but the text is
                    // still reset.
                    App?.DialogLauncher?.ShowOkDialog(MessageStrings.ValidNumericValue, DialogType.Warning);
                    textBox.Text = "0";
                }
            }
        }

        /// <summary>
        /// Default method to deal with common textbox number validation.
        /// </summary>
        protected virtual void PositiveNumericTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                if (textBox.Text.AsPositiveNumericValue() is null)
                {
                    App?.DialogLauncher?.ShowOkDialog(MessageStrings.ValidPositiveNumericValue, DialogType.Warning);
                    // Rejected text is replaced by "1" rather than "0", matching the
                    // positive-value warning above.
                    textBox.Text = "1";
                }
            }
        }

        /// <summary>
        /// Default method to deal with common textbox number validation.
        /// </summary>
        protected virtual void GreaterThan1IntegerTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                // The minimum passed is 2, so "greater than 1" here means 2 or more. Rejected text
                // is reset to that minimum.
                if (textBox.Text.AsEqualOrGreaterThanNumericValue(2, true) is null)
                {
                    App?.DialogLauncher?.ShowOkDialog(MessageStrings.ValidGreaterThan1NumericValue, DialogType.Warning);
                    textBox.Text = "2";
                }
            }
        }

        /// <summary>
        /// Default method to deal with common textbox number validation.
        /// </summary>
        protected virtual void ZeroOrPositiveTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                // The lower bound is 0, so zero itself is accepted. Rejected text is reset to "0".
                if (textBox.Text.AsEqualOrGreaterThanNumericValue(0, true) is null)
                {
                    App?.DialogLauncher?.ShowOkDialog(MessageStrings.ValidZeroOrPositiveNumericValue, DialogType.Warning);
                    textBox.Text = "0";
                }
            }
        }

        /// <summary>
        /// This explicit IView member forwards to Page.Title, so IView callers and the page read
        /// and write the same value.
        /// </summary>
        string IView.Title
        {
            get { return Title; }
            set { Title = value; }
        }

        double IView.MinWidth
        {
            get { return MinWidth; }
            set { MinWidth = value; }
        }

        double IView.MinHeight
        {
            get { return MinHeight; }
            set { MinHeight = value; }
        }

        /// <summary>
        /// Names are looked up in this page's own name scope.
        /// </summary>
        object IView.FindName(string uIElement)
        {
            return FindName(uIElement);
        }
    }
}
