/*
 * Toolbar base control that relays button clicks to the application's visualization service,
 * sending the checked item IDs gathered from every list control of its list owner. Reset empties
 * those lists and resets the view; when the owner is an IMainUserControl with a state manager, the
 * main container is disabled around that work and re-enabled afterwards.
 */
using System.Linq;
using System.Windows;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Logic;
using MelriZa.CustomControls.Buttons;
using MelriZa.CustomControls.VectorGraphics;
using MelriZa.Extensions;
using MelriZa.Resources.Styles;
using MelriZa.Services;

namespace MelriZa.Abstractions.BaseControls
{
    public abstract partial class VisualizationToolsViewBase : UserControlBase
    {
        /// <summary>
        /// The app is dereferenced without a null check, so it must be non-null; only its
        /// VisualizationService is kept.
        /// </summary>
        public VisualizationToolsViewBase(IApp app, IListOwnerView listOwner) : base()
        {
            this.listOwner = listOwner;
            visualization = app.VisualizationService;
        }

        public void Reset()
        {
            IMainUserControl mainOwner = null;
            var coOwner = listOwner as IMainUserControl;
            if (coOwner != null)
            {
                // mainOwner is set only when a state manager exists, so the re-enable block below
                // runs only if this disable ran.
                if (coOwner.App?.StateManager != null)
                {
                    mainOwner = coOwner;
                    mainOwner.App.StateManager.DisableMainContainer();
                    mainOwner.App.StateManager.IsMainWindowOpen = false;

                    coOwner.GetService().SetInitialValues();
                }
            }

            var listControls = listOwner.GetListControls();
            foreach (var listControl in listControls)
            {
                // Lists whose service is null are skipped by the null-conditional call.
                listControl.GetService()?.EmptyList(true);
            }
            // The view is reset only after every list has been emptied.
            visualization.RequestResetView();

            if (mainOwner != null)
            {
                if (mainOwner?.App?.StateManager != null)
                {
                    // Restores state in reverse order: the open flag first, then the container.
                    mainOwner.App.StateManager.IsMainWindowOpen = true;
                    mainOwner.App.StateManager.EnableMainContainer();
                }
            }
        }

        protected void IsolateButton_Click(object sender, RoutedEventArgs e)
        {
            // SelectMany joins the checked IDs of all lists into one request; lists holding {1, 2}
            // and {3} send 1, 2, 3.
            visualization.RequestIsolateElements(listOwner.GetListControls().SelectMany(c => c.GetData().CheckedListedIds));
        }

        protected void HideButton_Click(object sender, RoutedEventArgs e)
        {
            visualization.RequestHideElements(listOwner.GetListControls().SelectMany(c => c.GetData().CheckedListedIds));
        }

        private void UnhideButton_Click(object sender, RoutedEventArgs e)
        {
            visualization.RequestUnhideElements(listOwner.GetListControls().SelectMany(c => c.GetData().CheckedListedIds));
        }

        protected void ShowButton_Click(object sender, RoutedEventArgs e)
        {
            visualization.RequestShowElements(listOwner.GetListControls().SelectMany(c => c.GetData().CheckedListedIds));
        }

        protected void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            Reset();
        }

        protected void ResetViewButton_Click(object sender, RoutedEventArgs e)
        {
            visualization.RequestResetView();
        }

        protected void ClearSelectionButton_Click(object sender, RoutedEventArgs e)
        {
            visualization.RequestClearSelection();
        }
    }
}
