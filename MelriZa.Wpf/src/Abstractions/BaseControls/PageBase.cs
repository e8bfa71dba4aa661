/*
 * Provides an abstract WPF page that implements IView by forwarding the interface's title and size
 * members to the page's own properties. It also exposes the application object, the event
 * endpoints and a busy flag. Subclasses assign App, then call InitializeBaseDependencies to take
 * the emitter and listener from one event agent, and SetResources to pull shared resources from
 * the state manager. Lost-focus handlers check numeric text boxes through string extensions, warn
 * through the dialog launcher and reset the text to a fixed value. Helpers copy a menu item's
 * vector and tooltip onto tagged drop-down buttons, and change size or data context only for
 * supplied values.
 */
using System;
using System.Collections.Generic;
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
    /// Implementation of interface: MelriZa.Abstractions.Interfaces.UI.IView
    /// </summary>
    public abstract class PageBase : Page, IView
    {
        /// <summary>
        /// Indiciate if any View is Busy processing some task and avoid UI events
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.RegisterAttached(nameof(IsBusy), typeof(bool), typeof(PageBase));

        #region Properties
        /// <summary>
        /// The setter is protected, and a subclass must assign App before calling
        /// InitializeBaseDependencies or SetResources with no argument, since both read it.
        /// </summary>
        public IApp App { get; protected set; }
        public IEventEmitter<Event> EventEmitter { get; private set; }
        public IEventListener<Event> EventListener { get; private set; }
        public bool PreventUIEvents { get; set; }
        /// <summary>
        /// Explicit IView members map straight onto the Page's own Title, Height, Width, MinWidth
        /// and MinHeight, so setting them through the interface changes the page itself.
        /// </summary>
        string IView.Title { get => Title; set => Title = value; }
        double IView.Height { get => Height; set => Height = value; }
        double IView.Width { get => Width; set => Width = value; }
        double IView.MinWidth { get => MinWidth; set => MinWidth = value; }
        double IView.MinHeight { get => MinHeight; set => MinHeight = value; }
        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }
        #endregion

        #region Public methods/functions
        /// <summary>
        /// Uses App when no app is passed; with no app or no state manager nothing happens.
        /// </summary>
        public virtual void SetResources(IApp app = null)
        {
            if (app == null) app = App;

            ResourceDictionary resources = app?.StateManager?.GetAppResources() as ResourceDictionary;
            if (resources != null)
            {
                // A ResourceDictionary from the state manager is handed to OverwiteDictionaries
                // along with the page's own Resources, and the method stops here.
                ResourcesUtils.OverwiteDictionaries(Resources, resources);
                return;
            }
            // Reached when no dictionary was obtained, including when GetAppResources returns
            // something that is not a ResourceDictionary.
            if(app?.StateManager != null) app.StateManager.StartApplicationResources(this);

        }
        /// <summary>
        /// One EventAgent object is cast to both roles; the as-casts give null for a role the agent
        /// does not implement, and both stay null while App is unset.
        /// </summary>
        protected virtual void InitializeBaseDependencies()
        {
            EventEmitter = App?.EventAgent as IEventEmitter<Event>;
            EventListener = App?.EventAgent as IEventListener<Event>;
        }
        public virtual void SetFocusOnMainElement() { }
        object IView.FindName(string uIElement) => FindName(uIElement);
        #endregion

        #region Interface methods/functions
        public virtual void Disable() { }
        public virtual void Enable() { }
        /// <summary>
        /// Empty handler; this class does not subscribe it to EventListener.
        /// </summary>
        protected virtual void ExecuteOnListening(object sender, Event incomingEvent) { }
        #endregion

        #region UIElement's Event methodes
        #region Main Window UIElement
        protected virtual void PageBase_Loaded(object sender, RoutedEventArgs e) { }
        protected virtual void PageBase_MouseEnter(object sender, MouseEventArgs e) { }
        protected virtual void PageBase_Deactivated(object sender, EventArgs e) { }
        protected virtual void PageBase_Closing(object sender, CancelEventArgs e) { }
        protected virtual void PageBase_Closed(object sender, EventArgs e) { }
        #endregion
        #region TextBoxes
        /// <summary>
        /// A null result from AsNumericValue marks the text invalid: a warning appears only when
        /// App and its dialog launcher exist, and the box is reset to 0. Senders that are not a
        /// TextBox are ignored.
        /// </summary>
        protected virtual void NumericTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox && textBox.Text.AsNumericValue(false) == null)
            {
                App?.DialogLauncher?.ShowOkDialog(MessageStrings.ValidNumericValue, DialogType.Warning);
                textBox.Text = "0";
            }
        }
        /// <summary>
        /// Same pattern with AsPositiveNumericValue; invalid text is replaced by 1.
        /// </summary>
        protected virtual void PositiveNumericTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox && textBox.Text.AsPositiveNumericValue(false) == null)
            {
                App?.DialogLauncher?.ShowOkDialog(MessageStrings.ValidPositiveNumericValue, DialogType.Warning);
                textBox.Text = "1";
            }
        }
        /// <summary>
        /// Invalid when AsEqualOrGreaterThanNumericValue(2, true) returns null; the box is then
        /// reset to 2.
        /// </summary>
        protected virtual void GreaterThan1IntegerTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox && textBox.Text.AsEqualOrGreaterThanNumericValue(2, true) == null)
            {
                App?.DialogLauncher?.ShowOkDialog(MessageStrings.ValidGreaterThan1NumericValue, DialogType.Warning);
                textBox.Text = "2";
            }
        }
        /// <summary>
        /// Same check with 0 as the threshold argument; invalid text becomes 0.
        /// </summary>
        protected virtual void ZeroOrPositiveTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox && textBox.Text.AsEqualOrGreaterThanNumericValue(0, true) == null)
            {
                App?.DialogLauncher?.ShowOkDialog(MessageStrings.ValidZeroOrPositiveNumericValue, DialogType.Warning);
                textBox.Text = "0";
            }
        }
        #endregion
        #endregion

        #region Helper Methods/Functions
        /// <summary>
        /// Keeps each DropDownButton whose Tag is the string dropDownButtonTag and, for each, takes
        /// the first menu item tagged menuItemTag. If that item's Icon is a VectorButton, its
        /// MainVector and the item's ToolTip go onto the button; otherwise the button is left as it
        /// is.
        /// </summary>
        public void ApplyMenuItemTemplateToDropDownButton(string menuItemTag, string dropDownButtonTag)
        {
            List<DropDownButton> drops = this.GetInstancedChildrenOfType<DropDownButton>();
            if (drops?.Count > 0)
            {
                IEnumerable<DropDownButton> earlyAccessButtons = drops.Where(b => b?.Tag is string tag && tag == dropDownButtonTag);
                if (earlyAccessButtons != null && earlyAccessButtons.Count() > 0)
                {
                    foreach (DropDownButton earlyAccessButton in earlyAccessButtons)
                    {
                        MenuItem lastDropItem = null;
                        // Get last update item in menu
                        foreach (object item in earlyAccessButton.Menu.Items)
                        {
                            if (item is MenuItem mItem && mItem.Tag is string tag && tag == menuItemTag)
                            {
                                lastDropItem = mItem;
                                // Stops at the first match, so later items with the same tag are
                                // never used.
                                break;
                            }
                        }
                        // Apply icon in drop down
                        if (lastDropItem != null)
                        {
                            if (lastDropItem.Icon is VectorButton vector)
                            {
                                earlyAccessButton.MainVector = vector.MainVector;
                                earlyAccessButton.ToolTip = lastDropItem.ToolTip;
                            }
                        }
                    }
                }
            }
        }
        public object GetDataContext()
        {
            return DataContext;
        }
        /// <summary>
        /// A null argument is ignored, so an existing DataContext cannot be cleared through this
        /// method.
        /// </summary>
        public void SetDataContext(object newDataContextObj)
        {
            if (newDataContextObj != null)
            {
                DataContext = newDataContextObj;
            }
        }
        /// <summary>
        /// A null argument leaves that dimension as it is; SetWidthAndHeight(800, null) sets Width
        /// to 800 and keeps Height. SetMinWidthAndMinHeight follows the same rule.
        /// </summary>
        public void SetWidthAndHeight(double? width, double? height)
        {
            if (width.HasValue)
                Width = width.Value;

            if (height.HasValue)
                Height = height.Value;
        }
        public void SetMinWidthAndMinHeight(double? minWidth, double? minHeight)
        {
            if (minWidth.HasValue)
                MinWidth = minWidth.Value;

            if (minHeight.HasValue)
                MinHeight = minHeight.Value;
        }
        #endregion
    }
}
