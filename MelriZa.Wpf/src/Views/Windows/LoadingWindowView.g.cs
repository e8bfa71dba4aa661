#pragma warning disable 1591

namespace MelriZa.Views.Windows {
    
    
    /// <summary>
    /// LoadingWindowView
    /// </summary>
    public class LoadingWindowView : MelriZa.CustomControls.Windows.TLMinimalWindow, MelriZa.Abstractions.Interfaces.UI.Windows.IWindow, MelriZa.Abstractions.Interfaces.UI.IView, System.Windows.Markup.IComponentConnector {
        
        internal System.Windows.Controls.Grid ParentGrid;
        
        internal MelriZa.Views.Tools.Spinner Spinner;
        
        private bool _contentLoaded;

        public string DisplayText { get; set; }

        public LoadingWindowView(MelriZa.Abstractions.Interfaces.Application.IApp app, string displayText) {
            this.DisplayText = displayText;
            this.SetResources(app);
            this.InitializeComponent();
            this.DataContext = this;

        }

        public override void Disable() {
            this.ParentGrid.IsEnabled = false;
        }

        public override void Enable() {
            this.ParentGrid.IsEnabled = true;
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
            System.Uri resourceLocater = new System.Uri("/MelriZa.Wpf;V1.0.1.0;component/views/windows/loadingwindowview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\Forms\Views\Windows\LoadingWindowView.xaml"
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
            this.ParentGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 2:
            this.Spinner = ((MelriZa.Views.Tools.Spinner)(target));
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
