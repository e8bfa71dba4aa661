#pragma warning disable 1591

namespace MelriZa.Views.Windows {
    
    
    /// <summary>
    /// AboutView
    /// </summary>
    public class AboutView : MelriZa.CustomControls.Windows.TLMinimalWindow, MelriZa.Abstractions.Interfaces.UI.Windows.IAboutView, MelriZa.Abstractions.Interfaces.UI.Windows.IWindow, MelriZa.Abstractions.Interfaces.UI.IView, System.Windows.Markup.IComponentConnector {
        
        internal System.Windows.Controls.Grid ParentGrid;
        
        internal MelriZa.CustomControls.Buttons.VectorButton MelriZaLogo;
        
        internal System.Windows.Controls.TextBlock AppNameText;
        
        internal System.Windows.Controls.TextBlock VersionText;
        
        internal System.Windows.Controls.TextBlock EditionText;
        
        internal System.Windows.Controls.TextBlock AppReleaseNotes;
        
        internal System.Windows.Documents.Hyperlink ReleaseNotesLink;
        
        internal System.Windows.Controls.TextBlock AppDocs;
        
        internal System.Windows.Documents.Hyperlink DocumentationPageLink;
        
        internal System.Windows.Controls.TextBlock DevelopedText;
        
        internal System.Windows.Controls.TextBlock lorvovelText;
        
        internal MelriZa.CustomControls.Buttons.VectorButton WebsiteButton;
        
        internal MelriZa.CustomControls.Buttons.VectorButton EmailButton;
        
        internal MelriZa.CustomControls.Buttons.VectorButton LinkedInButton;
        
        internal MelriZa.CustomControls.Buttons.VectorButton TikTokInButton;
        
        internal MelriZa.CustomControls.Buttons.VectorButton InstagramButton;
        
        private bool _contentLoaded;

        public AboutView(MelriZa.Abstractions.Interfaces.Application.IApp app) {
            this.App = app;
            InitializeBaseDependencies();
            MelriZa.Utils.ResourcesUtils.SetControlResources(this, this.App.StateManager.GetThemePath((MelriZa.Enums.Theme.Dark)));
            this.InitializeComponent();
            this.DataContext = App;
        }

        public override void Disable() {
            this.ParentGrid.IsEnabled = false;
        }

        public override void Enable() {
            this.ParentGrid.IsEnabled = true;
        }

        private void ReleaseNotesLink_Click(object sender, System.Windows.RoutedEventArgs e) {
            this.App?.DialogLauncher?.ShowOkDialog(this.App?.ReleaseNotes, MelriZa.Enums.DialogType.Warning);
        }

        private void DocumentationPageLink_Click(object sender, System.Windows.RoutedEventArgs e) {
            MelriZa.Services.ExternalDataHandler.LaunchDocumentationPage(this.App);
        }

        private void GuidesAndTutorialsLink_Click(object sender, System.Windows.RoutedEventArgs e) {
            MelriZa.Services.ExternalDataHandler.LaunchGuidesAndTutorialsPage(this.App);
        }

        private void WebsiteButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            MelriZa.Services.ExternalDataHandler.OpenExternalLink(MelriZa.Resources.Strings.UrlStrings.LorvovelWebSite);
        }

        private void EmailButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            MelriZa.Services.ExternalDataHandler.MailToLorvovel(this.App);
        }

        private void LinkedInButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            MelriZa.Services.ExternalDataHandler.OpenExternalLink(MelriZa.Resources.Strings.UrlStrings.LorrenoLinkedIn);
        }

        private void TikTokInButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            MelriZa.Services.ExternalDataHandler.OpenExternalLink(MelriZa.Resources.Strings.UrlStrings.LorvovelTikTok);
        }

        private void InstagramButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            MelriZa.Services.ExternalDataHandler.OpenExternalLink(MelriZa.Resources.Strings.UrlStrings.LorvovelInstagram);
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
            System.Uri resourceLocater = new System.Uri("/MelriZa.Wpf;V1.0.1.0;component/views/windows/aboutview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\Forms\Views\Windows\AboutView.xaml"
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
            this.MelriZaLogo = ((MelriZa.CustomControls.Buttons.VectorButton)(target));
            return;
            case 3:
            this.AppNameText = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 4:
            this.VersionText = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 5:
            this.EditionText = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 6:
            this.AppReleaseNotes = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 7:
            this.ReleaseNotesLink = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 72 "..\..\..\..\Forms\Views\Windows\AboutView.xaml"
            this.ReleaseNotesLink.Click += new System.Windows.RoutedEventHandler(this.ReleaseNotesLink_Click);
            
            #line default
            #line hidden
            return;
            case 8:
            this.AppDocs = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 9:
            this.DocumentationPageLink = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 87 "..\..\..\..\Forms\Views\Windows\AboutView.xaml"
            this.DocumentationPageLink.Click += new System.Windows.RoutedEventHandler(this.DocumentationPageLink_Click);
            
            #line default
            #line hidden
            return;
            case 10:
            this.DevelopedText = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 11:
            this.lorvovelText = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 12:
            this.WebsiteButton = ((MelriZa.CustomControls.Buttons.VectorButton)(target));
            return;
            case 13:
            this.EmailButton = ((MelriZa.CustomControls.Buttons.VectorButton)(target));
            return;
            case 14:
            this.LinkedInButton = ((MelriZa.CustomControls.Buttons.VectorButton)(target));
            return;
            case 15:
            this.TikTokInButton = ((MelriZa.CustomControls.Buttons.VectorButton)(target));
            return;
            case 16:
            this.InstagramButton = ((MelriZa.CustomControls.Buttons.VectorButton)(target));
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
