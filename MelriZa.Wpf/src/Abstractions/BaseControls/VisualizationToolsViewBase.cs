/*
 * Gives views built around list controls a shared set of visualization commands. Each button
 * handler gathers the checked ids from every list control of the list owner and passes them to the
 * app's visualization service. Reset empties every list and resets the view. When the list owner
 * is also the main user control, Reset first disables the main container and marks the main window
 * closed, then restores both afterwards.
 */
using System.Windows;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Services.Host;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using System.Linq;

namespace MelriZa.Abstractions.BaseControls
{
    /// <summary>
    /// Base class with default functionality of <see cref="VisualizationTools"/> buttons
    /// </summary>
    /// <remarks>
    /// Designed as base function for UI based in MelriZa.Wpf.Controls.VisualizationTools
    /// </remarks>
    public abstract class VisualizationToolsViewBase : UserControlBase
    {
        /// <summary>
        /// Source of the list controls whose checked ids the buttons act on.
        /// </summary>
        private readonly IListOwnerView listOwner;
        private readonly IVisualizationService visualization;

        /// <summary>
        /// Instance default <see cref="VisualizationToolsViewBase"/> Functionalities
        /// </summary>
        /// <param name="app">Represent abstract object parent to the App</param>
        /// <param name="listOwner">View containing instances of <see cref="IListControl"/></param>
        public VisualizationToolsViewBase(IApp app, IListOwnerView listOwner)
        {
            this.listOwner = listOwner;
            // app must not be null; its VisualizationService is read once here and kept for the
            // control's lifetime.
            this.visualization = app.VisualizationService;
        }

        #region Public methods/functions

        public void Reset()
        {
            // Stays null unless the list owner is an IMainUserControl with a state manager; it
            // decides whether the container is re-enabled at the end.
            IMainUserControl window = null;
            {
                if (listOwner is IMainUserControl mainUserControl)
                {
                    if (mainUserControl.App?.StateManager != null)
                    {
                        window = mainUserControl;
                        window.App.StateManager.DisableMainContainer();
                        window.App.StateManager.IsMainWindowOpen = false;
                        // The main control's service is returned to its initial values before any
                        // list is emptied.
                        mainUserControl.GetService().SetInitialValues();
                    }
                }
            }
            // Every list control's service empties its list with fireUpdate set; a control with no
            // service is skipped.
            foreach (IListControl listControl in listOwner.GetListControls())
                listControl.GetService()?.EmptyList(fireUpdate: true);
            
            visualization.RequestResetView();

            // Runs only when the first block disabled the container, restoring the open flag and
            // the container in reverse order.
            if (window != null)
            {
                if (window?.App?.StateManager != null)
                {
                    window.App.StateManager.IsMainWindowOpen = true;
                    window.App.StateManager.EnableMainContainer();
                }
            }
        }

        #endregion

        #region UIElement's Event methodes

        #region Buttons Click
        protected void IsolateButton_Click(object sender, RoutedEventArgs e)
        {
            // SelectMany flattens the checked ids of all list controls into one sequence; lists
            // with checked ids {1, 2} and {5} send 1, 2, 5.
            visualization.RequestIsolateElements(listOwner.GetListControls().SelectMany(c => c.GetData().CheckedListedIds));
        }
        /// <summary>
        /// Hide, unhide and show gather ids the same way as isolate, each with its own request.
        /// </summary>
        protected void HideButton_Click(object sender, RoutedEventArgs e)
        {
            visualization.RequestHideElements(listOwner.GetListControls().SelectMany(c => c.GetData().CheckedListedIds));
        }
        protected void UnhideButton_Click(object sender, RoutedEventArgs e)
        {
            visualization.RequestUnhideElements(listOwner.GetListControls().SelectMany(c => c.GetData().CheckedListedIds));
        }
        protected void ShowButton_Click(object sender, RoutedEventArgs e)
        {
            visualization.RequestShowElements(listOwner.GetListControls().SelectMany(c => c.GetData().CheckedListedIds));
        }
        protected void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            // Full reset of lists and view, unlike ResetViewButton_Click, which only resets the
            // view.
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
        #endregion

        #endregion
    }
}
