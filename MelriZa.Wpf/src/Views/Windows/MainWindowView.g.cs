#pragma warning disable 1591

namespace MelriZa.Views.Windows {
    
    
    /// <summary>
    /// MainWindowView
    /// </summary>
    public class MainWindowView : MelriZa.CustomControls.Windows.TLFullWindow, MelriZa.Abstractions.Interfaces.UI.Windows.IMainWindow, MelriZa.Abstractions.Interfaces.UI.Windows.IWindow, MelriZa.Abstractions.Interfaces.UI.IView, MelriZa.Abstractions.Interfaces.UI.IMainContainerView, System.Windows.Markup.IComponentConnector {
        
        private System.Windows.Controls.ContentControl menuControl;

        internal MelriZa.CustomControls.Buttons.VectorButton LorvovelButton;
        
        internal MelriZa.Views.Tools.SliderControl MainControl;

        private bool _contentLoaded;

        public MelriZa.Model.Dtos.UI.MainContainerViewData Data { get; }

        public MelriZa.Services.Windows.MainContainerViewCoreService Service { get; }

        public bool ForceClose { get; set; }

        public MainWindowView(MelriZa.Abstractions.Interfaces.Application.IApp app) {
            this.App = app;
            this.InitializeBaseDependencies();
            this.Data = new MelriZa.Model.Dtos.UI.MainContainerViewData();
            this.Service = new MelriZa.Services.Windows.MainContainerViewCoreService(this);
            this.SetResources(app);
            this.InitializeComponent();

            this.DataContext = Data;
            MelriZa.Utils.HostParentWindow.SetHostAsParent(this);
        }

        public override void SetResources(MelriZa.Abstractions.Interfaces.Application.IApp app = null) {
            base.SetResources(app);
            (this.menuControl?.Content as MelriZa.Abstractions.Interfaces.UI.Controls.IMenuUserControl)?.SetResources(app);
            this.Data?.CurrentMainControl?.SetResources(app);
            this.Data?.CurrentMainControl?.PreviousMainControl?.SetResources(app);
            this.Data?.CurrentMainControl?.NextMainControl?.SetResources(app);
        }

        public override void Disable() {
            this.MainControl.IsEnabled = false;
        }

        public override void Enable() {
            this.MainControl.IsEnabled = true;
        }

        /// <summary>
        /// A function sets the main control in the mainwindow.
        /// </summary>
        public void SetMainControl(MelriZa.Enums.Direction slidingOrientation, MelriZa.Abstractions.Interfaces.UI.Controls.IMainUserControl mainControl) {
            switch (slidingOrientation) {
                case MelriZa.Enums.Direction.Left: {
                    this.MainControl.SlideLeft(mainControl);
                    break;
                }
                case MelriZa.Enums.Direction.Right: {
                    this.MainControl.SlideRight(mainControl);
                    break;
                }
                case MelriZa.Enums.Direction.Down: {
                    this.MainControl.SlideDown(mainControl);
                    break;
                }
                case MelriZa.Enums.Direction.Up: {
                    this.MainControl.SlideUp(mainControl);
                    break;
                }
                default: {
                    this.MainControl.SimplyLoad(mainControl);
                    break;
                }
            }
        }

        private void SetMenuControl() {
            if (this.Template.FindName("MenuControl", this) is System.Windows.Controls.ContentControl menuControl) {
                this.menuControl = menuControl;
                this.menuControl.Content = new MelriZa.Views.Menus.DefaultMenuView(this);
            }
        }

        protected override void WindowBase_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
            if (this.App?.StateManager != null) {
                this.App.StateManager.MainWindow = this;
                this.App.StateManager.IsMainWindowOpen = true;

                if (this.App.StateManager.MustRefresh) {
                    this.Data?.CurrentMainControl?.GetService()?.SetCollections(false);
                    this.App.StateManager.MustRefresh = false;
                }
            }
        }

        protected override void WindowBase_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
            this.EventEmitter?.Pub(MelriZa.Enums.Event.OnMainWindowClosing);
            if (!this.ForceClose) {
                var dialogResponse = this.App?.DialogLauncher?.ShowYesNoDialog(MelriZa.Resources.Strings.MessageStrings.Exit, MelriZa.Enums.DialogType.Info);
                if (dialogResponse != MelriZa.Enums.DialogResponse.Yes) {
                    e.Cancel = true;
                    return;
                }
            }
            MelriZa.Utils.HostParentWindow.BringHostBack(this);
        }

        protected override void WindowBase_Closed(object sender, System.EventArgs e) {
            this.EventEmitter?.Pub(MelriZa.Enums.Event.OnMainWindowClosed);
            this.Data?.CurrentMainControl?.EventListener?.UnSub(this.Data.CurrentMainControl.ExecuteOnListening);
            if (this.App?.StateManager != null) {
                this.App.StateManager.IsMainWindowOpen = false;
            }
            this.App?.DisposeApplication();
        }

        protected override void WindowBase_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            base.WindowBase_Loaded(sender, e);
            this.SetMenuControl();
        }

        private void SlideToPreviousMainControlButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            this.Service.SlideToPreviousMainControl();
        }

        private void SlideToNextMainControlButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            this.Service.SlideToNextMainControl();
        }

        private void LorvovelButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            MelriZa.Extensions.AppExtensions.LaunchAbout(this.App);
        }

        private void MainWindow_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            base.OnPreviewKeyDown(e);
            (this.Data?.CurrentMainControl as MelriZa.Abstractions.BaseControls.MainUserControlBase)?.Control_PreviewKeyDown(sender, e);
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "9.0.1.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/MelriZa.Wpf;V1.0.1.0;component/views/windows/mainwindowview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\Forms\Views\Windows\MainWindowView.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "9.0.1.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "9.0.1.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.LorvovelButton = ((MelriZa.CustomControls.Buttons.VectorButton)(target));
            return;
            case 2:
            this.MainControl = ((MelriZa.Views.Tools.SliderControl)(target));
            return;
            }
            this._contentLoaded = true;
        }
        
        bool MelriZa.Abstractions.Interfaces.UI.Windows.IWindow.IsActive
        {
            get
            {
                return this.IsActive;
            }
        }
        
        bool MelriZa.Abstractions.Interfaces.UI.Windows.IWindow.Topmost
        {
            get
            {
                return this.Topmost;
            }
            set
            {
                this.Topmost = value;
            }
        }
        
        bool? MelriZa.Abstractions.Interfaces.UI.Windows.IWindow.ShowDialog() {
            return this.ShowDialog();
        }
        
        void MelriZa.Abstractions.Interfaces.UI.Windows.IWindow.Show() {
            this.Show();
        }
        
        void MelriZa.Abstractions.Interfaces.UI.Windows.IWindow.Close() {
            this.Close();
        }
        
        double MelriZa.Abstractions.Interfaces.UI.IView.MinWidth
        {
            get
            {
                return this.MinWidth;
            }
            set
            {
                this.MinWidth = value;
            }
        }
        
        double MelriZa.Abstractions.Interfaces.UI.IView.MinHeight
        {
            get
            {
                return this.MinHeight;
            }
            set
            {
                this.MinHeight = value;
            }
        }
        
        object MelriZa.Abstractions.Interfaces.UI.IView.FindName(string uIElement) {
            return this.FindName(uIElement);
        }
    }
}

#pragma warning restore 1591
