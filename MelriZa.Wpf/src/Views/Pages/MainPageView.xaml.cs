/*
 * Hosts the main page as a Revit dockable pane and manages the control shown inside it. The
 * constructor creates a MainContainerViewData as the binding context and a
 * MainContainerViewCoreService that handles previous/next navigation, then places the default
 * menu. Revit reads the pane settings through SetupDockablePane, and until SetDockablePane
 * supplies the pane, Show and Hide do nothing and IsShown returns false. Loading or hovering over
 * the page makes it the state manager's main page, and closing it shuts the application down.
 */
using Autodesk.Revit.UI;
using System;
using System.Windows;
using System.Windows.Input;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.UI.Pages;
using MelriZa.Extensions;
using MelriZa.Model;
using MelriZa.Model.Dtos.UI;
using MelriZa.Services.Windows;
using MelriZa.Views.Menus;

namespace MelriZa.Views.Pages;

/// <summary>
/// Interação lógica para MainPageView.xaml.
/// </summary>
public partial class MainPageView : CustomControls.Pages.TLPage, IDockablePaneProvider, IMainPage
{
    #region Private Readonly fields

    /// <summary>
    /// Stays null until SetDockablePane is called, which is why every use of this field goes
    /// through a null-conditional.
    /// </summary>
    private DockablePane dockablePane;

    #endregion
    #region Public Ro properties

    public MainContainerViewData Data { get; }
    public MainContainerViewCoreService Service { get; }

    #endregion
    #region Public methods

    public MainPageView(IApp app)
    {
        // App is assigned first because the base dependencies and SetResources(app) below are set
        // up after it.
        App = app;
        InitializeBaseDependencies();
        Data = new();
        Service = new(this);
        SetResources(app);
        InitializeComponent();
        // MenuControl is a XAML element, so it can only receive content after InitializeComponent
        // has run.
        MenuControl.Content = new DefaultMenuView(this);
        DataContext = Data;
    }

    /// <summary>
    /// Atribui o painel de viewível do Revit.
    /// </summary>
    /// <param name="dockablePane">Painel de viewível do Revit.</param>
    public void SetDockablePane(DockablePane dockablePane)
    {
        this.dockablePane = dockablePane;
    }

    /// <summary>
    /// Checa se já foi registrado no Revit.
    /// </summary>
    /// <returns>Se já foi registrado.</returns>
    public bool IsRegistered() => DockablePane.PaneIsRegistered(dockablePane?.Id);

    /// <summary>
    /// Exibe a mensagem de overlay na página.
    /// </summary>
    /// <param name="message">Inseri ou substitui a mensagem a ser exibida como overlay na página.</param>
    public void ShowOverlayMessage(string message)
    {
        if (Data is not null)
        {
            // A null message leaves the previous overlay text in place and only makes it visible
            // again.
            if (message is not null)
                Data.OverlayMessage = message;

            OverlayTextBlock.Visibility = Visibility.Visible;
        }
    }

    /// <summary>
    /// Esconde a mensagem de overlay na página.
    /// </summary>
    public void HideOverlayMessage()
    {
        if (Data is not null)
            OverlayTextBlock.Visibility = Visibility.Hidden;
    }

    /// <summary>
    /// Checa se o painel de viewível está sendo exibido.
    /// </summary>
    public bool IsShown() => dockablePane?.IsShown() ?? false;

    /// <summary>
    /// Mostra o painel de viewível.
    /// </summary>
    public void Show()
    {
        // The current control is reset to its initial state before the pane appears, so reopening
        // the pane never shows leftover state.
        Data?.CurrentMainControl?.GetService()?.ResetToInitialState();
        dockablePane?.Show();
    }

    /// <summary>
    /// Fecha o painel de viewível do Revit.
    /// </summary>
    public void Hide() => dockablePane?.Hide();

    /// <summary>
    /// Configura os dados do painel de viewível atual.
    /// </summary>
    public void SetupDockablePane(DockablePaneProviderData data)
    {
        data.FrameworkElement = this;
        data.VisibleByDefault = false;
        // The pane opens at least 420 by 420 and is tabbed behind Revit's Project Browser.
        data.InitialState = new()
        {
            MinimumHeight = 420,
            MinimumWidth = 420,
            DockPosition = DockPosition.Tabbed,
            TabBehind = DockablePanes.BuiltInDockablePanes.ProjectBrowser
        };
        data.VisibleByDefault = false;
    }

    public override void SetResources(IApp app = default)
    {
        base.SetResources(app);

        (MenuControl?.Content as Abstractions.Interfaces.UI.Controls.IMenuUserControl)?.SetResources(app);

        Data?.CurrentMainControl?.SetResources(app);
        Data?.CurrentMainControl?.PreviousMainControl?.SetResources(app);
        Data?.CurrentMainControl?.NextMainControl?.SetResources(app);
    }

    public override void Disable()
    {
        // Only the main control area is disabled, so the menu and navigation buttons stay usable.
        MainControl.IsEnabled = false;
    }

    public override void Enable()
    {
        MainControl.IsEnabled = true;
    }

    public void SetMainControl(Enums.Direction slidingOrientation, Abstractions.Interfaces.UI.Controls.IMainUserControl mainControl)
    {
        switch (slidingOrientation)
        {
            case Enums.Direction.Left:
                MainControl.SlideLeft(mainControl);
                break;
            case Enums.Direction.Right:
                MainControl.SlideRight(mainControl);
                break;
            case Enums.Direction.Down:
                MainControl.SlideDown(mainControl);
                break;
            case Enums.Direction.Up:
                MainControl.SlideUp(mainControl);
                break;
            default:
                // Any direction without its own case, for example an unset value, loads the
                // control in place with no slide animation.
                MainControl.SimplyLoad(mainControl);
                break;
        }
    }
    #endregion
    #region Protected methods

    protected override void PageBase_Loaded(object sender, RoutedEventArgs e)
    {
        if (App?.StateManager is not null)
            App.StateManager.MainPage = this;
    }

    protected override void PageBase_MouseEnter(object sender, MouseEventArgs e)
    {
        if (App?.StateManager is not null)
        {
            App.StateManager.MainPage = this;
            // The refresh request is used up once: the collections are reloaded and the flag is
            // cleared, so later hovers do not reload them again.
            if (App.StateManager.MustRefresh)
            {
                Data?.CurrentMainControl?.GetService()?.SetCollections(false);
                App.StateManager.MustRefresh = false;
            }
        }
    }

    protected override void PageBase_Closed(object sender, EventArgs e)
    {
        // The disposal event is published first, and the listener is removed before the
        // application is disposed, so subscribers can still react while the app exists.
        EventEmitter?.Pub(Enums.Event.ApplicationDisposed);
        Data?.CurrentMainControl?.EventListener?.UnSub(Data.CurrentMainControl.ExecuteOnListening);
        App?.DisposeApplication();
    }

    #endregion
    #region Events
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
        base.OnPreviewKeyDown(e);
        ((Data?.CurrentMainControl as Abstractions.BaseControls.MainUserControlBase))?.Control_PreviewKeyDown(sender, e);
    }
    #endregion
}
