/*
 * Keeps one stored view per requested type and puts features on screen, either in the main page or
 * in the main window. LoadFeature is the entry point: InitializeMainAndSecondaryControls reuses a
 * stored page feature or creates a new one. For a feature that is not current, it also links a new
 * filter view in front of it, unless the stored filter view already leads to that feature. The
 * view's MainContainerType then picks LoadFeatureInMainPage or LoadFeatureInMainWindow. Instances
 * is the shared state, read through GetInstance and replaced per type by AddInstance.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

using MelriZa.Enums;
using MelriZa.Model.Tree.Items;
using MelriZa.Abstractions.Interfaces.Application;

using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Pages;
using MelriZa.Abstractions.Interfaces.UI.Windows;
using MelriZa.Abstractions.Interfaces.UI.Features;

namespace MelriZa.Storage
{
    public class FeaturesStorage
    {
        private readonly IApp app;

        /// <summary>
        /// Entries are matched by runtime type, so one stored view can answer GetInstance for
        /// several interface types.
        /// </summary>
        public List<IMainUserControl> Instances { get; set; }

        public FeaturesStorage(IApp app)
        {
            this.app = app;

            Instances = new List<IMainUserControl>();
        }

        /// <summary>
        /// Returns the first stored view that is a T, or null; with an interface T the earliest
        /// matching implementation wins.
        /// </summary>
        public T GetInstance<T>() where T : class, IMainUserControl
        {
            return Instances.FirstOrDefault(i => i is T) as T;
        }

        /// <summary>
        /// Removes only the first stored view that is a T, then appends the given one at the end.
        /// </summary>
        public void AddInstance<T>(T instance) where T : class, IMainUserControl
        {
            IMainUserControl existingIInstance = Instances.FirstOrDefault(i => i is T);

            if (existingIInstance != null)
            {
                Instances.Remove(existingIInstance);
            }

            Instances.Add(instance);
        }

        public async Task<bool> LoadFeature<T>(Direction slidingOrientation = Direction.None, bool setInitialValuesIfNotCurrent = false) where T : class, IMainUserControl
        {
            T view = InitializeMainAndSecondaryControls<T>(out bool isExisting) as T;
            if (view.MainContainerType == MainContainerType.Page) await LoadFeatureInMainPage<T>(view, isExisting, setInitialValuesIfNotCurrent, slidingOrientation);
            else await LoadFeatureInMainWindow<T>(view, isExisting, slidingOrientation);

            return true;
        }

        private Task<bool> LoadFeatureInMainPage<T>(IMainUserControl mainControl, bool isExisting, bool setInitialValuesIfNotCurrent = false, Direction slidingOrientation = Direction.None) where T : class, IMainUserControl
        {
            IMainPage mainPage = app?.StateManager?.MainPage;
            // A null page counts as not shown, because the null-conditional result is null and ??
            // turns it into true.
            if (!(mainPage?.IsShown()) ?? true)
            {
                bool isMainControlCurrent = mainControl.IsCurrent;

                // A new view, or one that is not current, is loaded as the page opens; an existing
                // current view only needs the page shown again, and then its collections are set
                // with true.
                if (!isExisting || !isMainControlCurrent)
                {
                    mainPage?.Service?.LoadControlAndShow(mainControl);
                }
                else
                {
                    mainPage?.Show();
                }

                if (isExisting && isMainControlCurrent)
                {
                    mainPage.Data?.CurrentMainControl?.GetService()?.SetCollections(true);
                }
            }
            else if (mainPage != null && mainPage.IsRegistered())
            {
                // The page is already open here. A new view is loaded with no slide direction, and
                // an existing view that is not current is swapped in with the requested direction.
                // Any other case, such as asking again for the view already current, hides the
                // page.
                if (!isExisting)
                {
                    mainPage?.Service?.LoadMainControl(mainControl, Direction.None);
                }
                else if (isExisting && mainControl != null && !mainControl.IsCurrent)
                {
                    IFilterView<ElementItem> filterView = GetInstance<IFilterView<ElementItem>>();
                    // Resets the previous view's initial values, except when the target is the
                    // filter view itself or the current filter view already leads to the target.
                    if (mainControl != filterView && (filterView == null || !filterView.IsCurrent || filterView?.NextMainControl != mainControl)) mainControl.PreviousMainControl?.GetService()?.SetInitialValues();
                    if (setInitialValuesIfNotCurrent) mainControl.GetService()?.SetInitialValues();

                    mainPage.Service.LoadMainControl(mainControl, slidingOrientation);
                    mainPage.Data?.CurrentMainControl?.GetService()?.SetCollections(false);
                }
                else mainPage?.Hide();
            }

            return Task.FromResult(true);
        }

        private Task<bool> LoadFeatureInMainWindow<T>(IMainUserControl mainControl, bool isExisting, Direction slidingOrientation = Direction.None) where T : class, IMainUserControl
        {
            // A new main window comes from the view initializer whenever the state manager does
            // not report one open.
            if (app?.StateManager?.IsMainWindowOpen != true)
            {
                app.StateManager.MainWindow = app.ViewInitializer.InitializeWindow<IMainWindow>();
            }

            IMainWindow mainWindow = app?.StateManager?.MainWindow;
            if (!isExisting)
            {
                mainWindow?.Service?.LoadControlAndShow(mainControl);
            }
            else
            {
                mainWindow?.Service?.LoadMainControl(mainControl, slidingOrientation);
            }

            return Task.FromResult(true);
        }

        /// <summary>
        /// Only page features are reused and flagged as existing; any other type gets a fresh
        /// instance from the view initializer, which is not added to Instances here.
        /// </summary>
        private IMainUserControl InitializeMainAndSecondaryControls<T>(out bool isExisting) where T : class, IMainUserControl
        {
            isExisting = false;

            T newFeature = GetInstance<T>();
            if (newFeature != null && newFeature?.MainContainerType == MainContainerType.Page)
            {
                isExisting = true;
            }
            else
            {
                newFeature = app.ViewInitializer.InitializeFeature<T>();
            }

            if (typeof(T) != typeof(IFilterView<ElementItem>))
            {
                if (!newFeature.IsCurrent)
                {
                    IFilterView<ElementItem> filterView = GetInstance<IFilterView<ElementItem>>();
                    // The link is set both ways before the new filter view replaces the stored
                    // one, so the next call for this feature finds it as NextMainControl.
                    if (filterView == null || filterView?.NextMainControl != newFeature)
                    {
                        filterView = app.ViewInitializer.InitializeFeature<IFilterView<ElementItem>>();
                        newFeature.SetAsPrevious(filterView, true);
                        filterView.SetAsNext(newFeature, true);
                        AddInstance<IFilterView<ElementItem>>(filterView);
                    }
                }
            }

            return newFeature;
        }
    }
}
