namespace MelriZa.Resources.Strings {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class StatusStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StatusStrings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MelriZa.Resources.Strings.StatusStrings", typeof(StatusStrings).Assembly);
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
        
        public static string AddingItems {
            get {
                return ResourceManager.GetString("AddingItems", resourceCulture);
            }
        }
        
        public static string AdjustingHeights {
            get {
                return ResourceManager.GetString("AdjustingHeights", resourceCulture);
            }
        }
        
        public static string AdjustingTypes {
            get {
                return ResourceManager.GetString("AdjustingTypes", resourceCulture);
            }
        }
        
        public static string AligningPatterns {
            get {
                return ResourceManager.GetString("AligningPatterns", resourceCulture);
            }
        }
        
        public static string Boundaries {
            get {
                return ResourceManager.GetString("Boundaries", resourceCulture);
            }
        }
        
        public static string BuildingArchitecture {
            get {
                return ResourceManager.GetString("BuildingArchitecture", resourceCulture);
            }
        }
        
        public static string BuildingCeilings {
            get {
                return ResourceManager.GetString("BuildingCeilings", resourceCulture);
            }
        }
        
        public static string BuildingDoors {
            get {
                return ResourceManager.GetString("BuildingDoors", resourceCulture);
            }
        }
        
        public static string BuildingFinishes {
            get {
                return ResourceManager.GetString("BuildingFinishes", resourceCulture);
            }
        }
        
        public static string BuildingFloors {
            get {
                return ResourceManager.GetString("BuildingFloors", resourceCulture);
            }
        }
        
        public static string BuildingParts {
            get {
                return ResourceManager.GetString("BuildingParts", resourceCulture);
            }
        }
        
        public static string BuildingWalls {
            get {
                return ResourceManager.GetString("BuildingWalls", resourceCulture);
            }
        }
        
        public static string BuildingWindows {
            get {
                return ResourceManager.GetString("BuildingWindows", resourceCulture);
            }
        }
        
        public static string ChangingElements {
            get {
                return ResourceManager.GetString("ChangingElements", resourceCulture);
            }
        }
        
        public static string ConvertingLines {
            get {
                return ResourceManager.GetString("ConvertingLines", resourceCulture);
            }
        }
        
        public static string CreatingCeilings {
            get {
                return ResourceManager.GetString("CreatingCeilings", resourceCulture);
            }
        }
        
        public static string CreatingFinishes {
            get {
                return ResourceManager.GetString("CreatingFinishes", resourceCulture);
            }
        }
        
        public static string CreatingFloors {
            get {
                return ResourceManager.GetString("CreatingFloors", resourceCulture);
            }
        }
        
        public static string CreatingFrames {
            get {
                return ResourceManager.GetString("CreatingFrames", resourceCulture);
            }
        }
        
        public static string CreatingProfiles {
            get {
                return ResourceManager.GetString("CreatingProfiles", resourceCulture);
            }
        }
        
        public static string CreatingRooms {
            get {
                return ResourceManager.GetString("CreatingRooms", resourceCulture);
            }
        }
        
        public static string CreatingSills {
            get {
                return ResourceManager.GetString("CreatingSills", resourceCulture);
            }
        }
        
        public static string CreatingWalls {
            get {
                return ResourceManager.GetString("CreatingWalls", resourceCulture);
            }
        }
        
        public static string CuttingElements {
            get {
                return ResourceManager.GetString("CuttingElements", resourceCulture);
            }
        }
        
        public static string DividingParts {
            get {
                return ResourceManager.GetString("DividingParts", resourceCulture);
            }
        }
        
        public static string DWGLayers {
            get {
                return ResourceManager.GetString("DWGLayers", resourceCulture);
            }
        }
        
        public static string Elements {
            get {
                return ResourceManager.GetString("Elements", resourceCulture);
            }
        }
        
        public static string FlippingFrames {
            get {
                return ResourceManager.GetString("FlippingFrames", resourceCulture);
            }
        }
        
        public static string Floors {
            get {
                return ResourceManager.GetString("Floors", resourceCulture);
            }
        }
        
        public static string Frames {
            get {
                return ResourceManager.GetString("Frames", resourceCulture);
            }
        }
        
        public static string Generic {
            get {
                return ResourceManager.GetString("Generic", resourceCulture);
            }
        }
        
        public static string InteractingElements {
            get {
                return ResourceManager.GetString("InteractingElements", resourceCulture);
            }
        }
        
        public static string JoiningElements {
            get {
                return ResourceManager.GetString("JoiningElements", resourceCulture);
            }
        }
        
        public static string Lines {
            get {
                return ResourceManager.GetString("Lines", resourceCulture);
            }
        }
        
        public static string MergingFloors {
            get {
                return ResourceManager.GetString("MergingFloors", resourceCulture);
            }
        }
        
        public static string MergingParts {
            get {
                return ResourceManager.GetString("MergingParts", resourceCulture);
            }
        }
        
        public static string MirroringFrames {
            get {
                return ResourceManager.GetString("MirroringFrames", resourceCulture);
            }
        }
        
        public static string MovingFrames {
            get {
                return ResourceManager.GetString("MovingFrames", resourceCulture);
            }
        }
        
        public static string OffsettingFaces {
            get {
                return ResourceManager.GetString("OffsettingFaces", resourceCulture);
            }
        }
        
        public static string Parts {
            get {
                return ResourceManager.GetString("Parts", resourceCulture);
            }
        }
        
        public static string RemovingCuts {
            get {
                return ResourceManager.GetString("RemovingCuts", resourceCulture);
            }
        }
        
        public static string RemovingItems {
            get {
                return ResourceManager.GetString("RemovingItems", resourceCulture);
            }
        }
        
        public static string RetrievingElements {
            get {
                return ResourceManager.GetString("RetrievingElements", resourceCulture);
            }
        }
        
        public static string Rooms {
            get {
                return ResourceManager.GetString("Rooms", resourceCulture);
            }
        }
        
        public static string RoomSeparators {
            get {
                return ResourceManager.GetString("RoomSeparators", resourceCulture);
            }
        }
        
        public static string SplittingWalls {
            get {
                return ResourceManager.GetString("SplittingWalls", resourceCulture);
            }
        }
        
        public static string SwitchingJoinOrder {
            get {
                return ResourceManager.GetString("SwitchingJoinOrder", resourceCulture);
            }
        }
        
        public static string UnjoiningElements {
            get {
                return ResourceManager.GetString("UnjoiningElements", resourceCulture);
            }
        }
        
        public static string Walls {
            get {
                return ResourceManager.GetString("Walls", resourceCulture);
            }
        }
        
        public static string WallTypes {
            get {
                return ResourceManager.GetString("WallTypes", resourceCulture);
            }
        }
    }
}
