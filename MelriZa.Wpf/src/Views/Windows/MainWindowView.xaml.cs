/*
 * The application's main window builds its data and core service, applies resources, binds Data as
 * the DataContext and registers with the host parent window. It passes slide requests to
 * MainControl and installs the default menu from its template once loaded. It also keeps
 * App.StateManager told whether it is open and current. Closing asks for confirmation unless
 * ForceClose is set. Once closed, it unsubscribes the current control's listener and disposes the
 * application.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelriZa.Abstractions.BaseControls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI;
using MelriZa.Abstractions.Interfaces.UI.Controls;
using MelriZa.Abstractions.Interfaces.UI.Windows;
using MelriZa.CustomControls.Windows;
using MelriZa.Enums;
using MelriZa.Extensions;
using MelriZa.Model.Dtos.UI;
using MelriZa.Resources.Strings;
using MelriZa.Services.Windows;
using MelriZa.Utils;
using MelriZa.Views.Menus;
using Application = System.Windows.Application;

namespace MelriZa.Views.Windows;

public partial class MainWindowView: TLFullWindow, IMainWindow
{
    /// <summary>
    /// Assigned only by SetMenuControl after Loaded, so until then it is null and SetResources
    /// skips the menu.
    /// </summary>
    private ContentControl menuControl;

    public MainContainerViewData Data { get; }
    public MainContainerViewCoreService Service { get; }

    /// <summary>
    /// These explicit interface members map IWindow and IView onto the window's own WPF properties.
    /// </summary>
    bool IWindow.IsActive => IsActive;
    bool IWindow.Topmost
    {
        get => Topmost;
        set => Topmost = value;
    }

    string IView.Title { get => Title; set => Title = value; }
    double IView.Height { get => Height; set => Height = value; }
    double IView.Width { get => Width; set => Width = value; }
    double IView.MinWidth { get => MinWidth; set => MinWidth = value; }
    double IView.MinHeight { get => MinHeight; set => MinHeight = value; }
    object IView.FindName(string uIElement) => FindName(uIElement);
    /// <summary>
    /// When true, WindowBase_Closing skips the exit confirmation dialog.
    /// </summary>
    public bool ForceClose { get; set; }

    public MainWindowView(IApp app)
    {
        // App is set before base dependencies and resources are initialised.
        App = app;
        InitializeBaseDependencies();
        Data = new MainContainerViewData();
        Service = new MainContainerViewCoreService(this);
        SetResources(app);
        InitializeComponent();
        // DataContext is assigned after InitializeComponent, so the markup's bindings resolve
        // against Data.
        DataContext = Data;
        HostParentWindow.SetHostAsParent(this);
    }
    
    /// <summary>
    /// The null checks let this run before Data, the current control or the menu exist. It then
    /// passes resources on to the menu content and to the current, previous and next main controls.
    /// </summary>
    public override void SetResources(IApp app = null)
    {
        base.SetResources(app);
        (menuControl?.Content as IMenuUserControl)?.SetResources(app);
        Data?.CurrentMainControl?.SetResources(app);
        Data?.CurrentMainControl?.PreviousMainControl?.SetResources(app);
        Data?.CurrentMainControl?.NextMainControl?.SetResources(app);
    }

    public override void Disable()
    {
        MainControl.IsEnabled = false;
    }

    public override void Enable()
    {
        MainControl.IsEnabled = true;
    }

    public void SetMainControl(Direction slidingOrientation, IMainUserControl mainControl)
    {
        // Any Direction other than the four listed loads the control without a slide.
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

    private void SetMenuControl()
    {
        // If the applied template has no ContentControl named MenuControl, this returns and
        // menuControl stays null.
        if (Template.FindName("MenuControl", this) is not ContentControl menuCtrl) return;

        menuControl = menuCtrl;
        menuControl.Content = new DefaultMenuView(this);
    }

    protected override void WindowBase_MouseEnter(object sender, MouseEventArgs e)
    {
        // Hovering marks this window as the state manager's main window. A pending MustRefresh
        // reloads the current control's collections once and then clears the flag.
        if (App?.StateManager is not null)
        {
            App.StateManager.MainWindow = this;
            App.StateManager.IsMainWindowOpen = true;

            if (App.StateManager.MustRefresh)
            {
                Data?.CurrentMainControl?.GetService()?.SetCollections();
                App.StateManager.MustRefresh = false;
            }
        }
    }

    protected override void WindowBase_Closing(object sender, CancelEventArgs e)
    {
        // CollectionChanged is published even when the close is cancelled below.
        EventEmitter?.Pub(Event.CollectionChanged);

        if (!ForceClose)
        {
            // Any answer other than Yes, including a null result when DialogLauncher is missing,
            // cancels the close.
            if (App?.DialogLauncher?.ShowYesNoDialog(MessageStrings.Exit, DialogType.Default) is not DialogResponse.Yes)
            {
                e.Cancel = true;
                return;
            }
        }

        // Reached only when the close goes ahead.
        HostParentWindow.BringHostBack(this);
    }

    protected override void WindowBase_Closed(object sender, EventArgs e)
    {
        EventEmitter?.Pub(Event.Closed);

        // The current control's listener is removed so it stops receiving events after the window
        // closes.
        Data?.CurrentMainControl?.EventListener?.UnSub(Data.CurrentMainControl.ExecuteOnListening);

        if (App?.StateManager is not null)
        {
            App.StateManager.IsMainWindowOpen = false;
        }

        App?.DisposeApplication();
    }

    protected override void WindowBase_Loaded(object sender, RoutedEventArgs e)
    {
        base.WindowBase_Loaded(sender, e);
        // Open from the first showing until WindowBase_Closed, so a second ribbon click reuses this window.
        if (App?.StateManager is not null) App.StateManager.IsMainWindowOpen = true;
        // The menu is installed here because Template.FindName needs the template to be applied,
        // which is not yet the case in the constructor.
        SetMenuControl();
    }

    private void SlideToPreviousMainControlButton_Click(object sender, RoutedEventArgs e)
    {
        // Navigation between main controls belongs to Service, which holds this window.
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

    private void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Base preview-key handling runs first. The key then goes to the current control, but only
        // if that control derives from MainUserControlBase.
        base.OnPreviewKeyDown(e);

        (Data?.CurrentMainControl as MainUserControlBase)?.Control_PreviewKeyDown(sender, e);
    }
}
