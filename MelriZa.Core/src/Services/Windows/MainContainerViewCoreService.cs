/*
 * Drives a main container, which is either a page or a window, through its chain of main user
 * controls. LoadMainControl does the switch. It detaches the current control's listener and flags,
 * picks size settings, installs the target, then subscribes, marks it current and runs its loading
 * step. LoadControlAndShow and the two slide methods go through LoadMainControl. Previous and next
 * controls are read from the current control, and sliding goes through the same path with a
 * direction.
 */
using System;

using MelriZa.Abstractions.Interfaces.Services;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Pages;
using MelriZa.Abstractions.Interfaces.UI.Windows;
using MelriZa.Enums;
using MelriZa.Extensions;
using MelriZa.Model.Dtos.Settings;
using MelriZa.Utils;

namespace MelriZa.Services.Windows
{
    /// <summary>
    /// Implementation of an IMainViewCoreService
    /// Contains all handling for a main window 
    /// </summary>
    public class MainContainerViewCoreService : IMainViewCoreService
    {
        private readonly IMainContainerView mainContainerView;

        public MainContainerViewCoreService(IMainContainerView mainWindow)
        {
            mainContainerView = mainWindow;
        }

        /// <summary>
        /// See <i>IMainViewCoreService</i> for reference.
        /// </summary>
        public void SetInitialValues()
        {
            // The current control and its previous and next neighbours each get initial values,
            // and any missing link along the way is skipped.
            mainContainerView.Data?.CurrentMainControl?.GetService()?.SetInitialValues();
            mainContainerView.Data?.CurrentMainControl?.PreviousMainControl?.GetService()?.SetInitialValues();
            mainContainerView.Data?.CurrentMainControl?.NextMainControl?.GetService()?.SetInitialValues();
        }

        /// <summary>
        /// See <i>IMainViewCoreService</i> for reference.
        /// </summary>
        public void LoadControlAndShow(IMainUserControl mainControl)
        {
            // The control is loaded before collections are set and before the view is shown.
            LoadMainControl(mainControl);

            // Collections are set without refresh only when the state manager reports MustRefresh
            // as false.
            if (mainContainerView.App.StateManager.MustRefresh == false)
            {
                mainControl.GetService()?.SetCollections(false);
            }

            // The page check comes first, and a view that is neither a page nor a window is loaded
            // but not shown.
            if (mainContainerView is IMainPage page)
            {
                page.Show();
            }
            else if (mainContainerView is IMainWindow window)
            {
                window.Show();
            }
        }

        /// <summary>
        /// See <i>IMainViewCoreService</i> for reference.
        /// </summary>
        public void LoadMainControl(IMainUserControl targetMainControl, Direction slidingOrientation = Direction.None)
        {
            if (targetMainControl == null)
            {
                // A null target leaves the current control and the container unchanged.
                return;
            }

            // gets last window's settings, if any
            ViewSettings viewSettings = mainContainerView.Data.CurrentMainControl != null ? targetMainControl.DefaultWindowSettings : mainContainerView.App.StateManager.Definitions?.LastViewSettings ?? targetMainControl.DefaultWindowSettings;

            // The outgoing control is marked not current, FeatureChanging is published, and its
            // listener is removed before the reference is replaced, so only the new control stays
            // subscribed.
            if (mainContainerView.Data.CurrentMainControl != default(IMainUserControl))
            {
                mainContainerView.Data.CurrentMainControl.IsCurrent = false;
                mainContainerView.EventEmitter?.Pub(Event.FeatureChanging);

                mainContainerView.Data.CurrentMainControl.EventListener?.UnSub(mainContainerView.Data.CurrentMainControl.ExecuteOnListening);
            }

            // For example, a title of "Walls" is shown as "WALLS".
            mainContainerView.Title = targetMainControl.Title.ToUpper();

            // sets the size settings only for windows
            if (mainContainerView is IMainWindow && viewSettings != default(ViewSettings) && viewSettings.WindowWidth >= targetMainControl.DefaultWindowSettings.MinWindowWidth && viewSettings.WindowHeight >= targetMainControl.DefaultWindowSettings.MinWindowHeight)
            {
                // Saved sizes below the target's minimum are ignored; with 800x600 saved and a
                // 900x500 minimum, the width check fails and the size is kept.
                mainContainerView.SetWidthAndHeight(viewSettings.WindowWidth, viewSettings.WindowHeight);
            }

            mainContainerView.Data.CurrentMainControl = targetMainControl;

            // sets container min width and height for windows only
            if (mainContainerView is IMainWindow && targetMainControl.DefaultWindowSettings?.MinWindowWidth > 0 && targetMainControl.DefaultWindowSettings?.MinWindowHeight > 0)
            {
                // The minimum is applied only when both values are positive, so a zero in either
                // leaves the previous minimum in force.
                mainContainerView.SetMinWidthAndMinHeight(targetMainControl.DefaultWindowSettings.MinWindowWidth, targetMainControl.DefaultWindowSettings.MinWindowHeight);
            }

            // Sets visual after UI updates
            mainContainerView.SetMainControl(slidingOrientation, mainContainerView.Data.CurrentMainControl);
            // The listener is subscribed only after the control is set visually, and loading runs
            // last, once it is current.
            mainContainerView.Data.CurrentMainControl.EventListener?.Sub(mainContainerView.Data.CurrentMainControl.ExecuteOnListening);
            mainContainerView.Data.CurrentMainControl.IsCurrent = true;

            mainContainerView.Data.CurrentMainControl.ExecuteOnLoading();
        }

        /// <summary>
        /// See <i>IMainViewCoreService</i> for reference.
        /// </summary>
        public void SlideToPreviousMainControl()
        {
            if (mainContainerView.Data?.CurrentMainControl?.PreviousMainControl != default(IMainUserControl))
            {
                // Going back uses Direction.Right, and nothing happens when there is no previous
                // control.
                LoadMainControl(mainContainerView.Data.CurrentMainControl.PreviousMainControl, Direction.Right);
            }
        }

        /// <summary>
        /// See <i>IMainViewCoreService</i> for reference.
        /// </summary>
        public void SlideToNextMainControl()
        {
            if (mainContainerView.Data?.CurrentMainControl?.NextMainControl != default(IMainUserControl))
            {
                // Going forward uses Direction.Left, and nothing happens when there is no next
                // control.
                LoadMainControl(mainContainerView.Data.CurrentMainControl.NextMainControl, Direction.Left);
            }
        }
    }
}
