/*
 * Hosts the dockable main page, which holds a menu area and a main content area that slides
 * between user controls. The constructor wires app, data and service in order. It then loads the
 * default menu, which uses this page as its container. The page registers itself as the
 * application's main page when loaded or entered by the mouse. Pane visibility goes through the
 * DockablePane given to SetDockablePane.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Microsoft.CodeAnalysis;
using PropertyChanged;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Pages;
using MelriZa.Constants;
using MelriZa.CustomControls.Pages;
using MelriZa.Enums;
using MelriZa.Extensions;
using MelriZa.Model.Dtos.UI;
using MelriZa.Services.Windows;
using MelriZa.Views.Menus;

namespace MelriZa.Views.Pages
{
    [AddINotifyPropertyChangedInterface]
    public partial class MainPageView : TLPage, IDockablePaneProvider, IMainPage, IMainContainerView
    {
        private DockablePane? dockablePane;

        /// <summary>
        /// App is assigned before InitializeBaseDependencies and SetResources, which receive or may
        /// read it. Service gets this page after Data exists.
        /// </summary>
        public MainPageView(IApp app)
        {
            App = app;
            InitializeBaseDependencies();
            Data = new MainContainerViewData();
            Service = new MainContainerViewCoreService(this);
            SetResources(app);
            InitializeComponent();
            // The menu gets the page itself as container, while the page binds to Data. Menu
            // bindings and page bindings resolve against different objects.
            MenuControl.Content = new DefaultMenuView(this);
            DataContext = Data;
        }

        public void SetDockablePane(DockablePane dockablePane)
        {
            this.dockablePane = dockablePane;
        }

        public bool IsRegistered()
        {
            // Until SetDockablePane is called, the pane is null and a null Id is passed on.
            return DockablePane.PaneIsRegistered(dockablePane?.Id);
        }

        /// <summary>
        /// A null message keeps the previous overlay text but still makes the overlay visible.
        /// Nothing happens while Data is null.
        /// </summary>
        public void ShowOverlayMessage(string? message)
        {
            if (Data is not null)
            {
                if (message is not null)
                {
                    Data.OverlayMessage = message;
                }
                OverlayTextBlock.Visibility = Visibility.Visible;
            }
        }

        public void HideOverlayMessage()
        {
            if (Data is not null)
            {
                // Hidden, unlike Collapsed, keeps the overlay's layout space reserved.
                OverlayTextBlock.Visibility = Visibility.Hidden;
            }
        }

        public bool IsShown()
        {
            // Reports false when no pane has been set.
            return dockablePane?.IsShown() ?? false;
        }

        public void Show()
        {
            // The current main control is reset to its initial state before the pane is shown.
            // Each reopening therefore starts fresh.
            Data?.CurrentMainControl?.GetService()?.ResetToInitialState();
            dockablePane?.Show();
        }

        public void Hide()
        {
            dockablePane?.Hide();
        }

        public void SetupDockablePane(DockablePaneProviderData data)
        {
            data.FrameworkElement = this;
            data.VisibleByDefault = false;
            // The pane starts hidden, with a minimum size of 420 by 420, tabbed behind the Project
            // Browser.
            data.InitialState = new DockablePaneState
            {
                MinimumHeight = 420,
                MinimumWidth = 420,
                DockPosition = DockPosition.Tabbed,
                TabBehind = DockablePanes.BuiltInDockablePanes.ProjectBrowser,
            };
            data.VisibleByDefault = false;
        }

        public override void SetResources(IApp? app = null)
        {
            base.SetResources(app);

            (MenuControl?.Content as IMenuUserControl)?.SetResources(app);
            // Besides the current main control, its previous and next neighbours are also updated,
            // so a slide to either one shows matching resources.
            Data?.CurrentMainControl?.SetResources(app);
            Data?.CurrentMainControl?.PreviousMainControl?.SetResources(app);
            Data?.CurrentMainControl?.NextMainControl?.SetResources(app);
        }

        public override void Disable()
        {
            // Only the main content area is disabled; the menu control's state is not changed
            // here.
            MainControl.IsEnabled = false;
        }

        public override void Enable()
        {
            MainControl.IsEnabled = true;
        }

        public void SetMainControl(
            Direction slidingOrientation,
            IMainUserControl mainControl)
        {
            // Each sliding direction maps to its matching slide call. Any other Direction value
            // goes through SimplyLoad, which loads the control without a direction.
            switch (slidingOrientation)
            {
                case Direction.Left:
                    MainControl.SlideLeft(mainControl);
                    break;

                case Direction.Right:
                    MainControl.SlideRight(mainControl);
                    break;

                case Direction.Down:
                    MainControl.SlideDown(mainControl);
                    break;

                case Direction.Up:
                    MainControl.SlideUp(mainControl);
                    break;

                default:
                    MainControl.SimplyLoad(mainControl);
                    break;
            }
        }

        protected override void PageBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (App?.StateManager is not null)
            {
                // The page registers itself as the state manager's main page once loaded.
                App.StateManager.MainPage = this;
            }
        }

        protected override void PageBase_MouseEnter(object sender, MouseEventArgs e)
        {
            if (App?.StateManager is not null)
            {
                App.StateManager.MainPage = this;

                // The page registers again on every mouse entry. If another part has set
                // MustRefresh, the current control reloads its collections with refresh false. The
                // flag is then cleared, so one request causes one reload.
                if (App.StateManager.MustRefresh)
                {
                    Data?.CurrentMainControl?.GetService()?.SetCollections(refresh: false);
                    App.StateManager.MustRefresh = false;
                }
            }
        }

        protected override void PageBase_Closed(object sender, EventArgs e)
        {
            // The close notice is published and the current control's listener removed before the
            // application is disposed.
            EventEmitter?.Pub(Event.SubWindowClosed);
            Data?.CurrentMainControl?.EventListener?.UnSub(Data.CurrentMainControl.ExecuteOnListening);
            App?.DisposeApplication();
        }

        private void SlideToPreviousMainControlButton_Click(object sender, RoutedEventArgs e)
        {
            Service.SlideToPreviousMainControl();
        }

        private void SlideToNextMainControlButton_Click(object sender, RoutedEventArgs e)
        {
            Service.SlideToNextMainControl();
        }

        private void LorvovelButton_Click(object sender, RoutedEventArgs e)
        {
            App.LaunchAbout();
        }

        private void MainPage_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The base handling runs first. The event is then forwarded only when the current main
            // control derives from MainUserControlBase.
            base.OnPreviewKeyDown(e);
            (Data?.CurrentMainControl as MainUserControlBase)?.Control_PreviewKeyDown(sender, e);
        }
    }
}
