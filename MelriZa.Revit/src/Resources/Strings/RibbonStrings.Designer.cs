namespace MelriZa.Resources.Strings {
    /// <summary>
    ///   A class of StronglyTypedResources that returns culture-applicable strings.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class RibbonStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal RibbonStrings() {
        }
        
        /// <summary>
        ///   Retorna a instância de ResourceManager cacheada utilizada por esta classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MelriZa.Resources.Strings.RibbonStrings", typeof(RibbonStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Substitui a propriedade CurrentUICulture do thread atual para todas as
        ///   pesquisas de recursos que utilizam esta classe de recurso fortemente tipado.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Acesso.
        /// </summary>
        public static string Access {
            get {
                return ResourceManager.GetString("Access", resourceCulture);
            }
        }
        
        public static string Creation_Desc {
            get {
                return ResourceManager.GetString("Creation_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Sem detalhes.
        /// </summary>
        public static string DefaultLongDesc {
            get {
                return ResourceManager.GetString("DefaultLongDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Permite corrigir paredes e outros elementos.
        /// </summary>
        public static string Edition_Desc {
            get {
                return ResourceManager.GetString("Edition_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Filtrar elementos por critérios personalizados.
        /// </summary>
        public static string Filter_Desc {
            get {
                return ResourceManager.GetString("Filter_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Permite corrigir elementos de volume, operar sólidos, etc.
        /// </summary>
        public static string Solids_Desc {
            get {
                return ResourceManager.GetString("Solids_Desc", resourceCulture);
            }
        }
        
        public static string Xpress_Desc {
            get {
                return ResourceManager.GetString("Xpress_Desc", resourceCulture);
            }
        }
    }
}
