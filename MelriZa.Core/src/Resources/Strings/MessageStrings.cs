namespace MelriZa.Resources.Strings {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class MessageStrings {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MessageStrings() {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("MelriZa.Resources.Strings.MessageStrings", typeof(MessageStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string ActiveViewRequired {
            get {
                return ResourceManager.GetString("ActiveViewRequired", resourceCulture);
            }
        }
        
        public static string AlreadyUsedWallTypeName {
            get {
                return ResourceManager.GetString("AlreadyUsedWallTypeName", resourceCulture);
            }
        }
        
        public static string Auth_Authorized {
            get {
                return ResourceManager.GetString("Auth_Authorized", resourceCulture);
            }
        }
        
        public static string Auth_ConfirmPassFailure {
            get {
                return ResourceManager.GetString("Auth_ConfirmPassFailure", resourceCulture);
            }
        }
        
        public static string Auth_DisconnectedOutdatedVersion {
            get {
                return ResourceManager.GetString("Auth_DisconnectedOutdatedVersion", resourceCulture);
            }
        }
        
        public static string Auth_Failure {
            get {
                return ResourceManager.GetString("Auth_Failure", resourceCulture);
            }
        }
        
        public static string Auth_IdHrRmng {
            get {
                return ResourceManager.GetString("Auth_IdHrRmng", resourceCulture);
            }
        }
        
        public static string Auth_IdPrdFld {
            get {
                return ResourceManager.GetString("Auth_IdPrdFld", resourceCulture);
            }
        }
        
        public static string Auth_IdPrdIsd {
            get {
                return ResourceManager.GetString("Auth_IdPrdIsd", resourceCulture);
            }
        }
        
        public static string Auth_LicenseExpired {
            get {
                return ResourceManager.GetString("Auth_LicenseExpired", resourceCulture);
            }
        }
        
        public static string Auth_LoggedInAnotherDevice {
            get {
                return ResourceManager.GetString("Auth_LoggedInAnotherDevice", resourceCulture);
            }
        }
        
        public static string Auth_NoLicenseFound {
            get {
                return ResourceManager.GetString("Auth_NoLicenseFound", resourceCulture);
            }
        }
        
        public static string Auth_NotVerifiedEmail {
            get {
                return ResourceManager.GetString("Auth_NotVerifiedEmail", resourceCulture);
            }
        }
        
        public static string Auth_OutdatedVersion {
            get {
                return ResourceManager.GetString("Auth_OutdatedVersion", resourceCulture);
            }
        }
        
        public static string Auth_Part1_OutdatedVersion {
            get {
                return ResourceManager.GetString("Auth_Part1_OutdatedVersion", resourceCulture);
            }
        }
        
        public static string Auth_Part1_UnsupportedVersion {
            get {
                return ResourceManager.GetString("Auth_Part1_UnsupportedVersion", resourceCulture);
            }
        }
        
        public static string Auth_Part2_OutdatedVersion {
            get {
                return ResourceManager.GetString("Auth_Part2_OutdatedVersion", resourceCulture);
            }
        }
        
        public static string Auth_Part2_UnsupportedVersion {
            get {
                return ResourceManager.GetString("Auth_Part2_UnsupportedVersion", resourceCulture);
            }
        }
        
        public static string Auth_StartTrialGenericFailure {
            get {
                return ResourceManager.GetString("Auth_StartTrialGenericFailure", resourceCulture);
            }
        }
        
        public static string Auth_TrialLicenseDevice {
            get {
                return ResourceManager.GetString("Auth_TrialLicenseDevice", resourceCulture);
            }
        }
        
        public static string Auth_TrialPeriodEnded {
            get {
                return ResourceManager.GetString("Auth_TrialPeriodEnded", resourceCulture);
            }
        }
        
        public static string Auth_TrialSuccess {
            get {
                return ResourceManager.GetString("Auth_TrialSuccess", resourceCulture);
            }
        }

        public static string Auth_UnableLogout {
            get {
                return ResourceManager.GetString("Auth_UnableLogout", resourceCulture);
            }
        }

        public static string Auth_UnconfirmedAccount {
            get {
                return ResourceManager.GetString("Auth_UnconfirmedAccount", resourceCulture);
            }
        }

        public static string Auth_UnderMandatoryVersion {
            get {
                return ResourceManager.GetString("Auth_UnderMandatoryVersion", resourceCulture);
            }
        }

        public static string Auth_UnsupportedVersion {
            get {
                return ResourceManager.GetString("Auth_UnsupportedVersion", resourceCulture);
            }
        }        

        public static string Auth_VerifyEmail {
            get {
                return ResourceManager.GetString("Auth_VerifyEmail", resourceCulture);
            }
        }

        public static string Auth_WrongAuthCode {
            get {
                return ResourceManager.GetString("Auth_WrongAuthCode", resourceCulture);
            }
        }

        public static string Auth_WrongInput {
            get {
                return ResourceManager.GetString("Auth_WrongInput", resourceCulture);
            }
        }
        
        public static string AuthPartnership_RequestInput {
            get {
                return ResourceManager.GetString("AuthPartnership_RequestInput", resourceCulture);
            }
        }

        public static string CategoryItemRequired {
            get {
                return ResourceManager.GetString("CategoryItemRequired", resourceCulture);
            }
        }

        public static string CategorySelectionRequired {
            get {
                return ResourceManager.GetString("CategorySelectionRequired", resourceCulture);
            }
        }
        
        public static string CeilingCreationNotPossibleVersion {
            get {
                return ResourceManager.GetString("CeilingCreationNotPossibleVersion", resourceCulture);
            }
        }
        
        public static string ClickParallelLinesforWall {
            get {
                return ResourceManager.GetString("ClickParallelLinesforWall", resourceCulture);
            }
        }
        
        public static string DataRetrievalFailure {
            get {
                return ResourceManager.GetString("DataRetrievalFailure", resourceCulture);
            }
        }
        
        public static string DataRetrievalSuccess {
            get {
                return ResourceManager.GetString("DataRetrievalSuccess", resourceCulture);
            }
        }
        
        public static string Email_InfoRequest {
            get {
                return ResourceManager.GetString("Email_InfoRequest", resourceCulture);
            }
        }
        
        public static string Email_SupportRequest {
            get {
                return ResourceManager.GetString("Email_SupportRequest", resourceCulture);
            }
        }
        
        public static string EmptyListFailure {
            get {
                return ResourceManager.GetString("EmptyListFailure", resourceCulture);
            }
        }
        
        public static string Error_NotPossibleTheme {
            get {
                return ResourceManager.GetString("Error_NotPossibleTheme", resourceCulture);
            }
        }
        
        public static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }
        
        public static string ExportDataFailure {
            get {
                return ResourceManager.GetString("ExportDataFailure", resourceCulture);
            }
        }

        public static string ExportDataSuccess {
            get {
                return ResourceManager.GetString("ExportDataSuccess", resourceCulture);
            }
        }

        public static string FailedConnection {
            get {
                return ResourceManager.GetString("FailedConnection", resourceCulture);
            }
        }

        public static string FailedModification {
            get {
                return ResourceManager.GetString("FailedModification", resourceCulture);
            }
        }

        public static string Failure {
            get {
                return ResourceManager.GetString("Failure", resourceCulture);
            }
        }
        
        public static string ImpossibleLayerOperationWithNonWallElements {
            get {
                return ResourceManager.GetString("ImpossibleLayerOperationWithNonWallElements", resourceCulture);
            }
        }
        
        public static string ImpossibleOffset {
            get {
                return ResourceManager.GetString("ImpossibleOffset", resourceCulture);
            }
        }
        
        public static string InvalidNumericParameterValue {
            get {
                return ResourceManager.GetString("InvalidNumericParameterValue", resourceCulture);
            }
        }
        
        public static string LoggedIn {
            get {
                return ResourceManager.GetString("LoggedIn", resourceCulture);
            }
        }

        public static string LoggedOut {
            get {
                return ResourceManager.GetString("LoggedOut", resourceCulture);
            }
        }

        public static string LogOut {
            get {
                return ResourceManager.GetString("LogOut", resourceCulture);
            }
        }

        public static string MessagePart_BuiltRooms {
            get {
                return ResourceManager.GetString("MessagePart_BuiltRooms", resourceCulture);
            }
        }
        
        public static string MessagePart_CeilingsCreated {
            get {
                return ResourceManager.GetString("MessagePart_CeilingsCreated", resourceCulture);
            }
        }
        
        public static string MessagePart_FloorsCreated {
            get {
                return ResourceManager.GetString("MessagePart_FloorsCreated", resourceCulture);
            }
        }
        
        public static string MessagePart_FramesCreated {
            get {
                return ResourceManager.GetString("MessagePart_FramesCreated", resourceCulture);
            }
        }
        
        public static string MessagePart_InvalidPropertyValueAt {
            get {
                return ResourceManager.GetString("MessagePart_InvalidPropertyValueAt", resourceCulture);
            }
        }
        
        public static string MessagePart_JoinTypeChanges {
            get {
                return ResourceManager.GetString("MessagePart_JoinTypeChanges", resourceCulture);
            }
        }
        
        public static string MessagePart_LinesConverted {
            get {
                return ResourceManager.GetString("MessagePart_LinesConverted", resourceCulture);
            }
        }
        
        public static string MessagePart_LinkedElementsError {
            get {
                return ResourceManager.GetString("MessagePart_LinkedElementsError", resourceCulture);
            }
        }
        
        public static string MessagePart_MergesPerformed {
            get {
                return ResourceManager.GetString("MessagePart_MergesPerformed", resourceCulture);
            }
        }
        
        public static string MessagePart_ModifiedWalls {
            get {
                return ResourceManager.GetString("MessagePart_ModifiedWalls", resourceCulture);
            }
        }
        
        public static string MessagePart_OffsetParts {
            get {
                return ResourceManager.GetString("MessagePart_OffsetParts", resourceCulture);
            }
        }
        
        public static string MessagePart_OperationWithWarnings {
            get {
                return ResourceManager.GetString("MessagePart_OperationWithWarnings", resourceCulture);
            }
        }
        
        public static string MessagePart_PatternsAligned {
            get {
                return ResourceManager.GetString("MessagePart_PatternsAligned", resourceCulture);
            }
        }
        
        public static string MessagePart_ProblematicIds {
            get {
                return ResourceManager.GetString("MessagePart_ProblematicIds", resourceCulture);
            }
        }
        
        public static string MessagePart_ProfilesCreated {
            get {
                return ResourceManager.GetString("MessagePart_ProfilesCreated", resourceCulture);
            }
        }
        
        public static string MessagePart_RoomsCreated {
            get {
                return ResourceManager.GetString("MessagePart_RoomsCreated", resourceCulture);
            }
        }
        
        public static string MessagePart_SillsCreated {
            get {
                return ResourceManager.GetString("MessagePart_SillsCreated", resourceCulture);
            }
        }
        
        public static string MessagePart_SplitsPerformed {
            get {
                return ResourceManager.GetString("MessagePart_SplitsPerformed", resourceCulture);
            }
        }
        
        public static string MessagePart_SuccessWithWarnings {
            get {
                return ResourceManager.GetString("MessagePart_SuccessWithWarnings", resourceCulture);
            }
        }
        
        public static string MessagePart_WallsCreated {
            get {
                return ResourceManager.GetString("MessagePart_WallsCreated", resourceCulture);
            }
        }
        
        public static string MessagePart_WallTypesAdjusted {
            get {
                return ResourceManager.GetString("MessagePart_WallTypesAdjusted", resourceCulture);
            }
        }
        
        public static string NoCheckedListItemsFailure {
            get {
                return ResourceManager.GetString("NoCheckedListItemsFailure", resourceCulture);
            }
        }
        
        public static string NoDataToExport {
            get {
                return ResourceManager.GetString("NoDataToExport", resourceCulture);
            }
        }

        public static string NoDataToImport {
            get {
                return ResourceManager.GetString("NoDataToImport", resourceCulture);
            }
        }

        public static string NoDeletedTypes {
            get {
                return ResourceManager.GetString("NoDeletedTypes", resourceCulture);
            }
        }

        public static string NoElementsToSend {
            get {
                return ResourceManager.GetString("NoElementsToSend", resourceCulture);
            }
        }

        public static string NoInteraction {
            get {
                return ResourceManager.GetString("NoInteraction", resourceCulture);
            }
        }
        
        public static string NoLevelForCreation {
            get {
                return ResourceManager.GetString("NoLevelForCreation", resourceCulture);
            }
        }
        
        public static string NoPossibleArchitectureToBuild {
            get {
                return ResourceManager.GetString("NoPossibleArchitectureToBuild", resourceCulture);
            }
        }
        
        public static string NoPossibleCeilingToCreate {
            get {
                return ResourceManager.GetString("NoPossibleCeilingToCreate", resourceCulture);
            }
        }
        
        public static string NoPossibleDivideExclude {
            get {
                return ResourceManager.GetString("NoPossibleDivideExclude", resourceCulture);
            }
        }
        
        public static string NoPossibleFinishToCreate {
            get {
                return ResourceManager.GetString("NoPossibleFinishToCreate", resourceCulture);
            }
        }
        
        public static string NoPossibleFloorsToMerge {
            get {
                return ResourceManager.GetString("NoPossibleFloorsToMerge", resourceCulture);
            }
        }
        
        public static string NoPossibleFloorToCreate {
            get {
                return ResourceManager.GetString("NoPossibleFloorToCreate", resourceCulture);
            }
        }
        
        public static string NoPossibleFrameFlip {
            get {
                return ResourceManager.GetString("NoPossibleFrameFlip", resourceCulture);
            }
        }
        
        public static string NoPossibleFrameMirror {
            get {
                return ResourceManager.GetString("NoPossibleFrameMirror", resourceCulture);
            }
        }
        
        public static string NoPossibleFrameMove {
            get {
                return ResourceManager.GetString("NoPossibleFrameMove", resourceCulture);
            }
        }
        
        public static string NoPossibleFrameToCreate {
            get {
                return ResourceManager.GetString("NoPossibleFrameToCreate", resourceCulture);
            }
        }
        
        public static string NoPossibleLineToConvert {
            get {
                return ResourceManager.GetString("NoPossibleLineToConvert", resourceCulture);
            }
        }
        
        public static string NoPossiblePartMerge {
            get {
                return ResourceManager.GetString("NoPossiblePartMerge", resourceCulture);
            }
        }
        
        public static string NoPossiblePartOffset {
            get {
                return ResourceManager.GetString("NoPossiblePartOffset", resourceCulture);
            }
        }
        
        public static string NoPossiblePatternToAlign {
            get {
                return ResourceManager.GetString("NoPossiblePatternToAlign", resourceCulture);
            }
        }
        
        public static string NoPossibleProfileToCreate {
            get {
                return ResourceManager.GetString("NoPossibleProfileToCreate", resourceCulture);
            }
        }
        
        public static string NoPossibleRoomToCreate {
            get {
                return ResourceManager.GetString("NoPossibleRoomToCreate", resourceCulture);
            }
        }
        
        public static string NoPossibleSillToCreate {
            get {
                return ResourceManager.GetString("NoPossibleSillToCreate", resourceCulture);
            }
        }
                
        public static string NoPossibleWallCreation {
            get {
                return ResourceManager.GetString("NoPossibleWallCreation", resourceCulture);
            }
        }
        
        public static string NoPossibleWallHeightToAdjust {
            get {
                return ResourceManager.GetString("NoPossibleWallHeightToAdjust", resourceCulture);
            }
        }
        
        public static string NoPossibleWallSplitToPerform {
            get {
                return ResourceManager.GetString("NoPossibleWallSplitToPerform", resourceCulture);
            }
        }
        
        public static string NoPossibleWallTypeToAdjust {
            get {
                return ResourceManager.GetString("NoPossibleWallTypeToAdjust", resourceCulture);
            }
        }
        
        public static string NoRetrievedElements {
            get {
                return ResourceManager.GetString("NoRetrievedElements", resourceCulture);
            }
        }
        
        public static string NoRetrievedLinkedElements {
            get {
                return ResourceManager.GetString("NoRetrievedLinkedElements", resourceCulture);
            }
        }
        
        public static string NoRetrievedLinkedVisibleElements {
            get {
                return ResourceManager.GetString("NoRetrievedLinkedVisibleElements", resourceCulture);
            }
        }
        
        public static string NoRetrievedVisibleElements {
            get {
                return ResourceManager.GetString("NoRetrievedVisibleElements", resourceCulture);
            }
        }

        public static string NoSolidsOperation {
            get {
                return ResourceManager.GetString("NoSolidsOperation", resourceCulture);
            }
        }

        public static string NoWallPlacementForRequirements {
            get {
                return ResourceManager.GetString("NoWallPlacementForRequirements", resourceCulture);
            }
        }
        
        public static string NoWallTypesToRetrieve {
            get {
                return ResourceManager.GetString("NoWallTypesToRetrieve", resourceCulture);
            }
        }                
        
        public static string PartsFailedOperations {
            get {
                return ResourceManager.GetString("PartsFailedOperations", resourceCulture);
            }
        }
        
        public static string PickLinesforWalls {
            get {
                return ResourceManager.GetString("PickLinesforWalls", resourceCulture);
            }
        }
        
        public static string Prompt_NewWallTypeNameMaterialLabel {
            get {
                return ResourceManager.GetString("Prompt_NewWallTypeNameMaterialLabel", resourceCulture);
            }
        }
        
        public static string Prompt_NewWallTypeNamePartAddition {
            get {
                return ResourceManager.GetString("Prompt_NewWallTypeNamePartAddition", resourceCulture);
            }
        }
        
        public static string Prompt_NewWallTypeNamePartExterior {
            get {
                return ResourceManager.GetString("Prompt_NewWallTypeNamePartExterior", resourceCulture);
            }
        }
        
        public static string Prompt_NewWallTypeNamePartInterior {
            get {
                return ResourceManager.GetString("Prompt_NewWallTypeNamePartInterior", resourceCulture);
            }
        }
        
        public static string Prompt_NewWallTypeNamePartReplacement {
            get {
                return ResourceManager.GetString("Prompt_NewWallTypeNamePartReplacement", resourceCulture);
            }
        }
        
        public static string Prompt_NewWallTypeNameQuestion {
            get {
                return ResourceManager.GetString("Prompt_NewWallTypeNameQuestion", resourceCulture);
            }
        }
        
        public static string Prompt_NewWallTypeNameWallTypeLabel {
            get {
                return ResourceManager.GetString("Prompt_NewWallTypeNameWallTypeLabel", resourceCulture);
            }
        }

        public static string Question_TypeWithElementsExclusion {
            get {
                return ResourceManager.GetString("Question_TypeWithElementsExclusion", resourceCulture);
            }
        }
        
        public static string Question_WallsToSplit {
            get {
                return ResourceManager.GetString("Question_WallsToSplit", resourceCulture);
            }
        }
        
        public static string RemoveItemsFailure {
            get {
                return ResourceManager.GetString("RemoveItemsFailure", resourceCulture);
            }
        }
        
        public static string SelectAFaceToAlign {
            get {
                return ResourceManager.GetString("SelectAFaceToAlign", resourceCulture);
            }
        }

        public static string SelectBoundaries {
            get {
                return ResourceManager.GetString("SelectBoundaries", resourceCulture);
            }
        }
        
        public static string SelectCategoryElements {
            get {
                return ResourceManager.GetString("SelectCategoryElements", resourceCulture);
            }
        }
        
        public static string SelectCeilings {
            get {
                return ResourceManager.GetString("SelectCeilings", resourceCulture);
            }
        }
        
        public static string SelectDoors {
            get {
                return ResourceManager.GetString("SelectDoors", resourceCulture);
            }
        }
        
        public static string SelectFloors {
            get {
                return ResourceManager.GetString("SelectFloors", resourceCulture);
            }
        }
        
        public static string SelectLines {
            get {
                return ResourceManager.GetString("SelectLines", resourceCulture);
            }
        }
        
        public static string SelectLinkedBoundaries {
            get {
                return ResourceManager.GetString("SelectLinkedBoundaries", resourceCulture);
            }
        }
        
        public static string SelectLinkedCategoryElements {
            get {
                return ResourceManager.GetString("SelectLinkedCategoryElements", resourceCulture);
            }
        }
        
        public static string SelectLinkedCeilings {
            get {
                return ResourceManager.GetString("SelectLinkedCeilings", resourceCulture);
            }
        }
        
        public static string SelectLinkedDoors {
            get {
                return ResourceManager.GetString("SelectLinkedDoors", resourceCulture);
            }
        }
        
        public static string SelectLinkedFloors {
            get {
                return ResourceManager.GetString("SelectLinkedFloors", resourceCulture);
            }
        }
        
        public static string SelectLinkedLines {
            get {
                return ResourceManager.GetString("SelectLinkedLines", resourceCulture);
            }
        }
        
        public static string SelectLinkedRoofs {
            get {
                return ResourceManager.GetString("SelectLinkedRoofs", resourceCulture);
            }
        }
        
        public static string SelectLinkedRooms {
            get {
                return ResourceManager.GetString("SelectLinkedRooms", resourceCulture);
            }
        }
        
        public static string SelectLinkedRoomSeparators {
            get {
                return ResourceManager.GetString("SelectLinkedRoomSeparators", resourceCulture);
            }
        }
        
        public static string SelectLinkedWallEndFaces {
            get {
                return ResourceManager.GetString("SelectLinkedWallEndFaces", resourceCulture);
            }
        }
        
        public static string SelectLinkedWalls {
            get {
                return ResourceManager.GetString("SelectLinkedWalls", resourceCulture);
            }
        }
        
        public static string SelectLinkedWindows {
            get {
                return ResourceManager.GetString("SelectLinkedWindows", resourceCulture);
            }
        }
        
        public static string SelectPartFaces {
            get {
                return ResourceManager.GetString("SelectPartFaces", resourceCulture);
            }
        }

        public static string SelectParts {
            get {
                return ResourceManager.GetString("SelectParts", resourceCulture);
            }
        }

        public static string SelectRoofs {
            get {
                return ResourceManager.GetString("SelectRoofs", resourceCulture);
            }
        }

        public static string SelectRooms {
            get {
                return ResourceManager.GetString("SelectRooms", resourceCulture);
            }
        }

        public static string SelectRoomSeparators {
            get {
                return ResourceManager.GetString("SelectRoomSeparators", resourceCulture);
            }
        }

        public static string SelectWallEndFaces {
            get {
                return ResourceManager.GetString("SelectWallEndFaces", resourceCulture);
            }
        }

        public static string SelectWalls {
            get {
                return ResourceManager.GetString("SelectWalls", resourceCulture);
            }
        }
        
        public static string SelectWindows {
            get {
                return ResourceManager.GetString("SelectWindows", resourceCulture);
            }
        }

        public static string SolidsInteractionMode {
            get {
                return ResourceManager.GetString("SolidsInteractionMode", resourceCulture);
            }
        }

        public static string SolidsOperationPerformed {
            get {
                return ResourceManager.GetString("SolidsOperationPerformed", resourceCulture);
            }
        }

        public static string Success {
            get {
                return ResourceManager.GetString("Success", resourceCulture);
            }
        }

        public static string SuccessMergeParts {
            get {
                return ResourceManager.GetString("SuccessMergeParts", resourceCulture);
            }
        }

        public static string ValidFormulaNumericValue {
            get {
                return ResourceManager.GetString("ValidFormulaNumericValue", resourceCulture);
            }
        }
        
        public static string ValidGreaterThan1NumericValue {
            get {
                return ResourceManager.GetString("ValidGreaterThan1NumericValue", resourceCulture);
            }
        }
        
        public static string ValidNumericValue {
            get {
                return ResourceManager.GetString("ValidNumericValue", resourceCulture);
            }
        }
        
        public static string ValidPositiveNumericValue {
            get {
                return ResourceManager.GetString("ValidPositiveNumericValue", resourceCulture);
            }
        }
        
        public static string ValidZeroOrPositiveNumericValue {
            get {
                return ResourceManager.GetString("ValidZeroOrPositiveNumericValue", resourceCulture);
            }
        }
        
        public static string ViewWithNoLevelForCreation {
            get {
                return ResourceManager.GetString("ViewWithNoLevelForCreation", resourceCulture);
            }
        }
        
        public static string WallsToSplit {
            get {
                return ResourceManager.GetString("WallsToSplit", resourceCulture);
            }
        }
        
        public static string Warning_SomeOperationsFailed {
            get {
                return ResourceManager.GetString("Warning_SomeOperationsFailed", resourceCulture);
            }
        }
    }
}
