using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Events;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Logic;
using MelriZa.CustomControls.Buttons;
using MelriZa.Services;
using MelriZa.Utils;
using MelriZa.Enums;
using MelriZa.Extensions;

namespace MelriZa.Abstractions.BaseControls
{
    /// <summary>
    /// Serves a base for <typeparamref name="System.Windows.Controls.UserControl"/> controls definition.
    /// </summary>
    public abstract partial class UserControlBase : UserControl, IView
    {
        //Initizalizers:

        /// <summary>
        /// Overrides standard method and sets resources.
        /// </summary>
        /// <param name="app">Running application.</param>
        public virtual void SetResources(IApp app)
        {
            // Unlike PageBase, there is no fallback app, so a null app leaves resources untouched.
            var resources = app?.StateManager?.GetAppResources() as ResourceDictionary;
            if (resources != null)
            {
                ResourcesUtils.OverwiteDictionaries(Resources, resources);
            }
            else
            {
                if (app?.StateManager != null)
                {
                    // No shared resources exist yet, so the state manager is asked to start them,
                    // with this control passed in.
                    app.StateManager.StartApplicationResources(this);
                }
            }
        }

        /// <summary>
        /// Sets the event emitter and the event listener from the given application's event agent.
        /// </summary>
        /// <param name="app">Running application.</param>
        protected virtual void InitializeBaseDependencies(IApp app)
        {
            // app must not be null here because its EventAgent is read directly. A cast that does
            // not match leaves that member null.
            EventEmitter = app.EventAgent as IEventEmitter<Event>;
            EventListener = app.EventAgent as IEventListener<Event>;
        }

        //Events

        /// <summary>
        /// Abstracted method, should be overridden by user to react while the control is loading.
        /// </summary>
        public virtual void ExecuteOnLoading()
        {
        }

        /// <summary>
        /// Abstracted method, should be overridden by user to react to a window.loaded event.
        /// </summary>
        public virtual void ExecuteOnLoaded()
        {
        }

        /// <summary>
        /// Abstracted method, should react to an event raised by the event agent.
        /// </summary>
        /// <param name="sender">Object that triggered the event.</param>
        /// <param name="incomingEvent">The event raised.</param>
        public virtual void ExecuteOnListening(object sender, Event incomingEvent)
        {
        }

        /// <summary>
        /// Gets the DataContext of the UserControl.
        /// </summary>
        /// <returns></returns>
        public object GetDataContext()
        {
            return DataContext;
        }

        /// <summary>
        /// Set the DataContext of the UserControl.
        /// </summary>
        public void SetDataContext(object newDataContextObj)
        {
            // Null is ignored, so the current DataContext is kept.
            if (newDataContextObj != null)
            {
                DataContext = newDataContextObj;
            }
        }

        /// <summary>
        /// Set the Width and Height.
        /// </summary>
        /// <param name="width">The possible "new" width of the UserControl.</param>
        /// <param name="height">The possible "new" height of the UserControl.</param>
        public void SetWidthAndHeight(double? width, double? height)
        {
            // A null argument leaves that dimension unchanged. For example,
            // SetWidthAndHeight(null, 200) changes only Height.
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
        /// <param name="minWidth">The possible "new" minimum width of the UserControl.</param>
        /// <param name="minHeight">The possible "new" minimum height of the UserControl.</param>
        public void SetMinWidthAndMinHeight(double? minWidth, double? minHeight)
        {
            // A null argument leaves that minimum unchanged.
            if (minWidth.HasValue)
            {
                MinWidth = minWidth.Value;
            }
            if (minHeight.HasValue)
            {
                MinHeight = minHeight.Value;
            }
        }

        //Styles

        /// <summary>
        /// Apply the style of a menu item to a drop down button.
        /// </summary>
        /// <param name="menuItemTag">Tag of the given menu item.</param>
        /// <param name="dropDownButtonTag">Tag of the given drop down button.</param>
        public void ApplyMenuItemTemplateToDropDownButton(string menuItemTag, string dropDownButtonTag)
        {
            var meuItems = this.GetInstancedChildrenOfType<DropDownButton>();
            if (meuItems?.Count > 0)
            {
                // Only buttons whose Tag is a string equal to dropDownButtonTag match, and every
                // match is updated.
                var ddBtns = meuItems.Where(b => b?.Tag as string is string tag && tag == dropDownButtonTag);
                if (ddBtns != null && ddBtns.Count() > 0)
                {
                    foreach (var ddBtn in ddBtns)
                    {
                        MenuItem matchingItem = null;
                        // A drop-down button with no menu or an empty menu is skipped rather than
                        // searched.
                        if (ddBtn.Menu?.Items?.Count > 0)
                        {
                            foreach (var item in ddBtn.Menu.Items)
                            {
                                // The first matching menu item wins, and later items with the same
                                // tag are ignored.
                                if (item is MenuItem mi && mi.Tag as string is string tag && tag == menuItemTag)
                                {
                                    matchingItem = mi;
                                    break;
                                }
                            }
                        }

                        if (matchingItem != null)
                        {
                            // Only a VectorButton icon is copied. Otherwise the button keeps its
                            // current vector and tooltip.
                            var vBtn = matchingItem.Icon as VectorButton;
                            if (vBtn != null)
                            {
                                ddBtn.MainVector = vBtn.MainVector;
                                ddBtn.ToolTip = matchingItem.ToolTip;
                            }
                        }
                    }
                }
            }
        }

        //UI:

        /// <summary>
        /// Sets the input focus on the main parent grid, if there is one.
        /// </summary>
        public void SetFocusOnMainElement()
        {
            // Only an element named "ParentGrid" that is a Grid gets focus. Otherwise nothing
            // happens.
            if (FindName("ParentGrid") is Grid grid)
            {
                grid.Focus();
                // Focus sets logical focus and Keyboard.Focus moves keyboard focus; both take
                // effect only if the grid is focusable.
                Keyboard.Focus(grid);
            }
        }

        // ##  UI Control Events

        #region Controls Events

        public virtual void Control_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        #endregion Controls Events

        /// <summary>
        /// These explicit IView members forward to the control's own sizing properties.
        /// </summary>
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

        object IView.FindName(string uIElement)
        {
            return FindName(uIElement);
        }
    }
}
