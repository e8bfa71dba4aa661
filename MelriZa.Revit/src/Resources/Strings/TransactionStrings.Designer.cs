namespace MelriZa.Resources.Strings {
    using System;
    
    
    /// <summary>
    ///   A class of StronglyTypedResources that returns culture-applicable strings.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class TransactionStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TransactionStrings() {
        }
        
        /// <summary>
        ///   Retorna a instância de ResourceManager cacheada utilizada por esta classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MelriZa.Resources.Strings.TransactionStrings", typeof(TransactionStrings).Assembly);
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
        ///   Procura uma cadeia de caracteres traduzida como Ajustar linhas.
        /// </summary>
        public static string AdjustLines {
            get {
                return ResourceManager.GetString("AdjustLines", resourceCulture);
            }
        }
        
        public static string AdjustTypeToWallFunction {
            get {
                return ResourceManager.GetString("AdjustTypeToWallFunction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Dividindo elemento 1 e 2.
        /// </summary>
        public static string AdjustWallsHeightByDividingElements {
            get {
                return ResourceManager.GetString("AdjustWallsHeightByDividingElements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Alinhando classes de padrão.
        /// </summary>
        public static string AlignPatterns {
            get {
                return ResourceManager.GetString("AlignPatterns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Aplicando acabamento em paredes.
        /// </summary>
        public static string ApplyFinishToWalls {
            get {
                return ResourceManager.GetString("ApplyFinishToWalls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Construir elementos de arquitetura.
        /// </summary>
        public static string BuildArchitecture {
            get {
                return ResourceManager.GetString("BuildArchitecture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Construir forros.
        /// </summary>
        public static string BuildCeilings {
            get {
                return ResourceManager.GetString("BuildCeilings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Construir portas.
        /// </summary>
        public static string BuildDoors {
            get {
                return ResourceManager.GetString("BuildDoors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Construir acabamentos.
        /// </summary>
        public static string BuildFinishes {
            get {
                return ResourceManager.GetString("BuildFinishes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Construir pisos.
        /// </summary>
        public static string BuildFloors {
            get {
                return ResourceManager.GetString("BuildFloors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Construir partes.
        /// </summary>
        public static string BuildParts {
            get {
                return ResourceManager.GetString("BuildParts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Construir paredes.
        /// </summary>
        public static string BuildWalls {
            get {
                return ResourceManager.GetString("BuildWalls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Construir janelas.
        /// </summary>
        public static string BuildWindows {
            get {
                return ResourceManager.GetString("BuildWindows", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Alterar o tipo de junção de paredes.
        /// </summary>
        public static string ChangeWallsJoinType {
            get {
                return ResourceManager.GetString("ChangeWallsJoinType", resourceCulture);
            }
        }
        
        public static string CheckIntersections {
            get {
                return ResourceManager.GetString("CheckIntersections", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Converter linhas.
        /// </summary>
        public static string ConvertLines {
            get {
                return ResourceManager.GetString("ConvertLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Cobrindo extremidades de paredes.
        /// </summary>
        public static string CoverWallEnds {
            get {
                return ResourceManager.GetString("CoverWallEnds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Criar visão 3D.
        /// </summary>
        public static string Create3DView {
            get {
                return ResourceManager.GetString("Create3DView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Criar forros.
        /// </summary>
        public static string CreateCeilings {
            get {
                return ResourceManager.GetString("CreateCeilings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Criar pisos.
        /// </summary>
        public static string CreateFloors {
            get {
                return ResourceManager.GetString("CreateFloors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Criar linhas.
        /// </summary>
        public static string CreateLines {
            get {
                return ResourceManager.GetString("CreateLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Criar aberturas em pisos.
        /// </summary>
        public static string CreateOpeningsInFloors {
            get {
                return ResourceManager.GetString("CreateOpeningsInFloors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Criar partes.
        /// </summary>
        public static string CreateParts {
            get {
                return ResourceManager.GetString("CreateParts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Criar perfis.
        /// </summary>
        public static string CreateProfiles {
            get {
                return ResourceManager.GetString("CreateProfiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Cria cômodos.
        /// </summary>
        public static string CreateRooms {
            get {
                return ResourceManager.GetString("CreateRooms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Criar umbrais.
        /// </summary>
        public static string CreateSills {
            get {
                return ResourceManager.GetString("CreateSills", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Criar paredes a partir de linhas.
        /// </summary>
        public static string CreateWallsFromLines {
            get {
                return ResourceManager.GetString("CreateWallsFromLines", resourceCulture);
            }
        }
        
        public static string CreateWallsFromRoomLines {
            get {
                return ResourceManager.GetString("CreateWallsFromRoomLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Criar paredes a partir de espaços.
        /// </summary>
        public static string CreateWallsFromRooms {
            get {
                return ResourceManager.GetString("CreateWallsFromRooms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Deletando outros tipos de parede.
        /// </summary>
        public static string DeleteWallTypes {
            get {
                return ResourceManager.GetString("DeleteWallTypes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Dividindo partes excluídas filtradas.
        /// </summary>
        public static string DivideExcludePartsByFiltering {
            get {
                return ResourceManager.GetString("DivideExcludePartsByFiltering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Dividindo partes excluídas selecionadas.
        /// </summary>
        public static string DivideExcludePartsByPicking {
            get {
                return ResourceManager.GetString("DivideExcludePartsByPicking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Invertendo quadros.
        /// </summary>
        public static string FlipFrames {
            get {
                return ResourceManager.GetString("FlipFrames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Invertendo paredes.
        /// </summary>
        public static string FlipWalls {
            get {
                return ResourceManager.GetString("FlipWalls", resourceCulture);
            }
        }
        
        public static string GetLocationCurve {
            get {
                return ResourceManager.GetString("GetLocationCurve", resourceCulture);
            }
        }
        
        public static string HideElements {
            get {
                return ResourceManager.GetString("HideElements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Inserindo quadros.
        /// </summary>
        public static string InsertFrames {
            get {
                return ResourceManager.GetString("InsertFrames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Inserindo paredes.
        /// </summary>
        public static string InsertWalls {
            get {
                return ResourceManager.GetString("InsertWalls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Isolar elementos.
        /// </summary>
        public static string IsolateElements {
            get {
                return ResourceManager.GetString("IsolateElements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Juntando paredes.
        /// </summary>
        public static string JoinWalls {
            get {
                return ResourceManager.GetString("JoinWalls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Mesclar pisos.
        /// </summary>
        public static string MergeFloors {
            get {
                return ResourceManager.GetString("MergeFloors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Mesclar partes.
        /// </summary>
        public static string MergeParts {
            get {
                return ResourceManager.GetString("MergeParts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Espelhar quadros.
        /// </summary>
        public static string MirrorFrames {
            get {
                return ResourceManager.GetString("MirrorFrames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Mover quadros.
        /// </summary>
        public static string MoveFrames {
            get {
                return ResourceManager.GetString("MoveFrames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Deslocar face da parte.
        /// </summary>
        public static string OffsetPartFaceByPicking {
            get {
                return ResourceManager.GetString("OffsetPartFaceByPicking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Deslocando faces das partes filtradas.
        /// </summary>
        public static string OffsetPartsFaceByFiltering {
            get {
                return ResourceManager.GetString("OffsetPartsFaceByFiltering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Participando de operações com partes.
        /// </summary>
        public static string PartsOperationByOffset {
            get {
                return ResourceManager.GetString("PartsOperationByOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Redefinindo visão.
        /// </summary>
        public static string ResetView {
            get {
                return ResourceManager.GetString("ResetView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Definindo grupos de divisão.
        /// </summary>
        public static string SetDivisionGroups {
            get {
                return ResourceManager.GetString("SetDivisionGroups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Definindo classe de revestimentos.
        /// </summary>
        public static string SetWallsFinishings {
            get {
                return ResourceManager.GetString("SetWallsFinishings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Configurar visibilidade de paredes.
        /// </summary>
        public static string SetWallsVIsibility {
            get {
                return ResourceManager.GetString("SetWallsVIsibility", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Participando de operações dos sólidos.
        /// </summary>
        public static string SolidsOperation {
            get {
                return ResourceManager.GetString("SolidsOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Separar paredes.
        /// </summary>
        public static string SplitWalls {
            get {
                return ResourceManager.GetString("SplitWalls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Procura uma cadeia de caracteres traduzida como Tornar visível elementos divididos.
        /// </summary>
        public static string UnhideElements {
            get {
                return ResourceManager.GetString("UnhideElements", resourceCulture);
            }
        }
    }
}
