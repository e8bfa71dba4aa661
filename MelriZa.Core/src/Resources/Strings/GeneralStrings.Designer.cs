namespace MelriZa.Resources.Strings {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class GeneralStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal GeneralStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MelriZa.Resources.Strings.GeneralStrings", typeof(GeneralStrings).Assembly);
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
        
        public static string Action_Copy {
            get {
                return ResourceManager.GetString("Action_Copy", resourceCulture);
            }
        }
        
        public static string AppEdition_Debug {
            get {
                return ResourceManager.GetString("AppEdition_Debug", resourceCulture);
            }
        }
        
        public static string AppEdition_Development {
            get {
                return ResourceManager.GetString("AppEdition_Development", resourceCulture);
            }
        }
        
        public static string AppEdition_Enterprise {
            get {
                return ResourceManager.GetString("AppEdition_Enterprise", resourceCulture);
            }
        }
        
        public static string AppEdition_Entitled {
            get {
                return ResourceManager.GetString("AppEdition_Entitled", resourceCulture);
            }
        }
        
        public static string AppEdition_Free {
            get {
                return ResourceManager.GetString("AppEdition_Free", resourceCulture);
            }
        }
        
        public static string AppEdition_HardwareLocked {
            get {
                return ResourceManager.GetString("AppEdition_HardwareLocked", resourceCulture);
            }
        }
        
        public static string AppEdition_Offline {
            get {
                return ResourceManager.GetString("AppEdition_Offline", resourceCulture);
            }
        }
        
        public static string AppEdition_Online {
            get {
                return ResourceManager.GetString("AppEdition_Online", resourceCulture);
            }
        }
        
        public static string AppEdition_Partnership {
            get {
                return ResourceManager.GetString("AppEdition_Partnership", resourceCulture);
            }
        }
        
        public static string AppEdition_Subscription {
            get {
                return ResourceManager.GetString("AppEdition_Subscription", resourceCulture);
            }
        }
        
        public static string AppEdition_Trial {
            get {
                return ResourceManager.GetString("AppEdition_Trial", resourceCulture);
            }
        }
        
        public static string Category_AllCategories {
            get {
                return ResourceManager.GetString("Category_AllCategories", resourceCulture);
            }
        }
        
        public static string Category_SelectCategory {
            get {
                return ResourceManager.GetString("Category_SelectCategory", resourceCulture);
            }
        }
        
        public static string Creation_Ceilings {
            get {
                return ResourceManager.GetString("Creation_Ceilings", resourceCulture);
            }
        }
        
        public static string Creation_Floors {
            get {
                return ResourceManager.GetString("Creation_Floors", resourceCulture);
            }
        }
        
        public static string Creation_Frames {
            get {
                return ResourceManager.GetString("Creation_Frames", resourceCulture);
            }
        }
        
        public static string Creation_None {
            get {
                return ResourceManager.GetString("Creation_None", resourceCulture);
            }
        }
        
        public static string Creation_Profiles {
            get {
                return ResourceManager.GetString("Creation_Profiles", resourceCulture);
            }
        }
        
        public static string Creation_Rooms {
            get {
                return ResourceManager.GetString("Creation_Rooms", resourceCulture);
            }
        }
        
        public static string Creation_WallFinishes {
            get {
                return ResourceManager.GetString("Creation_WallFinishes", resourceCulture);
            }
        }
        
        public static string Creation_Walls {
            get {
                return ResourceManager.GetString("Creation_Walls", resourceCulture);
            }
        }
        
        public static string Edition_AdjustHeight {
            get {
                return ResourceManager.GetString("Edition_AdjustHeight", resourceCulture);
            }
        }
        
        public static string Edition_AdjustTypeToFunction {
            get {
                return ResourceManager.GetString("Edition_AdjustTypeToFunction", resourceCulture);
            }
        }
        
        public static string Edition_Align {
            get {
                return ResourceManager.GetString("Edition_Align", resourceCulture);
            }
        }
        
        public static string Edition_ChangeJoinType {
            get {
                return ResourceManager.GetString("Edition_ChangeJoinType", resourceCulture);
            }
        }
        
        public static string Edition_ChangePosition {
            get {
                return ResourceManager.GetString("Edition_ChangePosition", resourceCulture);
            }
        }
        
        public static string Edition_Convert {
            get {
                return ResourceManager.GetString("Edition_Convert", resourceCulture);
            }
        }
        
        public static string Edition_Delete {
            get {
                return ResourceManager.GetString("Edition_Delete", resourceCulture);
            }
        }
        
        public static string Edition_EditByDividingElements {
            get {
                return ResourceManager.GetString("Edition_EditByDividingElements", resourceCulture);
            }
        }
        
        public static string Edition_EditByMaterial {
            get {
                return ResourceManager.GetString("Edition_EditByMaterial", resourceCulture);
            }
        }
        
        public static string Edition_None {
            get {
                return ResourceManager.GetString("Edition_None", resourceCulture);
            }
        }
        
        public static string Edition_Split {
            get {
                return ResourceManager.GetString("Edition_Split", resourceCulture);
            }
        }
        
        public static string Edition_TileMerge {
            get {
                return ResourceManager.GetString("Edition_TileMerge", resourceCulture);
            }
        }
        
        public static string EditionSourceElements_Floors {
            get {
                return ResourceManager.GetString("EditionSourceElements_Floors", resourceCulture);
            }
        }
        
        public static string EditionSourceElements_Frames {
            get {
                return ResourceManager.GetString("EditionSourceElements_Frames", resourceCulture);
            }
        }
        
        public static string EditionSourceElements_HatchPatterns {
            get {
                return ResourceManager.GetString("EditionSourceElements_HatchPatterns", resourceCulture);
            }
        }
        
        public static string EditionSourceElements_Lines {
            get {
                return ResourceManager.GetString("EditionSourceElements_Lines", resourceCulture);
            }
        }
        
        public static string EditionSourceElements_None {
            get {
                return ResourceManager.GetString("EditionSourceElements_None", resourceCulture);
            }
        }
        
        public static string EditionSourceElements_Parts {
            get {
                return ResourceManager.GetString("EditionSourceElements_Parts", resourceCulture);
            }
        }
        
        public static string EditionSourceElements_Walls {
            get {
                return ResourceManager.GetString("EditionSourceElements_Walls", resourceCulture);
            }
        }
        
        public static string EditionSourceElements_WallsFromRooms {
            get {
                return ResourceManager.GetString("EditionSourceElements_WallsFromRooms", resourceCulture);
            }
        }
        
        public static string EditionSourceElements_WallTypes {
            get {
                return ResourceManager.GetString("EditionSourceElements_WallTypes", resourceCulture);
            }
        }
        
        public static string Level_Above {
            get {
                return ResourceManager.GetString("Level_Above", resourceCulture);
            }
        }
        
        public static string Level_AllLevels {
            get {
                return ResourceManager.GetString("Level_AllLevels", resourceCulture);
            }
        }
        
        public static string Level_RoomLevel {
            get {
                return ResourceManager.GetString("Level_RoomLevel", resourceCulture);
            }
        }
        
        public static string LinesMode_ModelLines {
            get {
                return ResourceManager.GetString("LinesMode_ModelLines", resourceCulture);
            }
        }
        
        public static string LinesMode_RoomSeparators {
            get {
                return ResourceManager.GetString("LinesMode_RoomSeparators", resourceCulture);
            }
        }
        
        public static string Material_AllMaterials {
            get {
                return ResourceManager.GetString("Material_AllMaterials", resourceCulture);
            }
        }
        
        public static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        public static string Property_Category {
            get {
                return ResourceManager.GetString("Property_Category", resourceCulture);
            }
        }
        
        public static string Property_ElementsCount {
            get {
                return ResourceManager.GetString("Property_ElementsCount", resourceCulture);
            }
        }
        
        public static string Property_FamilyName {
            get {
                return ResourceManager.GetString("Property_FamilyName", resourceCulture);
            }
        }
        
        public static string Property_Id {
            get {
                return ResourceManager.GetString("Property_Id", resourceCulture);
            }
        }
        
        public static string Property_Level {
            get {
                return ResourceManager.GetString("Property_Level", resourceCulture);
            }
        }
        
        public static string Property_Material {
            get {
                return ResourceManager.GetString("Property_Material", resourceCulture);
            }
        }
        
        public static string Property_Name {
            get {
                return ResourceManager.GetString("Property_Name", resourceCulture);
            }
        }
        
        public static string Property_RowContent {
            get {
                return ResourceManager.GetString("Property_RowContent", resourceCulture);
            }
        }
        
        public static string Property_RowContentCSV {
            get {
                return ResourceManager.GetString("Property_RowContentCSV", resourceCulture);
            }
        }
        
        public static string Property_Type {
            get {
                return ResourceManager.GetString("Property_Type", resourceCulture);
            }
        }
        
        public static string RoomCategoryName {
            get {
                return ResourceManager.GetString("RoomCategoryName", resourceCulture);
            }
        }
        
        public static string SourceElements_Boundaries {
            get {
                return ResourceManager.GetString("SourceElements_Boundaries", resourceCulture);
            }
        }
        
        public static string SourceElements_Floors {
            get {
                return ResourceManager.GetString("SourceElements_Floors", resourceCulture);
            }
        }
        
        public static string SourceElements_Frames {
            get {
                return ResourceManager.GetString("SourceElements_Frames", resourceCulture);
            }
        }
        
        public static string SourceElements_HatchPatterns {
            get {
                return ResourceManager.GetString("SourceElements_HatchPatterns", resourceCulture);
            }
        }
        
        public static string SourceElements_Lines {
            get {
                return ResourceManager.GetString("SourceElements_Lines", resourceCulture);
            }
        }
        
        public static string SourceElements_LooseWalls {
            get {
                return ResourceManager.GetString("SourceElements_LooseWalls", resourceCulture);
            }
        }
        
        public static string SourceElements_None {
            get {
                return ResourceManager.GetString("SourceElements_None", resourceCulture);
            }
        }
        
        public static string SourceElements_Parts {
            get {
                return ResourceManager.GetString("SourceElements_Parts", resourceCulture);
            }
        }
        
        public static string SourceElements_Rooms {
            get {
                return ResourceManager.GetString("SourceElements_Rooms", resourceCulture);
            }
        }
        
        public static string SourceElements_Walls {
            get {
                return ResourceManager.GetString("SourceElements_Walls", resourceCulture);
            }
        }
        
        public static string SourceElements_WallsFromRooms {
            get {
                return ResourceManager.GetString("SourceElements_WallsFromRooms", resourceCulture);
            }
        }
        
        public static string SourceElements_WallTypes {
            get {
                return ResourceManager.GetString("SourceElements_WallTypes", resourceCulture);
            }
        }
        
        public static string Type_AllTypes {
            get {
                return ResourceManager.GetString("Type_AllTypes", resourceCulture);
            }
        }
        
        public static string Type_Any {
            get {
                return ResourceManager.GetString("Type_Any", resourceCulture);
            }
        }
        
        public static string Value_Room {
            get {
                return ResourceManager.GetString("Value_Room", resourceCulture);
            }
        }
        
        public static string WallCategoryName {
            get {
                return ResourceManager.GetString("WallCategoryName", resourceCulture);
            }
        }
    }
}
