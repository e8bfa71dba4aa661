namespace MelriZa.Resources.Strings {
    using System;
    
    
    /// <summary>
    ///   Uma classe de recurso fortemente tipada para pesquisar cadeias de caracteres localizadas etc.
    /// </summary>
    // Essa classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
    // através de uma ferramenta como ResGen ou Visual Studio.
    // Para adicionar ou remover um associado, edite o arquivo .ResX e execute ResGen novamente
    // com a opção /str, ou recrie o projeto do VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ToolTipStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ToolTipStrings() {
        }
        
        /// <summary>
        ///   Retorna a instância de ResourceManager armazenada em cache utilizada por essa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MelriZa.Resources.Strings.ToolTipStrings", typeof(ToolTipStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Substitui a propriedade CurrentUICulture do thread atual para todas as
        ///   pesquisas de recursos que usem essa classe de recurso fortemente tipada.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Adicionar paredes em Revit.
        /// </summary>
        public static string AddBoundaries {
            get {
                return ResourceManager.GetString("AddBoundaries", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Adicionar elementos à lista atual.
        /// </summary>
        public static string AddElements {
            get {
                return ResourceManager.GetString("AddElements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Adicionar pisos em Revit.
        /// </summary>
        public static string AddFloors {
            get {
                return ResourceManager.GetString("AddFloors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Configurações adicionais.
        /// </summary>
        public static string AdditionalSettings {
            get {
                return ResourceManager.GetString("AdditionalSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Adiciona linhas em Revit.
        /// </summary>
        public static string AddLines {
            get {
                return ResourceManager.GetString("AddLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Adiciona paredes soltas a uma linha selecionada.
        /// </summary>
        public static string AddLooseWalls {
            get {
                return ResourceManager.GetString("AddLooseWalls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Adicionar cômodos em Revit.
        /// </summary>
        public static string AddRooms {
            get {
                return ResourceManager.GetString("AddRooms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Adicionar paredes em Revit.
        /// </summary>
        public static string AddWalls {
            get {
                return ResourceManager.GetString("AddWalls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ajustar o tipo das paredes selecionadas de forma a refletirem a sua função.
        /// </summary>
        public static string AdjustTypeToWallFunction {
            get {
                return ResourceManager.GetString("AdjustTypeToWallFunction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ignora as paredes cujo tipo já tenha sido previamente ajustado para esta função.
        /// </summary>
        public static string AdjustTypeToWallFunction_Assigned {
            get {
                return ResourceManager.GetString("AdjustTypeToWallFunction_Assigned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ajustar alturas de paredes seleccionadas, tendo como base o elemento de divisão.
        /// </summary>
        public static string AdjustWallsHeightByDividingElements {
            get {
                return ResourceManager.GetString("AdjustWallsHeightByDividingElements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Intolerância a pequenos desalinhamentos.
        /// </summary>
        public static string AlignmentTolerance {
            get {
                return ResourceManager.GetString("AlignmentTolerance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Intolerância a pequenos desalinhamentos bloqueada pelo administrador.
        /// </summary>
        public static string AlignmentToleranceLocked {
            get {
                return ResourceManager.GetString("AlignmentToleranceLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alinhar padrões de todas as paredes relativamente aos seus eixos verticais.
        /// </summary>
        public static string AlignPatterns {
            get {
                return ResourceManager.GetString("AlignPatterns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Voltar para a listagem de divisores.
        /// </summary>
        public static string BackToDividingElementsListing {
            get {
                return ResourceManager.GetString("BackToDividingElementsListing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Voltar para a listagem de partes.
        /// </summary>
        public static string BackToElementsListing {
            get {
                return ResourceManager.GetString("BackToElementsListing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Voltar para a listagem de cômodos.
        /// </summary>
        public static string BackToRoomsListing {
            get {
                return ResourceManager.GetString("BackToRoomsListing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Usar altura real do cômodo como base.
        /// </summary>
        public static string BoundariesComputationHeight {
            get {
                return ResourceManager.GetString("BoundariesComputationHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Usar altura real do cômodo como base bloqueado pelo administrador.
        /// </summary>
        public static string BoundariesComputationHeightLocked {
            get {
                return ResourceManager.GetString("BoundariesComputationHeightLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Escolha os tipos de paredes que serão criadas.
        /// </summary>
        public static string BoundaryTypes {
            get {
                return ResourceManager.GetString("BoundaryTypes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Construir arquitetura utilizando as ferramentas.
        /// </summary>
        public static string BuildArchitecture {
            get {
                return ResourceManager.GetString("BuildArchitecture", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Categorias.
        /// </summary>
        public static string Categories {
            get {
                return ResourceManager.GetString("Categories", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento vertical.
        /// </summary>
        public static string CeilingElevation {
            get {
                return ResourceManager.GetString("CeilingElevation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento vertical bloqueado pelo administrador.
        /// </summary>
        public static string CeilingElevationLocked {
            get {
                return ResourceManager.GetString("CeilingElevationLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Eixo das paredes.
        /// </summary>
        public static string CeilingOutlineLimitCoreCenterline {
            get {
                return ResourceManager.GetString("CeilingOutlineLimitCoreCenterline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Face exterior da núcleos.
        /// </summary>
        public static string CeilingOutlineLimitCoreExterior {
            get {
                return ResourceManager.GetString("CeilingOutlineLimitCoreExterior", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Face interior da núcleos.
        /// </summary>
        public static string CeilingOutlineLimitCoreInterior {
            get {
                return ResourceManager.GetString("CeilingOutlineLimitCoreInterior", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Face exterior de acabamentos.
        /// </summary>
        public static string CeilingOutlineLimitFinishExterior {
            get {
                return ResourceManager.GetString("CeilingOutlineLimitFinishExterior", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Face interior de acabamentos.
        /// </summary>
        public static string CeilingOutlineLimitFinishInterior {
            get {
                return ResourceManager.GetString("CeilingOutlineLimitFinishInterior", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Eixo das paredes.
        /// </summary>
        public static string CeilingOutlineLimitWallCenterline {
            get {
                return ResourceManager.GetString("CeilingOutlineLimitWallCenterline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Afastamento do contorno.
        /// </summary>
        public static string CeilingOutlineOffset {
            get {
                return ResourceManager.GetString("CeilingOutlineOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Afastamento do contorno bloqueado pelo administrador.
        /// </summary>
        public static string CeilingOutlineOffsetLocked {
            get {
                return ResourceManager.GetString("CeilingOutlineOffsetLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Nível de referência.
        /// </summary>
        public static string CeilingReferenceLevel {
            get {
                return ResourceManager.GetString("CeilingReferenceLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Tipo de laje.
        /// </summary>
        public static string CeilingType {
            get {
                return ResourceManager.GetString("CeilingType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Alterar o tipo de junção das paredes selecionadas.
        /// </summary>
        public static string ChangeWallsJoinType {
            get {
                return ResourceManager.GetString("ChangeWallsJoinType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Remover toda a lista.
        /// </summary>
        public static string ClearList {
            get {
                return ResourceManager.GetString("ClearList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Remover toda a selecção atual.
        /// </summary>
        public static string ClearSelection {
            get {
                return ResourceManager.GetString("ClearSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Converter as linhas selecionadas de Detalhe para DWG.
        /// </summary>
        public static string ConvertLines {
            get {
                return ResourceManager.GetString("ConvertLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Copiar.
        /// </summary>
        public static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Criar lajes em Revit a partir de partes filtradas.
        /// </summary>
        public static string CreateCeilings {
            get {
                return ResourceManager.GetString("CreateCeilings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Criar trechos de finalizações no inicio e no fim das paredes que finalizam em paredes não selecionar.
        /// </summary>
        public static string CreateFinishInWallEnds {
            get {
                return ResourceManager.GetString("CreateFinishInWallEnds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Criar pisos em Revit a partir de partes filtradas.
        /// </summary>
        public static string CreateFinishLayer {
            get {
                return ResourceManager.GetString("CreateFinishLayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Criar pisos em Revit a partir de partes filtradas.
        /// </summary>
        public static string CreateFloors {
            get {
                return ResourceManager.GetString("CreateFloors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Criar Estruturas em Revit a partir de partes filtradas.
        /// </summary>
        public static string CreateFrames {
            get {
                return ResourceManager.GetString("CreateFrames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Criar perfis em Revit a partir de partes filtradas.
        /// </summary>
        public static string CreateProfiles {
            get {
                return ResourceManager.GetString("CreateProfiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Criar cômodos em Revit a partir de linhas do modelo selecionadas.
        /// </summary>
        public static string CreateRooms {
            get {
                return ResourceManager.GetString("CreateRooms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Criar os cômodos após de criadas as paredes.
        /// </summary>
        public static string CreateRoomsAfterwards {
            get {
                return ResourceManager.GetString("CreateRoomsAfterwards", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Criar peitoris em Revit a partir de partes filtradas.
        /// </summary>
        public static string CreateSills {
            get {
                return ResourceManager.GetString("CreateSills", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Criar paredes em Revit a partir de partes filtradas.
        /// </summary>
        public static string CreateWalls {
            get {
                return ResourceManager.GetString("CreateWalls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Nomenclatura do tipo das paredes.
        /// </summary>
        public static string CustomTypeNaming {
            get {
                return ResourceManager.GetString("CustomTypeNaming", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Cortar.
        /// </summary>
        public static string Cut {
            get {
                return ResourceManager.GetString("Cut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Apagar tipos de paredes sem utilização no modelo em Revit.
        /// </summary>
        public static string DeleteWallTypes {
            get {
                return ResourceManager.GetString("DeleteWallTypes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Excluir as partes filtradas pela leitura dos elementos de divisão presentes no modelo em Revit.
        /// </summary>
        public static string DivideExcludePartsByDividingElements {
            get {
                return ResourceManager.GetString("DivideExcludePartsByDividingElements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Excluir as partes filtradas pela leitura dos elementos de cômodos presentes no modelo em Revit.
        /// </summary>
        public static string DivideExcludePartsByFiltering {
            get {
                return ResourceManager.GetString("DivideExcludePartsByFiltering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Excluir as partes filtradas pela leitura dos elementos presente no modelo em Revit.
        /// </summary>
        public static string DivideExcludePartsByPicking {
            get {
                return ResourceManager.GetString("DivideExcludePartsByPicking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Partições geométricas por leitura de elemento de divisão presente no modelo em Revit.
        /// </summary>
        public static string DividePartsByDividingElements {
            get {
                return ResourceManager.GetString("DividePartsByDividingElements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Dividir as partes filtradas pela leitura dos pisos presentes no modelo em Revit.
        /// </summary>
        public static string DividePartsByFiltering {
            get {
                return ResourceManager.GetString("DividePartsByFiltering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Dividir as partes filtradas pela leitura dos elementos presente no modelo em Revit.
        /// </summary>
        public static string DividePartsByPicking {
            get {
                return ResourceManager.GetString("DividePartsByPicking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Substituir as partes filtradas pela leitura dos elementos de divisão presentes no modelo em Revit.
        /// </summary>
        public static string DivideReplacePartsByDividingElements {
            get {
                return ResourceManager.GetString("DivideReplacePartsByDividingElements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Substituir as partes filtradas pela leitura dos pisos presentes no modelo em Revit.
        /// </summary>
        public static string DivideReplacePartsByFiltering {
            get {
                return ResourceManager.GetString("DivideReplacePartsByFiltering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Substituir as partes filtradas pela leitura dos elementos presentes no modelo em Revit.
        /// </summary>
        public static string DivideReplacePartsByPicking {
            get {
                return ResourceManager.GetString("DivideReplacePartsByPicking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ceilings.
        /// </summary>
        public static string DividingCategoryModeCeilings {
            get {
                return ResourceManager.GetString("DividingCategoryModeCeilings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Floors.
        /// </summary>
        public static string DividingCategoryModeFloors {
            get {
                return ResourceManager.GetString("DividingCategoryModeFloors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Roofs.
        /// </summary>
        public static string DividingCategoryModeRoofs {
            get {
                return ResourceManager.GetString("DividingCategoryModeRoofs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Tipos de elementos de divisão.
        /// </summary>
        public static string DividingTypes {
            get {
                return ResourceManager.GetString("DividingTypes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Porcentagem da altura do elemento que a base da parte secionada deverá se situar acima do divisor.
        /// </summary>
        public static string DivisionHeight {
            get {
                return ResourceManager.GetString("DivisionHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Porcentagem da altura do elemento que a base da parte secionada deverá se situar acima do divisor bloqueado pelo administrador.
        /// </summary>
        public static string DivisionHeightLocked {
            get {
                return ResourceManager.GetString("DivisionHeightLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Abertura do divisor.
        /// </summary>
        public static string DivisionOpening {
            get {
                return ResourceManager.GetString("DivisionOpening", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Abertura do divisor bloqueado pelo administrador.
        /// </summary>
        public static string DivisionOpeningLocked {
            get {
                return ResourceManager.GetString("DivisionOpeningLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Exportar cômodos com a informação colhida das linhas do modelo selecionadas.
        /// </summary>
        public static string ExportRooms {
            get {
                return ResourceManager.GetString("ExportRooms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Adicionar elemento para filtro por categoria.
        /// </summary>
        public static string Filter_AddCategoryFilter {
            get {
                return ResourceManager.GetString("Filter_AddCategoryFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Adicionar elemento para filtro por família.
        /// </summary>
        public static string Filter_AddFamilyFilter {
            get {
                return ResourceManager.GetString("Filter_AddFamilyFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Adicionar parâmetro para filtragem de elementos.
        /// </summary>
        public static string Filter_AddParameterFilter {
            get {
                return ResourceManager.GetString("Filter_AddParameterFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Adicionar elemento para filtro por tipo.
        /// </summary>
        public static string Filter_AddTypeFilter {
            get {
                return ResourceManager.GetString("Filter_AddTypeFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Limpar elementos da lista unificada.
        /// </summary>
        public static string Filter_ClearElementsList {
            get {
                return ResourceManager.GetString("Filter_ClearElementsList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Clear all filters.
        /// </summary>
        public static string Filter_ClearFilters {
            get {
                return ResourceManager.GetString("Filter_ClearFilters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Limpar filtros por parâmetros.
        /// </summary>
        public static string Filter_ClearParameterFilters {
            get {
                return ResourceManager.GetString("Filter_ClearParameterFilters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Adicionar elementos do modelo Revit à lista unificada.
        /// </summary>
        public static string Filter_ListInteractionModeAddition {
            get {
                return ResourceManager.GetString("Filter_ListInteractionModeAddition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Substituir elementos na lista unificada.
        /// </summary>
        public static string Filter_ListInteractionModeOverride {
            get {
                return ResourceManager.GetString("Filter_ListInteractionModeOverride", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Remover elementos da lista unificada.
        /// </summary>
        public static string Filter_ListInteractionModeRemoval {
            get {
                return ResourceManager.GetString("Filter_ListInteractionModeRemoval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Remover filtragem por categoria.
        /// </summary>
        public static string Filter_RemoveCategoryFilter {
            get {
                return ResourceManager.GetString("Filter_RemoveCategoryFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Remover filtragem por família.
        /// </summary>
        public static string Filter_RemoveFamilyFilter {
            get {
                return ResourceManager.GetString("Filter_RemoveFamilyFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Remover parâmetro de filtragem.
        /// </summary>
        public static string Filter_RemoveParameterFilter {
            get {
                return ResourceManager.GetString("Filter_RemoveParameterFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Remover filtragem por tipo.
        /// </summary>
        public static string Filter_RemoveTypeFilter {
            get {
                return ResourceManager.GetString("Filter_RemoveTypeFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Adicionar elementos do modelo Revit à lista unificada.
        /// </summary>
        public static string Filter_RetrieveElementsAdd {
            get {
                return ResourceManager.GetString("Filter_RetrieveElementsAdd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Recuperar elementos do modelo Revit como substitutos da lista unificada.
        /// </summary>
        public static string Filter_RetrieveElementsOverride {
            get {
                return ResourceManager.GetString("Filter_RetrieveElementsOverride", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Remover elementos do modelo Revit da lista unificada.
        /// </summary>
        public static string Filter_RetrieveElementsRemove {
            get {
                return ResourceManager.GetString("Filter_RetrieveElementsRemove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Material do acabamento.
        /// </summary>
        public static string FinishMaterial {
            get {
                return ResourceManager.GetString("FinishMaterial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Espessura do acabamento.
        /// </summary>
        public static string FinishThickness {
            get {
                return ResourceManager.GetString("FinishThickness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Espessura do acabamento bloqueado pelo administrador.
        /// </summary>
        public static string FinishThicknessLocked {
            get {
                return ResourceManager.GetString("FinishThicknessLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Inverter as Estruturas em relação ao plano da parede hospedeira.
        /// </summary>
        public static string FlipFramesByFace {
            get {
                return ResourceManager.GetString("FlipFramesByFace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Inverter as Estruturas em relação ao seu próprio plano.
        /// </summary>
        public static string FlipFramesByHand {
            get {
                return ResourceManager.GetString("FlipFramesByHand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento vertical.
        /// </summary>
        public static string FloorElevation {
            get {
                return ResourceManager.GetString("FloorElevation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento vertical bloqueado pelo administrador.
        /// </summary>
        public static string FloorElevationLocked {
            get {
                return ResourceManager.GetString("FloorElevationLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Eixo das paredes.
        /// </summary>
        public static string FloorOutlineLimitCoreCenterline {
            get {
                return ResourceManager.GetString("FloorOutlineLimitCoreCenterline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Face exterior da núcleos.
        /// </summary>
        public static string FloorOutlineLimitCoreExterior {
            get {
                return ResourceManager.GetString("FloorOutlineLimitCoreExterior", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Face interior da núcleos.
        /// </summary>
        public static string FloorOutlineLimitCoreInterior {
            get {
                return ResourceManager.GetString("FloorOutlineLimitCoreInterior", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Face exterior de acabamentos.
        /// </summary>
        public static string FloorOutlineLimitFinishExterior {
            get {
                return ResourceManager.GetString("FloorOutlineLimitFinishExterior", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Face interior de acabamentos.
        /// </summary>
        public static string FloorOutlineLimitFinishInterior {
            get {
                return ResourceManager.GetString("FloorOutlineLimitFinishInterior", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Eixo das paredes.
        /// </summary>
        public static string FloorOutlineLimitWallCenterline {
            get {
                return ResourceManager.GetString("FloorOutlineLimitWallCenterline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Afastamento do contorno.
        /// </summary>
        public static string FloorOutlineOffset {
            get {
                return ResourceManager.GetString("FloorOutlineOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Afastamento do contorno bloqueado pelo administrador.
        /// </summary>
        public static string FloorOutlineOffsetLocked {
            get {
                return ResourceManager.GetString("FloorOutlineOffsetLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Nível de referência.
        /// </summary>
        public static string FloorReferenceLevel {
            get {
                return ResourceManager.GetString("FloorReferenceLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Modelo de contorno das lajes que resultarão das Estruturas.
        /// </summary>
        public static string FloorsFromFramesMode {
            get {
                return ResourceManager.GetString("FloorsFromFramesMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Tipo de laje.
        /// </summary>
        public static string FloorType {
            get {
                return ResourceManager.GetString("FloorType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Tipos de lajes para encontrar par do recipiente.
        /// </summary>
        public static string FloorTypes {
            get {
                return ResourceManager.GetString("FloorTypes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento horizontal para inclusão de estrutura.
        /// </summary>
        public static string FrameEditionHorizontalOffset {
            get {
                return ResourceManager.GetString("FrameEditionHorizontalOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento horizontal para inclusão de estrutura bloqueado pelo administrador.
        /// </summary>
        public static string FrameEditionHorizontalOffsetLocked {
            get {
                return ResourceManager.GetString("FrameEditionHorizontalOffsetLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento vertical para inclusão de estrutura.
        /// </summary>
        public static string FrameEditionVerticalOffset {
            get {
                return ResourceManager.GetString("FrameEditionVerticalOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento vertical para inclusão de estrutura bloqueado pelo administrador.
        /// </summary>
        public static string FrameEditionVerticalOffsetLocked {
            get {
                return ResourceManager.GetString("FrameEditionVerticalOffsetLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento vertical.
        /// </summary>
        public static string FrameElevation {
            get {
                return ResourceManager.GetString("FrameElevation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento vertical bloqueado pelo administrador.
        /// </summary>
        public static string FrameElevationLocked {
            get {
                return ResourceManager.GetString("FrameElevationLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento horizontal para inserção de estrutura.
        /// </summary>
        public static string FrameHorizontalOffset {
            get {
                return ResourceManager.GetString("FrameHorizontalOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento horizontal para inserção de estrutura bloqueado pelo administrador.
        /// </summary>
        public static string FrameHorizontalOffsetLocked {
            get {
                return ResourceManager.GetString("FrameHorizontalOffsetLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Prioridade às portas.
        /// </summary>
        public static string FrameModeDoors {
            get {
                return ResourceManager.GetString("FrameModeDoors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Prioridade às janelas.
        /// </summary>
        public static string FrameModeWindows {
            get {
                return ResourceManager.GetString("FrameModeWindows", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Modelo de operação aplicável aos perfis que derivarão das Estruturas.
        /// </summary>
        public static string FrameOperationMode {
            get {
                return ResourceManager.GetString("FrameOperationMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Criar Estruturas não pareadas em Revit a partir das partes retidas com filtros.
        /// </summary>
        public static string FramesCreationByRetrievalModeFiltering {
            get {
                return ResourceManager.GetString("FramesCreationByRetrievalModeFiltering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Criar Estruturas não pareadas em Revit a partir das partes retidas por interseção das linhas selecionadas no Revit.
        /// </summary>
        public static string FramesCreationByRetrievalModePicking {
            get {
                return ResourceManager.GetString("FramesCreationByRetrievalModePicking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Modelo de processamento aplicável aos elementos Estrutura.
        /// </summary>
        public static string FramesHandlingMode {
            get {
                return ResourceManager.GetString("FramesHandlingMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Tipo de estrutura.
        /// </summary>
        public static string FrameType {
            get {
                return ResourceManager.GetString("FrameType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ocultar elementos.
        /// </summary>
        public static string Hide {
            get {
                return ResourceManager.GetString("Hide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Create ceilings from rooms.
        /// </summary>
        public static string Image_CreateCeilingsFromRooms {
            get {
                return ResourceManager.GetString("Image_CreateCeilingsFromRooms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Create floors from frames.
        /// </summary>
        public static string Image_CreateFloorsFromFrames {
            get {
                return ResourceManager.GetString("Image_CreateFloorsFromFrames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Create floors from rooms.
        /// </summary>
        public static string Image_CreateFloorsFromRooms {
            get {
                return ResourceManager.GetString("Image_CreateFloorsFromRooms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Create frames from walls.
        /// </summary>
        public static string Image_CreateFramesFromWalls {
            get {
                return ResourceManager.GetString("Image_CreateFramesFromWalls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Create profiles from rooms.
        /// </summary>
        public static string Image_CreateProfilesFromRooms {
            get {
                return ResourceManager.GetString("Image_CreateProfilesFromRooms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Create profiles from walls.
        /// </summary>
        public static string Image_CreateProfilesFromWalls {
            get {
                return ResourceManager.GetString("Image_CreateProfilesFromWalls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Create rooms from walls.
        /// </summary>
        public static string Image_CreateRoomsFromWalls {
            get {
                return ResourceManager.GetString("Image_CreateRoomsFromWalls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Create wall finishes from boundaries.
        /// </summary>
        public static string Image_CreateWallFinishesFromBoundaries {
            get {
                return ResourceManager.GetString("Image_CreateWallFinishesFromBoundaries", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Create wall finishes from loose walls.
        /// </summary>
        public static string Image_CreateWallFinishesFromLooseWalls {
            get {
                return ResourceManager.GetString("Image_CreateWallFinishesFromLooseWalls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Create wall finishes from rooms.
        /// </summary>
        public static string Image_CreateWallFinishessFromRooms {
            get {
                return ResourceManager.GetString("Image_CreateWallFinishessFromRooms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Create walls from DWG lines.
        /// </summary>
        public static string Image_CreateWallsFromDWGLines {
            get {
                return ResourceManager.GetString("Image_CreateWallsFromDWGLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Create walls from rooms.
        /// </summary>
        public static string Image_CreateWallsFromRooms {
            get {
                return ResourceManager.GetString("Image_CreateWallsFromRooms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Edit detail lines.
        /// </summary>
        public static string Image_EditDWGLinesConvert {
            get {
                return ResourceManager.GetString("Image_EditDWGLinesConvert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Edit floors merging floors into a single one.
        /// </summary>
        public static string Image_EditFloorsMergeByFrames {
            get {
                return ResourceManager.GetString("Image_EditFloorsMergeByFrames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Edit frame positions.
        /// </summary>
        public static string Image_EditFramesChangePosition {
            get {
                return ResourceManager.GetString("Image_EditFramesChangePosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Edit hatch patterns.
        /// </summary>
        public static string Image_EditHatchPatternsAlign {
            get {
                return ResourceManager.GetString("Image_EditHatchPatternsAlign", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Edit wall parts by dividing them with dividing elements.
        /// </summary>
        public static string Image_EditPartsEditByDividingElements {
            get {
                return ResourceManager.GetString("Image_EditPartsEditByDividingElements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Edit wall parts by replacing their material.
        /// </summary>
        public static string Image_EditPartsEditByMaterial {
            get {
                return ResourceManager.GetString("Image_EditPartsEditByMaterial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Edit wall heights.
        /// </summary>
        public static string Image_EditWallsAdjustHeight {
            get {
                return ResourceManager.GetString("Image_EditWallsAdjustHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Edit wall types by adjusting them to their function.
        /// </summary>
        public static string Image_EditWallsAdjustTypeToFunction {
            get {
                return ResourceManager.GetString("Image_EditWallsAdjustTypeToFunction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Edit joining types.
        /// </summary>
        public static string Image_EditWallsChangeJoinType {
            get {
                return ResourceManager.GetString("Image_EditWallsChangeJoinType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Edit wall types by adjusting them to their function.
        /// </summary>
        public static string Image_EditWallsFromRoomsAdjustTypeToFunction {
            get {
                return ResourceManager.GetString("Image_EditWallsFromRoomsAdjustTypeToFunction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Split walls.
        /// </summary>
        public static string Image_EditWallsSplit {
            get {
                return ResourceManager.GetString("Image_EditWallsSplit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Delete wall types.
        /// </summary>
        public static string Image_EditWallTypesDelete {
            get {
                return ResourceManager.GetString("Image_EditWallTypesDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Importar Cômodos em Revit a partir do Arquivo CSV.
        /// </summary>
        public static string ImportRooms {
            get {
                return ResourceManager.GetString("ImportRooms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Categoria de elementos para interação.
        /// </summary>
        public static string InteractionCategory {
            get {
                return ResourceManager.GetString("InteractionCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atribuir elementos ao filtrar por categorias, famílias, tipos e parâmetros.
        /// </summary>
        public static string InteractionRetrievalModeFiltering {
            get {
                return ResourceManager.GetString("InteractionRetrievalModeFiltering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atribuir elementos com base em lista gerada pelo TL Filter.
        /// </summary>
        public static string InteractionRetrievalModeTLFilter {
            get {
                return ResourceManager.GetString("InteractionRetrievalModeTLFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Lista de elementos contidos que estão parcial ou totalmente cortados.
        /// </summary>
        public static string InteractionsLinstingBeingCut {
            get {
                return ResourceManager.GetString("InteractionsLinstingBeingCut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Lista de elementos que passíveis de serem cortados pelas paredes geradas.
        /// </summary>
        public static string InteractionsLinstingCanBeCut {
            get {
                return ResourceManager.GetString("InteractionsLinstingCanBeCut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Lista de elementos cortantes contidos pelas paredes geradas.
        /// </summary>
        public static string InteractionsLinstingCanCut {
            get {
                return ResourceManager.GetString("InteractionsLinstingCanCut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Lista de elementos que cortam parcial ou totalmente as paredes geradas.
        /// </summary>
        public static string InteractionsLinstingCut {
            get {
                return ResourceManager.GetString("InteractionsLinstingCut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Lista de elementos que interseccionam.
        /// </summary>
        public static string InteractionsLinstingIntersections {
            get {
                return ResourceManager.GetString("InteractionsLinstingIntersections", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Lista de elementos cuja junção pode ser alterada.
        /// </summary>
        public static string InteractionsLinstingJoined {
            get {
                return ResourceManager.GetString("InteractionsLinstingJoined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Parâmetro global de inteiro.
        /// </summary>
        public static string IntGlobalParameter {
            get {
                return ResourceManager.GetString("IntGlobalParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Isolar na vista ou no documento.
        /// </summary>
        public static string Isolate {
            get {
                return ResourceManager.GetString("Isolate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Unir.
        /// </summary>
        public static string Join {
            get {
                return ResourceManager.GetString("Join", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Juntar.
        /// </summary>
        public static string JoinType {
            get {
                return ResourceManager.GetString("JoinType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Função do elemento.
        /// </summary>
        public static string LayerFunction {
            get {
                return ResourceManager.GetString("LayerFunction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Parâmetro global de comprimento.
        /// </summary>
        public static string LenghtGlobalParameter {
            get {
                return ResourceManager.GetString("LenghtGlobalParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Aplicar as Estruturas: em contornos de pisos ou paredes; ou como perfis em coberturas.
        /// </summary>
        public static string LinesSources {
            get {
                return ResourceManager.GetString("LinesSources", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Tipo de linha.
        /// </summary>
        public static string LineType {
            get {
                return ResourceManager.GetString("LineType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Lista de fronteiras.
        /// </summary>
        public static string ListBoundaries {
            get {
                return ResourceManager.GetString("ListBoundaries", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Lista da filtragem no modelo Revit.
        /// </summary>
        public static string ListFilter {
            get {
                return ResourceManager.GetString("ListFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Lista de elementos interatuantes.
        /// </summary>
        public static string ListInteractingElements {
            get {
                return ResourceManager.GetString("ListInteractingElements", resourceCulture);
            }
        }
        
        public static string ListItemCounter {
            get {
                return ResourceManager.GetString("ListItemCounter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Separadores da lista.
        /// </summary>
        public static string ListSeparators {
            get {
                return ResourceManager.GetString("ListSeparators", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Adciona ou remove toda a lista filtrada à selecção atual.
        /// </summary>
        public static string ListToggleSelectionAll {
            get {
                return ResourceManager.GetString("ListToggleSelectionAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Fundir pisos criando um apenas com base na intersecção com as Estruturas.
        /// </summary>
        public static string MergeFloorsByFrames {
            get {
                return ResourceManager.GetString("MergeFloorsByFrames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Fundir as partes divididas entre si.
        /// </summary>
        public static string MergeParts {
            get {
                return ResourceManager.GetString("MergeParts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Espelhar Estruturas em relação ao plano da parede hospedeira.
        /// </summary>
        public static string MirrorFrames {
            get {
                return ResourceManager.GetString("MirrorFrames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Mover Estruturas para dentro das paredes hospedeiras.
        /// </summary>
        public static string MoveFrames {
            get {
                return ResourceManager.GetString("MoveFrames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Número de Estruturas.
        /// </summary>
        public static string NumberOfFrames {
            get {
                return ResourceManager.GetString("NumberOfFrames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Número de Estruturas bloqueado pelo administrador.
        /// </summary>
        public static string NumberOfFramesLocked {
            get {
                return ResourceManager.GetString("NumberOfFramesLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Comprimento do desfasamento.
        /// </summary>
        public static string OffsetLength {
            get {
                return ResourceManager.GetString("OffsetLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Comprimento do desfasamento bloqueado pelo administrador.
        /// </summary>
        public static string OffsetLengthLocked {
            get {
                return ResourceManager.GetString("OffsetLengthLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento livre.
        /// </summary>
        public static string PartFreeOffset {
            get {
                return ResourceManager.GetString("PartFreeOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento horizontal.
        /// </summary>
        public static string PartHorizontalOffset {
            get {
                return ResourceManager.GetString("PartHorizontalOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento em relação à face.
        /// </summary>
        public static string PartsFaceOffset {
            get {
                return ResourceManager.GetString("PartsFaceOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Material de substituição.
        /// </summary>
        public static string PartsMaterial {
            get {
                return ResourceManager.GetString("PartsMaterial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento vertical.
        /// </summary>
        public static string PartVerticalOffset {
            get {
                return ResourceManager.GetString("PartVerticalOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Mostrar parêntesis.
        /// </summary>
        public static string PasswordVisibilityHidden {
            get {
                return ResourceManager.GetString("PasswordVisibilityHidden", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ocultar parênteses.
        /// </summary>
        public static string PasswordVisibilityVisible {
            get {
                return ResourceManager.GetString("PasswordVisibilityVisible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Colar.
        /// </summary>
        public static string Paste {
            get {
                return ResourceManager.GetString("Paste", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento vertical.
        /// </summary>
        public static string ProfileElevation {
            get {
                return ResourceManager.GetString("ProfileElevation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento vertical bloqueado pelo administrador.
        /// </summary>
        public static string ProfileElevationLocked {
            get {
                return ResourceManager.GetString("ProfileElevationLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Tipo de perfil.
        /// </summary>
        public static string ProfileType {
            get {
                return ResourceManager.GetString("ProfileType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Afastamento para parede.
        /// </summary>
        public static string ProfileWallOffset {
            get {
                return ResourceManager.GetString("ProfileWallOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Afastamento para parede bloqueado pelo administrador.
        /// </summary>
        public static string ProfileWallOffsetLocked {
            get {
                return ResourceManager.GetString("ProfileWallOffsetLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Apaga as fronteiras para serem redesenhadas atendendo às atastrações estabelecidas.
        /// </summary>
        public static string RemoveBoundaries {
            get {
                return ResourceManager.GetString("RemoveBoundaries", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Limpar estado de cortado no modelo Revit.
        /// </summary>
        public static string RemoveCut {
            get {
                return ResourceManager.GetString("RemoveCut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Remover elementos do modelo Revit da lista unificada.
        /// </summary>
        public static string RemoveElements {
            get {
                return ResourceManager.GetString("RemoveElements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Remover pisos originais após a criação da fundição.
        /// </summary>
        public static string RemoveFloors {
            get {
                return ResourceManager.GetString("RemoveFloors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Apaga as linhas originárias após criar as Estruturas.
        /// </summary>
        public static string RemoveLines {
            get {
                return ResourceManager.GetString("RemoveLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Selecionar linhas para excluir em relação ao cômodo.
        /// </summary>
        public static string RemoveLinesFromRoomsByPicking {
            get {
                return ResourceManager.GetString("RemoveLinesFromRoomsByPicking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Selecione os elementos cortantes.
        /// </summary>
        public static string RemovePartsByPicking {
            get {
                return ResourceManager.GetString("RemovePartsByPicking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Remover cômodos copiados do modelo vinculado.
        /// </summary>
        public static string RemoveRooms {
            get {
                return ResourceManager.GetString("RemoveRooms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Apaga as aberturas e demais elementos quando da criação de paredes.
        /// </summary>
        public static string RemoveWalls {
            get {
                return ResourceManager.GetString("RemoveWalls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Selecionar paredes para excluir.
        /// </summary>
        public static string RemoveWallsByPicking {
            get {
                return ResourceManager.GetString("RemoveWallsByPicking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Material de substituição.
        /// </summary>
        public static string ReplacementMaterial {
            get {
                return ResourceManager.GetString("ReplacementMaterial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Resetar o desfasamento.
        /// </summary>
        public static string Reset {
            get {
                return ResourceManager.GetString("Reset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Resetar o plano de corte da vista atual.
        /// </summary>
        public static string ResetActiveView {
            get {
                return ResourceManager.GetString("ResetActiveView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atribuir partes ao filtrar por categorias, famílias, tipos e parâmetros.
        /// </summary>
        public static string RetrievalModeFiltering {
            get {
                return ResourceManager.GetString("RetrievalModeFiltering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atribuir partes a partir da interseção das linhas selecionadas do Revit com as já processadas.
        /// </summary>
        public static string RetrievalModePicking {
            get {
                return ResourceManager.GetString("RetrievalModePicking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Atribuir partes com base as entidades filtradas pelas ferramentas cloud de linhas.
        /// </summary>
        public static string RetrievalModeTLFilter {
            get {
                return ResourceManager.GetString("RetrievalModeTLFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Capturar fronteiras.
        /// </summary>
        public static string RetrieveBoundaries {
            get {
                return ResourceManager.GetString("RetrieveBoundaries", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Retrair elementos do modelo em Revit.
        /// </summary>
        public static string RetrieveElements {
            get {
                return ResourceManager.GetString("RetrieveElements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Capturar pisos.
        /// </summary>
        public static string RetrieveFloors {
            get {
                return ResourceManager.GetString("RetrieveFloors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Capturar linhas.
        /// </summary>
        public static string RetrieveLines {
            get {
                return ResourceManager.GetString("RetrieveLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Procurar e colocar na Lista de trabalho as paredes soltas.
        /// </summary>
        public static string RetrieveLooseWalls {
            get {
                return ResourceManager.GetString("RetrieveLooseWalls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Capturar elementos de divisão.
        /// </summary>
        public static string RetrievePartsByDividingElements {
            get {
                return ResourceManager.GetString("RetrievePartsByDividingElements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Procura e coloca na Lista de trabalho os cômodos presentes na vista atual.
        /// </summary>
        public static string RetrieveRooms {
            get {
                return ResourceManager.GetString("RetrieveRooms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Capturar partes de paredes.
        /// </summary>
        public static string RetrieveWalls {
            get {
                return ResourceManager.GetString("RetrieveWalls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Capturar partes de paredes.
        /// </summary>
        public static string RetrieveWallsByDividingElements {
            get {
                return ResourceManager.GetString("RetrieveWallsByDividingElements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Nível considerado para encontrar cômodos.
        /// </summary>
        public static string RoomLevels {
            get {
                return ResourceManager.GetString("RoomLevels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Prefixo para os nomes dos cômodos.
        /// </summary>
        public static string RoomPrefix {
            get {
                return ResourceManager.GetString("RoomPrefix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Definir valores para parâmetros.
        /// </summary>
        public static string SetMultipleParameterValues {
            get {
                return ResourceManager.GetString("SetMultipleParameterValues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Profundidade do peitoril.
        /// </summary>
        public static string SillDepth {
            get {
                return ResourceManager.GetString("SillDepth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Profundidade do peitoril bloqueado pelo administrador.
        /// </summary>
        public static string SillDepthLocked {
            get {
                return ResourceManager.GetString("SillDepthLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento vertical.
        /// </summary>
        public static string SillElevation {
            get {
                return ResourceManager.GetString("SillElevation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento vertical bloqueado pelo administrador.
        /// </summary>
        public static string SillElevationLocked {
            get {
                return ResourceManager.GetString("SillElevationLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Tipo de peitoril.
        /// </summary>
        public static string SillType {
            get {
                return ResourceManager.GetString("SillType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Deslizar para próximo.
        /// </summary>
        public static string SlideToNext {
            get {
                return ResourceManager.GetString("SlideToNext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Deslizar para anterior.
        /// </summary>
        public static string SlideToPrevious {
            get {
                return ResourceManager.GetString("SlideToPrevious", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Seccionar ou não aderência.
        /// </summary>
        public static string Solids_ToggleAdjacency {
            get {
                return ResourceManager.GetString("Solids_ToggleAdjacency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Permitir ou não acoplar Componentes CP#.
        /// </summary>
        public static string Solids_ToggleAllowDisJoin {
            get {
                return ResourceManager.GetString("Solids_ToggleAllowDisJoin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Excluir ou não elementos de divisão não estruturais.
        /// </summary>
        public static string Solids_ToggleExcludeNonStructural {
            get {
                return ResourceManager.GetString("Solids_ToggleExcludeNonStructural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Excluir ou não elementos de divisão estruturais.
        /// </summary>
        public static string Solids_ToggleExcludeStructural {
            get {
                return ResourceManager.GetString("Solids_ToggleExcludeStructural", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Criar faces seccionadas.
        /// </summary>
        public static string Solids_ToggleSplitFaces {
            get {
                return ResourceManager.GetString("Solids_ToggleSplitFaces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Dividir as paredes geradas.
        /// </summary>
        public static string SplitWalls {
            get {
                return ResourceManager.GetString("SplitWalls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Trocar.
        /// </summary>
        public static string Switch {
            get {
                return ResourceManager.GetString("Switch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a E-mail.
        /// </summary>
        public static string TLEmail {
            get {
                return ResourceManager.GetString("TLEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Página no Instagram.
        /// </summary>
        public static string TLInstagramPage {
            get {
                return ResourceManager.GetString("TLInstagramPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Página no LinkedIn.
        /// </summary>
        public static string TLLinkedInPage {
            get {
                return ResourceManager.GetString("TLLinkedInPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Página no TikTok.
        /// </summary>
        public static string TLTikTokPage {
            get {
                return ResourceManager.GetString("TLTikTokPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Site.
        /// </summary>
        public static string TLWebsite {
            get {
                return ResourceManager.GetString("TLWebsite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ajustar tipo de parede.
        /// </summary>
        public static string ToggleAdjustWallTypeToFunction {
            get {
                return ResourceManager.GetString("ToggleAdjustWallTypeToFunction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Permitir juntar.
        /// </summary>
        public static string ToggleAllowJoin {
            get {
                return ResourceManager.GetString("ToggleAllowJoin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Capturar de modelos vinculados.
        /// </summary>
        public static string ToggleAllowLinkedModels {
            get {
                return ResourceManager.GetString("ToggleAllowLinkedModels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Modo de montagem de paredes compostas.
        /// </summary>
        public static string ToggleAssemblyModeCompound {
            get {
                return ResourceManager.GetString("ToggleAssemblyModeCompound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Modo de montagem para múltiplas paredes.
        /// </summary>
        public static string ToggleAssemblyModeMultipleWalls {
            get {
                return ResourceManager.GetString("ToggleAssemblyModeMultipleWalls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Criar paredes contínuas.
        /// </summary>
        public static string ToggleCreateContinuousWalls {
            get {
                return ResourceManager.GetString("ToggleCreateContinuousWalls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Criar tipos para diferentes larguras.
        /// </summary>
        public static string ToggleCreateTypeForWidth {
            get {
                return ResourceManager.GetString("ToggleCreateTypeForWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Crie todas as partes.
        /// </summary>
        public static string ToggleCreateWallParts {
            get {
                return ResourceManager.GetString("ToggleCreateWallParts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Apagar linhas originais depois das paredes criadas.
        /// </summary>
        public static string ToggleDeleteLinesAfterCreation {
            get {
                return ResourceManager.GetString("ToggleDeleteLinesAfterCreation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Limite inferior da arvore abaixo.
        /// </summary>
        public static string ToggleDividingEdgeInferiorAbove {
            get {
                return ResourceManager.GetString("ToggleDividingEdgeInferiorAbove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Limite inferior da arvore abaixo.
        /// </summary>
        public static string ToggleDividingEdgeInferiorBelow {
            get {
                return ResourceManager.GetString("ToggleDividingEdgeInferiorBelow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Limite superior da arvore acima.
        /// </summary>
        public static string ToggleDividingEdgeSuperiorAbove {
            get {
                return ResourceManager.GetString("ToggleDividingEdgeSuperiorAbove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Limite superior da arvore abaixo.
        /// </summary>
        public static string ToggleDividingEdgeSuperiorBelow {
            get {
                return ResourceManager.GetString("ToggleDividingEdgeSuperiorBelow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A partir da base.
        /// </summary>
        public static string ToggleDivisionDirectionModeFromBase {
            get {
                return ResourceManager.GetString("ToggleDivisionDirectionModeFromBase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A partir do fim.
        /// </summary>
        public static string ToggleDivisionDirectionModeFromEnd {
            get {
                return ResourceManager.GetString("ToggleDivisionDirectionModeFromEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A partir do inicio.
        /// </summary>
        public static string ToggleDivisionDirectionModeFromStart {
            get {
                return ResourceManager.GetString("ToggleDivisionDirectionModeFromStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a A partir do topo.
        /// </summary>
        public static string ToggleDivisionDirectionModeFromTop {
            get {
                return ResourceManager.GetString("ToggleDivisionDirectionModeFromTop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a No modo Base, adiciona ou remove por parte. Nos demais modos, adiciona ou remove globalmente.
        /// </summary>
        public static string ToggleExclusionModificationModeAtBase {
            get {
                return ResourceManager.GetString("ToggleExclusionModificationModeAtBase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a No modo Fim, adiciona ou remove por parte. Nos demais modos, adiciona ou remove globalmente.
        /// </summary>
        public static string ToggleExclusionModificationModeAtEnd {
            get {
                return ResourceManager.GetString("ToggleExclusionModificationModeAtEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a No modo Inicio, adiciona ou remove por parte. Nos demais modos, adiciona ou remove globalmente.
        /// </summary>
        public static string ToggleExclusionModificationModeAtStart {
            get {
                return ResourceManager.GetString("ToggleExclusionModificationModeAtStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a No modo  Topo, adiciona ou remove por parte. Nos demais modos, adiciona ou remove globalmente.
        /// </summary>
        public static string ToggleExclusionModificationModeAtTop {
            get {
                return ResourceManager.GetString("ToggleExclusionModificationModeAtTop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Inverter paredes existentes que ficarem com referência externa.
        /// </summary>
        public static string ToggleFlipReversedExternalWalls {
            get {
                return ResourceManager.GetString("ToggleFlipReversedExternalWalls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Forçar tipo de junção.
        /// </summary>
        public static string ToggleForceJoinType {
            get {
                return ResourceManager.GetString("ToggleForceJoinType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ordenar a criação de Estruturas a partir do meio da parede em direção ao fim.
        /// </summary>
        public static string ToggleFramePlacementFromCenterToEnd {
            get {
                return ResourceManager.GetString("ToggleFramePlacementFromCenterToEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ordenar a criação de Estruturas a partir do meio da parede em direção ao incio.
        /// </summary>
        public static string ToggleFramePlacementFromCenterToStart {
            get {
                return ResourceManager.GetString("ToggleFramePlacementFromCenterToStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ordenar a criação de Estruturas para dividir equidistantemente entre si.
        /// </summary>
        public static string ToggleFramePlacementModeEquidistant {
            get {
                return ResourceManager.GetString("ToggleFramePlacementModeEquidistant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ordenar a criação de Estruturas a partir do fim em direção ao início.
        /// </summary>
        public static string ToggleFramePlacementModeFromEndToStart {
            get {
                return ResourceManager.GetString("ToggleFramePlacementModeFromEndToStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ordenar a criação de Estruturas a partir do início em direção ao fim.
        /// </summary>
        public static string ToggleFramePlacementModeFromStartToEnd {
            get {
                return ResourceManager.GetString("ToggleFramePlacementModeFromStartToEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Listando interações Being Cut.
        /// </summary>
        public static string ToggleInteractionCheckBeingCut {
            get {
                return ResourceManager.GetString("ToggleInteractionCheckBeingCut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Listando interações Can Be Cut.
        /// </summary>
        public static string ToggleInteractionCheckCanBeCut {
            get {
                return ResourceManager.GetString("ToggleInteractionCheckCanBeCut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Listando interações Can Cut.
        /// </summary>
        public static string ToggleInteractionCheckCanCut {
            get {
                return ResourceManager.GetString("ToggleInteractionCheckCanCut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Listando interações Cutted.
        /// </summary>
        public static string ToggleInteractionCheckCut {
            get {
                return ResourceManager.GetString("ToggleInteractionCheckCut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Listando interações Intersections.
        /// </summary>
        public static string ToggleInteractionCheckIntersections {
            get {
                return ResourceManager.GetString("ToggleInteractionCheckIntersections", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Listando interações Joined.
        /// </summary>
        public static string ToggleInteractionCheckJoined {
            get {
                return ResourceManager.GetString("ToggleInteractionCheckJoined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Bloquear parâmetro por administrador.
        /// </summary>
        public static string ToggleIntGlobalParameterLock {
            get {
                return ResourceManager.GetString("ToggleIntGlobalParameterLock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Juntar geometria.
        /// </summary>
        public static string ToggleJoinGeometry {
            get {
                return ResourceManager.GetString("ToggleJoinGeometry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Bloquear parâmetro por administrador.
        /// </summary>
        public static string ToggleLengthGlobalParameterLock {
            get {
                return ResourceManager.GetString("ToggleLengthGlobalParameterLock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Manter proximidade de baixar, e alta das paredes soltas.
        /// </summary>
        public static string ToggleLooseByLowerHigherLock {
            get {
                return ResourceManager.GetString("ToggleLooseByLowerHigherLock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Forçar junção de encontro.
        /// </summary>
        public static string ToggleMiterJoin {
            get {
                return ResourceManager.GetString("ToggleMiterJoin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Tomar o plano de referência pela Base das partes dos cômodos.
        /// </summary>
        public static string ToggleOffsetReferenceModeBase {
            get {
                return ResourceManager.GetString("ToggleOffsetReferenceModeBase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Tomar o plano de referência pelo fim dos cômodos.
        /// </summary>
        public static string ToggleOffsetReferenceModeEnd {
            get {
                return ResourceManager.GetString("ToggleOffsetReferenceModeEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Tomar o plano de referência pelo inicio dos cômodos.
        /// </summary>
        public static string ToggleOffsetReferenceModeStart {
            get {
                return ResourceManager.GetString("ToggleOffsetReferenceModeStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Tomar o plano de referência pelo topo das partes dos cômodos.
        /// </summary>
        public static string ToggleOffsetReferenceModeTop {
            get {
                return ResourceManager.GetString("ToggleOffsetReferenceModeTop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Aderência inferior na árvore abaixo.
        /// </summary>
        public static string TogglePartsDividingEdgeInferiorAbove {
            get {
                return ResourceManager.GetString("TogglePartsDividingEdgeInferiorAbove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Aderência inferior na árvore abaixo.
        /// </summary>
        public static string TogglePartsDividingEdgeInferiorBelow {
            get {
                return ResourceManager.GetString("TogglePartsDividingEdgeInferiorBelow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Aderência superior na árvore acima.
        /// </summary>
        public static string TogglePartsDividingEdgeSuperiorAbove {
            get {
                return ResourceManager.GetString("TogglePartsDividingEdgeSuperiorAbove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Dividir as partes pelos elementos de divisão.
        /// </summary>
        public static string TogglePartsModeDivision {
            get {
                return ResourceManager.GetString("TogglePartsModeDivision", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Excluir as partes locais dos elementos de bloqueio.
        /// </summary>
        public static string TogglePartsModeExclusion {
            get {
                return ResourceManager.GetString("TogglePartsModeExclusion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Fundir as partes.
        /// </summary>
        public static string TogglePartsModeMergence {
            get {
                return ResourceManager.GetString("TogglePartsModeMergence", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento posição para perfis que derivarão das Estruturas.
        /// </summary>
        public static string TogglePartsModeOffset {
            get {
                return ResourceManager.GetString("TogglePartsModeOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Substituir materiais das partes dos elementos filtrados.
        /// </summary>
        public static string TogglePartsModeReplacement {
            get {
                return ResourceManager.GetString("TogglePartsModeReplacement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ativar ou não uso de acréscimos no topo das paredes.
        /// </summary>
        public static string TogglePreventCurtainWallOffset {
            get {
                return ResourceManager.GetString("TogglePreventCurtainWallOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Considerar face externa das paredes relativas à função.
        /// </summary>
        public static string ToggleProfilePlacementModeAdditionExterior {
            get {
                return ResourceManager.GetString("ToggleProfilePlacementModeAdditionExterior", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Considerar face interna das paredes relativas à função.
        /// </summary>
        public static string ToggleProfilePlacementModeAdditionInterior {
            get {
                return ResourceManager.GetString("ToggleProfilePlacementModeAdditionInterior", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a No modo Base, adiciona ou remove por parte. Nos demais modos, criam ou sobem ou descem globalmente o plano de corte de vista.
        /// </summary>
        public static string ToggleReplacementModificationModeAtBase {
            get {
                return ResourceManager.GetString("ToggleReplacementModificationModeAtBase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a No modo Final, sobe ou desce por parte. Nos demais modos, sobe ou desce globalmente o plano de corte de vista.
        /// </summary>
        public static string ToggleReplacementModificationModeAtEnd {
            get {
                return ResourceManager.GetString("ToggleReplacementModificationModeAtEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a No modo Inicio, sobe ou desce por parte. Nos demais modos, sobe ou desce globalmente o plano de corte de vista.
        /// </summary>
        public static string ToggleReplacementModificationModeAtStart {
            get {
                return ResourceManager.GetString("ToggleReplacementModificationModeAtStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a No modo  Topo, sobe ou desce por parte. Nos demais modos, sobe ou desce globalmente o plano de corte de vista.
        /// </summary>
        public static string ToggleReplacementModificationModeAtTop {
            get {
                return ResourceManager.GetString("ToggleReplacementModificationModeAtTop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Aderir as paredes aos cômodos do teto ou piso.
        /// </summary>
        public static string ToggleRoomBoundingForNewWalls {
            get {
                return ResourceManager.GetString("ToggleRoomBoundingForNewWalls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ativar ou desativar a seleção na lista unificada.
        /// </summary>
        public static string ToggleSelection {
            get {
                return ResourceManager.GetString("ToggleSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ativar o modo Picking.
        /// </summary>
        public static string ToggleSelectionModeFiltering {
            get {
                return ResourceManager.GetString("ToggleSelectionModeFiltering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ativar o modo Picking.
        /// </summary>
        public static string ToggleSelectionModePicking {
            get {
                return ResourceManager.GetString("ToggleSelectionModePicking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Considerar como Parede Única.
        /// </summary>
        public static string ToggleSillPositionCenter {
            get {
                return ResourceManager.GetString("ToggleSillPositionCenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Considerar a Parede Externa.
        /// </summary>
        public static string ToggleSillPositionExternal {
            get {
                return ResourceManager.GetString("ToggleSillPositionExternal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Considerar a Parede Interna.
        /// </summary>
        public static string ToggleSillPositionInternal {
            get {
                return ResourceManager.GetString("ToggleSillPositionInternal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Bloquear espessura.
        /// </summary>
        public static string ToggleThicknessLock {
            get {
                return ResourceManager.GetString("ToggleThicknessLock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Ativar ou desativar a marcação como Linha posicional.
        /// </summary>
        public static string ToggleUseAsCenterlines {
            get {
                return ResourceManager.GetString("ToggleUseAsCenterlines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Capturas preferencialmente as linhas mais longas quando há alternativa de comprimentos.
        /// </summary>
        public static string ToggleUseLongestLines {
            get {
                return ResourceManager.GetString("ToggleUseLongestLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Criar acabamentos de paredes adicionalmente às paredes.
        /// </summary>
        public static string ToggleWallFinishPlacementModeAdditionExterior {
            get {
                return ResourceManager.GetString("ToggleWallFinishPlacementModeAdditionExterior", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Criar acabamentos de paredes adicionalmente às paredes.
        /// </summary>
        public static string ToggleWallFinishPlacementModeAdditionInterior {
            get {
                return ResourceManager.GetString("ToggleWallFinishPlacementModeAdditionInterior", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Criar acabamentos de paredes em substituição às paredes.
        /// </summary>
        public static string ToggleWallFinishPlacementModeReplacementExterior {
            get {
                return ResourceManager.GetString("ToggleWallFinishPlacementModeReplacementExterior", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Criar acabamentos de paredes em substituição às paredes.
        /// </summary>
        public static string ToggleWallFinishPlacementModeReplacementInterior {
            get {
                return ResourceManager.GetString("ToggleWallFinishPlacementModeReplacementInterior", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Considerar: Na Base, as linhas tocarão o plano de construção; No topo, o topo das paredes tocará o plano de construção.
        /// </summary>
        public static string ToggleWallsReferenceEdgeInferior {
            get {
                return ResourceManager.GetString("ToggleWallsReferenceEdgeInferior", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Considerar: Na Base, as linhas tocarão o plano de construção; No topo, o topo das paredes tocará o plano de construção.
        /// </summary>
        public static string ToggleWallsReferenceEdgeSuperior {
            get {
                return ResourceManager.GetString("ToggleWallsReferenceEdgeSuperior", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Bloquear desfasamento por administrador.
        /// </summary>
        public static string ToggleWallTopOffsetLock {
            get {
                return ResourceManager.GetString("ToggleWallTopOffsetLock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Enviar os itens da Lista de Trabalho para destino previamente escolhido pelo usuário.
        /// </summary>
        public static string ToolTipPart_SendItemsToDestinationDescription {
            get {
                return ResourceManager.GetString("ToolTipPart_SendItemsToDestinationDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Enviar para destino.
        /// </summary>
        public static string ToolTipPart_SendItemsToDestinationTitle {
            get {
                return ResourceManager.GetString("ToolTipPart_SendItemsToDestinationTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Revelar elementos.
        /// </summary>
        public static string Unhide {
            get {
                return ResourceManager.GetString("Unhide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desacoplar.
        /// </summary>
        public static string Unjoin {
            get {
                return ResourceManager.GetString("Unjoin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento vertical.
        /// </summary>
        public static string WallElevation {
            get {
                return ResourceManager.GetString("WallElevation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento vertical bloqueado pelo administrador.
        /// </summary>
        public static string WallElevationLocked {
            get {
                return ResourceManager.GetString("WallElevationLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Capturar finalizações de extremidades das paredes por:.
        /// </summary>
        public static string WallEndsFinishesByRetrievalMode {
            get {
                return ResourceManager.GetString("WallEndsFinishesByRetrievalMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Função da parede.
        /// </summary>
        public static string WallFunction {
            get {
                return ResourceManager.GetString("WallFunction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Altura das paredes.
        /// </summary>
        public static string WallHeight {
            get {
                return ResourceManager.GetString("WallHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Bloquear pelo administrador.
        /// </summary>
        public static string WallHeight_Toggle {
            get {
                return ResourceManager.GetString("WallHeight_Toggle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Bloquear pelo administrador.
        /// </summary>
        public static string WallHeight_ToggleLocked {
            get {
                return ResourceManager.GetString("WallHeight_ToggleLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Inserir a parede entre o topo baixo e a linha inferior.
        /// </summary>
        public static string WallInsertionModeInferior {
            get {
                return ResourceManager.GetString("WallInsertionModeInferior", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Inserir a parede entre o topo superior e a linha superior.
        /// </summary>
        public static string WallInsertionModeSuperior {
            get {
                return ResourceManager.GetString("WallInsertionModeSuperior", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Criar paredes em Revit a partir das partes retidas por interseção das linhas selecionadas no Revit.
        /// </summary>
        public static string WallsCreationByRetrievalMode {
            get {
                return ResourceManager.GetString("WallsCreationByRetrievalMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Criar paredes em Revit a partir das linhas dos cômodos.
        /// </summary>
        public static string WallsCreationByRoomLinesMode {
            get {
                return ResourceManager.GetString("WallsCreationByRoomLinesMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Acabamento das paredes.
        /// </summary>
        public static string WallsFinishMode {
            get {
                return ResourceManager.GetString("WallsFinishMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Nível de topo extremo.
        /// </summary>
        public static string WallTopLevel {
            get {
                return ResourceManager.GetString("WallTopLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento do topo das paredes.
        /// </summary>
        public static string WallTopOffset {
            get {
                return ResourceManager.GetString("WallTopOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Bloquear pelo administrador.
        /// </summary>
        public static string WallTopOffset_Toggle {
            get {
                return ResourceManager.GetString("WallTopOffset_Toggle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Bloquear pelo administrador.
        /// </summary>
        public static string WallTopOffset_ToggleLocked {
            get {
                return ResourceManager.GetString("WallTopOffset_ToggleLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Tipo de parede com o qual as paredes serão criadas.
        /// </summary>
        public static string WallType {
            get {
                return ResourceManager.GetString("WallType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Número de casas decimais para constar na nomenclatura do Tipo de parede.
        /// </summary>
        public static string WallTypeRoundingPlaces {
            get {
                return ResourceManager.GetString("WallTypeRoundingPlaces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Número de casas decimais para constar na nomenclatura do Tipo de parede bloqueado pelo administrador.
        /// </summary>
        public static string WallTypeRoundingPlacesLocked {
            get {
                return ResourceManager.GetString("WallTypeRoundingPlacesLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Tipos de paredes que serão criadas.
        /// </summary>
        public static string WallTypes {
            get {
                return ResourceManager.GetString("WallTypes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Valor máximo da amplitude para considerar a largura das paredes atual.
        /// </summary>
        public static string WallWidthMax {
            get {
                return ResourceManager.GetString("WallWidthMax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Valor máximo da amplitude para considerar a largura das paredes atual bloqueado pelo administrador.
        /// </summary>
        public static string WallWidthMaxLocked {
            get {
                return ResourceManager.GetString("WallWidthMaxLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Valor mínimo da amplitude para considerar a largura das paredes atual.
        /// </summary>
        public static string WallWidthMin {
            get {
                return ResourceManager.GetString("WallWidthMin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Valor mínimo da amplitude para considerar a largura das paredes atual bloqueado pelo administrador.
        /// </summary>
        public static string WallWidthMinLocked {
            get {
                return ResourceManager.GetString("WallWidthMinLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Fechar.
        /// </summary>
        public static string WinClose {
            get {
                return ResourceManager.GetString("WinClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Maximizar ou restaurar.
        /// </summary>
        public static string WinMaximizeRestore {
            get {
                return ResourceManager.GetString("WinMaximizeRestore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Minimizar.
        /// </summary>
        public static string WinMinimize {
            get {
                return ResourceManager.GetString("WinMinimize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Tipo de parede com o qual as paredes Core serão criadas.
        /// </summary>
        public static string Xpress_CoreWallsType {
            get {
                return ResourceManager.GetString("Xpress_CoreWallsType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento vertical das portas.
        /// </summary>
        public static string Xpress_DoorElevation {
            get {
                return ResourceManager.GetString("Xpress_DoorElevation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento vertical das portas bloqueado pelo administrador.
        /// </summary>
        public static string Xpress_DoorElevationLocked {
            get {
                return ResourceManager.GetString("Xpress_DoorElevationLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento horizontal das portas.
        /// </summary>
        public static string Xpress_DoorHorizontalOffset {
            get {
                return ResourceManager.GetString("Xpress_DoorHorizontalOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento horizontal das portas bloqueado pelo administrador.
        /// </summary>
        public static string Xpress_DoorHorizontalOffsetLocked {
            get {
                return ResourceManager.GetString("Xpress_DoorHorizontalOffsetLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Tipo de porta.
        /// </summary>
        public static string Xpress_DoorType {
            get {
                return ResourceManager.GetString("Xpress_DoorType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Material do revestimento externo.
        /// </summary>
        public static string Xpress_ExtFinishMaterial {
            get {
                return ResourceManager.GetString("Xpress_ExtFinishMaterial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Tipo da parede para o revestimento externo.
        /// </summary>
        public static string Xpress_ExtFinishWallType {
            get {
                return ResourceManager.GetString("Xpress_ExtFinishWallType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Espessura do revestimento externo.
        /// </summary>
        public static string Xpress_FinishThickness {
            get {
                return ResourceManager.GetString("Xpress_FinishThickness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Espessura do revestimento bloqueado pelo administrador.
        /// </summary>
        public static string Xpress_FinishThicknessLocked {
            get {
                return ResourceManager.GetString("Xpress_FinishThicknessLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Material do revestimento interno.
        /// </summary>
        public static string Xpress_IntFinishMaterial {
            get {
                return ResourceManager.GetString("Xpress_IntFinishMaterial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Tipo da parede para o revestimento externo.
        /// </summary>
        public static string Xpress_IntFinishWallType {
            get {
                return ResourceManager.GetString("Xpress_IntFinishWallType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Procura e coloca na lista de trabalho os cômodos presentes na vista atual.
        /// </summary>
        public static string Xpress_RetrieveRooms {
            get {
                return ResourceManager.GetString("Xpress_RetrieveRooms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento vertical das janelas.
        /// </summary>
        public static string Xpress_WindowElevation {
            get {
                return ResourceManager.GetString("Xpress_WindowElevation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento vertical das janelas bloqueado pelo administrador.
        /// </summary>
        public static string Xpress_WindowElevationLocked {
            get {
                return ResourceManager.GetString("Xpress_WindowElevationLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento horizontal das janelas.
        /// </summary>
        public static string Xpress_WindowHorizontalOffset {
            get {
                return ResourceManager.GetString("Xpress_WindowHorizontalOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Desfasamento horizontal das portas bloqueado pelo administrador.
        /// </summary>
        public static string Xpress_WindowHorizontalOffsetLocked {
            get {
                return ResourceManager.GetString("Xpress_WindowHorizontalOffsetLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Tipo de janela.
        /// </summary>
        public static string Xpress_WindowType {
            get {
                return ResourceManager.GetString("Xpress_WindowType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pesquisa uma cadeia de caracteres localizada semelhante a Zoom nos elementos selecionados e nas linhas de seleção da lista da ferramenta.
        /// </summary>
        public static string ZoomToFit {
            get {
                return ResourceManager.GetString("ZoomToFit", resourceCulture);
            }
        }
    }
}
