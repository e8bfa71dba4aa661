/*
 * Provides an abstract WPF user control that implements IView with the same resource, event,
 * sizing and drop-down helpers as the page and window bases, but without a stored App. Callers
 * pass the application into SetResources and InitializeBaseDependencies instead. Title is a plain
 * property, since UserControl has none to forward to. Loading, loaded, listening and key-down
 * members are empty virtual hooks, and SetFocusOnMainElement moves keyboard focus to an element
 * named ParentGrid.
 */
using System;
using System.Collections.Generic;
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
using MelriZa.Utils;

namespace MelriZa.Abstractions.BaseControls
{
    /// <summary>
    /// Implementation of interface: MelriZa.Abstractions.Interfaces.UI.IView
    /// </summary>
    public abstract class UserControlBase : UserControl, IView
    {
        #region Properties
        public string Title { get; set; }
        public IEventEmitter<Event> EventEmitter { get; private set; }
        public IEventListener<Event> EventListener { get; private set; }

        public bool PreventUIEvents { get; set; }

        /// <summary>
        /// Explicit IView size members forward to the control's own layout properties.
        /// </summary>
        double IView.Height { get => Height; set => Height = value; }
        double IView.Width { get => Width; set => Width = value; }
        double IView.MinWidth { get => MinWidth; set => MinWidth = value; }
        double IView.MinHeight { get => MinHeight; set => MinHeight = value; }
        #endregion

        #region Public methods/functions
        /// <summary>
        /// There is no fallback to a stored App, so a null app or state manager means no change. A
        /// ResourceDictionary result is passed to OverwiteDictionaries with this control's
        /// Resources; any other result makes the state manager start application resources for this
        /// control.
        /// </summary>
        public virtual void SetResources(IApp app)
        {
            ResourceDictionary resources = app?.StateManager?.GetAppResources() as ResourceDictionary;
            if (resources != null)
            {
                ResourcesUtils.OverwiteDictionaries(Resources, resources);
                return;
            }
            if (app?.StateManager != null) app.StateManager.StartApplicationResources(this);
        }
        /// <summary>
        /// app must not be null, because EventAgent is read from it directly; the one agent is cast
        /// to both roles, and a role it does not implement becomes null.
        /// </summary>
        protected virtual void InitializeBaseDependencies(IApp app)
        {
            EventEmitter = app.EventAgent as IEventEmitter<Event>;
            EventListener = app.EventAgent as IEventListener<Event>;
        }
        /// <summary>
        /// Empty hooks for subclasses to override.
        /// </summary>
        public virtual void ExecuteOnLoading() { }
        public virtual void ExecuteOnLoaded() { }
        public virtual void ExecuteOnListening(object sender, Event incomingEvent) { }
        object IView.FindName(string uIElement) => FindName(uIElement);
        public object GetDataContext()
        {
            return DataContext;
        }
        /// <summary>
        /// Null is ignored, so the DataContext cannot be cleared this way.
        /// </summary>
        public void SetDataContext(object newDataContextObj)
        {
            if (newDataContextObj != null)
            {
                DataContext = newDataContextObj;
            }
        }
        /// <summary>
        /// Null arguments leave that dimension unchanged, here and in SetMinWidthAndMinHeight.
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

        #region Helper Methods/Functions
        /// <summary>
        /// Tagged DropDownButtons take the MainVector and ToolTip of their first menu item tagged
        /// menuItemTag, when that item's Icon is a VectorButton.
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
                        if (earlyAccessButton.Menu?.Items?.Count > 0)
                        {
                            foreach (object item in earlyAccessButton.Menu.Items)
                            {
                                if (item is MenuItem mItem && mItem.Tag is string tag && tag == menuItemTag)
                                {
                                    lastDropItem = mItem;
                                    break;
                                }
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
        /// <summary>
        /// If no element is named ParentGrid, or it is not a Grid, nothing happens; otherwise both
        /// Focus and Keyboard.Focus are applied to the grid.
        /// </summary>
        public void SetFocusOnMainElement()
        {
            if (FindName("ParentGrid") is Grid grid)
            {
                grid.Focus();
                Keyboard.Focus(grid);
            }
        }
        #endregion

        #region UIElement's Event methodes
        #region Actions
        /// <summary>
        /// Empty handler for subclasses to override.
        /// </summary>
        public virtual void Control_PreviewKeyDown(object sender, KeyEventArgs e) { }
        #endregion
        #endregion
    }
}
