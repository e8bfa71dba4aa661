namespace MelriZa.Resources.Strings {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class UIStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal UIStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MelriZa.Resources.Strings.UIStrings", typeof(UIStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Button_Cancel {
            get {
                return ResourceManager.GetString("Button_Cancel", resourceCulture);
            }
        }
        
        public static string Button_Expand {
            get {
                return ResourceManager.GetString("Button_Expand", resourceCulture);
            }
        }
        
        public static string Button_Hide {
            get {
                return ResourceManager.GetString("Button_Hide", resourceCulture);
            }
        }
        
        public static string Button_No {
            get {
                return ResourceManager.GetString("Button_No", resourceCulture);
            }
        }
        
        public static string Button_Ok {
            get {
                return ResourceManager.GetString("Button_Ok", resourceCulture);
            }
        }
        
        public static string Button_Yes {
            get {
                return ResourceManager.GetString("Button_Yes", resourceCulture);
            }
        }
        
        public static string Header_Ceiling {
            get {
                return ResourceManager.GetString("Header_Ceiling", resourceCulture);
            }
        }
        
        public static string Header_Door {
            get {
                return ResourceManager.GetString("Header_Door", resourceCulture);
            }
        }
        
        public static string Header_Elevation {
            get {
                return ResourceManager.GetString("Header_Elevation", resourceCulture);
            }
        }
        
        public static string Header_Finish {
            get {
                return ResourceManager.GetString("Header_Finish", resourceCulture);
            }
        }
        
        public static string Header_Floor {
            get {
                return ResourceManager.GetString("Header_Floor", resourceCulture);
            }
        }
        
        public static string Header_Name {
            get {
                return ResourceManager.GetString("Header_Name", resourceCulture);
            }
        }
        
        public static string Header_Offset {
            get {
                return ResourceManager.GetString("Header_Offset", resourceCulture);
            }
        }
        
        public static string Header_Thickness {
            get {
                return ResourceManager.GetString("Header_Thickness", resourceCulture);
            }
        }
        
        public static string Header_Window {
            get {
                return ResourceManager.GetString("Header_Window", resourceCulture);
            }
        }
    }
}
