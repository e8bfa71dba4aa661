#pragma warning disable 1591

namespace MelriZa.Views.Windows {
    
    
    /// <summary>
    /// CustomDialogView
    /// </summary>
    public class CustomDialogView : MelriZa.CustomControls.Windows.TLMinimalWindow, MelriZa.Abstractions.Interfaces.UI.Windows.ICustomDialog, MelriZa.Abstractions.Interfaces.UI.Windows.IWindow, MelriZa.Abstractions.Interfaces.UI.IView, System.Windows.Markup.IComponentConnector {
        
        
        #line 26 "..\..\..\..\Forms\Views\Windows\CustomDialogView.xaml"
        internal System.Windows.Controls.Grid ParentGrid;
        
        #line default
        #line hidden
        
        
        #line 33 "..\..\..\..\Forms\Views\Windows\CustomDialogView.xaml"
        internal MelriZa.CustomControls.Buttons.VectorButton DialogIcon;
        
        #line default
        #line hidden
        
        
        #line 40 "..\..\..\..\Forms\Views\Windows\CustomDialogView.xaml"
        internal System.Windows.Documents.Hyperlink NavigateToLinkPathLink;
        
        #line default
        #line hidden
        
        
        #line 51 "..\..\..\..\Forms\Views\Windows\CustomDialogView.xaml"
        internal System.Windows.Controls.MenuItem CopyLink;
        
        #line default
        #line hidden
        
        
        #line 65 "..\..\..\..\Forms\Views\Windows\CustomDialogView.xaml"
        internal System.Windows.Controls.TextBox MessageTextBox;
        
        #line default
        #line hidden
        
        
        #line 78 "..\..\..\..\Forms\Views\Windows\CustomDialogView.xaml"
        internal System.Windows.Controls.TextBox ExpandableMessage;
        
        #line default
        #line hidden
        
        
        #line 98 "..\..\..\..\Forms\Views\Windows\CustomDialogView.xaml"
        internal System.Windows.Controls.Button ExpandButton;
        
        #line default
        #line hidden
        
        
        #line 115 "..\..\..\..\Forms\Views\Windows\CustomDialogView.xaml"
        internal System.Windows.Controls.Button MainButton;
        
        #line default
        #line hidden
        
        
        #line 132 "..\..\..\..\Forms\Views\Windows\CustomDialogView.xaml"
        internal System.Windows.Controls.Button SecondaryButton;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;

        private readonly MelriZa.Services.Windows.CustomDialogCoreService service;

        public MelriZa.Model.Dtos.UI.CustomDialogData Data { get; }

        public CustomDialogView(MelriZa.Abstractions.Interfaces.Application.IApp app, MelriZa.Model.Dtos.UI.CustomDialogData dialogData) {
            this.App = app;
            this.Data = dialogData;
            service = new MelriZa.Services.Windows.CustomDialogCoreService(this);
            this.SetResources(app);
            this.InitializeComponent();
            this.DataContext = Data;
        }

        public override void Disable() {
            this.ParentGrid.IsEnabled = false;
        }

        public override void Enable() {
            this.ParentGrid.IsEnabled = true;
        }

        public MelriZa.Enums.DialogResponse ShowDialogAndGetResponse() {
            this.ShowDialog();
            return Data?.UserResponse ?? MelriZa.Enums.DialogResponse.None;
        }

        protected override void WindowBase_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            this.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            if (this.MessageTextBox.IsVisible && this.MessageTextBox.IsEnabled && !this.MessageTextBox.IsReadOnly) {
                this.MessageTextBox.Focus();
                System.Windows.Input.Keyboard.Focus(MessageTextBox);
            }
            else if (this.MainButton.IsVisible) {
                this.MainButton.Focus();
                System.Windows.Input.Keyboard.Focus(MainButton);
            }
        }

        private void MessageTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if ((sender is System.Windows.Controls.TextBox) && e.Key == System.Windows.Input.Key.Return && e.Key == System.Windows.Input.Key.Return) {
                this.service.MainAction();
            }
        }

        private void CopyLink_Click(object sender, System.Windows.RoutedEventArgs e) {
            this.service.CopyLinkText();
        }

        private void NavigateToLinkPathLink_Click(object sender, System.Windows.RoutedEventArgs e) {
            MelriZa.Services.ExternalDataHandler.OpenExternalLink(Data?.LinkPath);
        }

        private void MainButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            this.service.MainAction();
        }

        private void SecondaryButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            this.service.SecondaryAction();
        }

        private void TLMinimalWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            if (e.Key == System.Windows.Input.Key.C && System.Windows.Input.Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Control) {
                this.service.CopyLinkText();
            }
        }

        private void ExpandButton_Click(object sender, System.Windows.RoutedEventArgs e) {
            if (ExpandableMessage.Visibility == System.Windows.Visibility.Visible) {
                ExpandButton.Content = MelriZa.Resources.Strings.UIStrings.Button_Expand;
                ExpandableMessage.Visibility = System.Windows.Visibility.Collapsed;
            }
            else {
                ExpandButton.Content = MelriZa.Resources.Strings.UIStrings.Button_Hide;
                ExpandableMessage.Visibility = System.Windows.Visibility.Visible;
            }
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
            System.Uri resourceLocater = new System.Uri("/MelriZa.Wpf;V1.0.1.0;component/views/windows/customdialogview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\Forms\Views\Windows\CustomDialogView.xaml"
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
            this.DialogIcon = ((MelriZa.CustomControls.Buttons.VectorButton)(target));
            return;
            case 3:
            this.NavigateToLinkPathLink = ((System.Windows.Documents.Hyperlink)(target));
            
            #line 40 "..\..\..\..\Forms\Views\Windows\CustomDialogView.xaml"
            this.NavigateToLinkPathLink.Click += new System.Windows.RoutedEventHandler(this.NavigateToLinkPathLink_Click);
            
            #line default
            #line hidden
            return;
            case 4:
            this.CopyLink = ((System.Windows.Controls.MenuItem)(target));
            
            #line 54 "..\..\..\..\Forms\Views\Windows\CustomDialogView.xaml"
            this.CopyLink.Click += new System.Windows.RoutedEventHandler(this.CopyLink_Click);
            
            #line default
            #line hidden
            return;
            case 5:
            this.MessageTextBox = ((System.Windows.Controls.TextBox)(target));
            
            #line 74 "..\..\..\..\Forms\Views\Windows\CustomDialogView.xaml"
            this.MessageTextBox.KeyDown += new System.Windows.Input.KeyEventHandler(this.MessageTextBox_KeyDown);
            
            #line default
            #line hidden
            return;
            case 6:
            this.ExpandableMessage = ((System.Windows.Controls.TextBox)(target));
            return;
            case 7:
            this.ExpandButton = ((System.Windows.Controls.Button)(target));
            
            #line 98 "..\..\..\..\Forms\Views\Windows\CustomDialogView.xaml"
            this.ExpandButton.Click += new System.Windows.RoutedEventHandler(this.ExpandButton_Click);
            
            #line default
            #line hidden
            return;
            case 8:
            this.MainButton = ((System.Windows.Controls.Button)(target));
            
            #line 115 "..\..\..\..\Forms\Views\Windows\CustomDialogView.xaml"
            this.MainButton.Click += new System.Windows.RoutedEventHandler(this.MainButton_Click);
            
            #line default
            #line hidden
            return;
            case 9:
            this.SecondaryButton = ((System.Windows.Controls.Button)(target));
            
            #line 138 "..\..\..\..\Forms\Views\Windows\CustomDialogView.xaml"
            this.SecondaryButton.Click += new System.Windows.RoutedEventHandler(this.SecondaryButton_Click);
            
            #line default
            #line hidden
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
