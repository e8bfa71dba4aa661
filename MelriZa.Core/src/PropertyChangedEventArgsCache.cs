/*
 * Holds one preallocated PropertyChangedEventArgs for each bindable property name. Code that
 * raises INotifyPropertyChanged.PropertyChanged can pass a shared static instance instead of
 * allocating new event arguments on every change. Callers read a field such as
 * PropertyChangedEventArgsCache.Name and hand it to their PropertyChanged invocation together with
 * their own sender, and listeners read only its PropertyName. Sharing one object across all raises
 * works because PropertyChangedEventArgs exposes PropertyName as a get-only property, so no
 * listener can change the name seen by the next one. No call order is needed, because the runtime
 * builds every field during type initialization, before any field is first read.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

/// <summary>
/// Declared internal, so only code inside this assembly can reference these instances. Entries are
/// kept in case-insensitive alphabetical order of their names. For example, IdsToSend comes before
/// IdValue, and PBMax comes after PartMaterialName. A new entry therefore has exactly one place to
/// go, and an accidental duplicate lands next to its twin, where it shows up. The class has only
/// static fields and no methods, so it holds no state beyond these fixed references.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal static class PropertyChangedEventArgsCache
{
    /// <summary>
    /// Every field follows this pattern: a static readonly instance whose string is spelled exactly
    /// like the field identifier. Only the string reaches listeners at runtime. A listener that
    /// filters by name compares it with the property it tracks, so a misspelled or stale string
    /// means that listener never reacts. Because a literal is used rather than nameof, renaming a
    /// view-model property still compiles while its notification silently stops matching. The
    /// property, the field and the string must be renamed together.
    /// </summary>
    internal static readonly PropertyChangedEventArgs AdjustWallTypeToFunction = new PropertyChangedEventArgs("AdjustWallTypeToFunction");

    /// <summary>
    /// AdjustWallTypeToWidth and AdjustWallTypeToFunction are independent notifications. Passing
    /// one informs only listeners of that exact name. The cache links no names together, so any
    /// grouping of related properties has to be done by the code that raises them.
    /// </summary>
    internal static readonly PropertyChangedEventArgs AdjustWallTypeToWidth = new PropertyChangedEventArgs("AdjustWallTypeToWidth");

    internal static readonly PropertyChangedEventArgs AlignmentToleranceParam = new PropertyChangedEventArgs("AlignmentToleranceParam");

    /// <summary>
    /// AllIntGlobalParameterNames and AllIntGlobalParameters are separate instances. Suppose one is
    /// computed from the other in the owning class. Then the code that changes the source must
    /// raise both fields, because a listener bound to one name ignores the other.
    /// </summary>
    internal static readonly PropertyChangedEventArgs AllIntGlobalParameterNames = new PropertyChangedEventArgs("AllIntGlobalParameterNames");

    internal static readonly PropertyChangedEventArgs AllIntGlobalParameters = new PropertyChangedEventArgs("AllIntGlobalParameters");

    internal static readonly PropertyChangedEventArgs AllLengthGlobalParameterNames = new PropertyChangedEventArgs("AllLengthGlobalParameterNames");

    internal static readonly PropertyChangedEventArgs AllLengthGlobalParameters = new PropertyChangedEventArgs("AllLengthGlobalParameters");

    /// <summary>
    /// The AllowPerform group, from AllowPerformCut through AllowPerformUnjoin, gives each flag its
    /// own instance. When several flags change in one step, each must be raised on its own. A
    /// single shared argument cannot cover several names, unless the PropertyName is null or empty,
    /// and no field here has such a name.
    /// </summary>
    internal static readonly PropertyChangedEventArgs AllowPerformCut = new PropertyChangedEventArgs("AllowPerformCut");

    internal static readonly PropertyChangedEventArgs AllowPerformJoin = new PropertyChangedEventArgs("AllowPerformJoin");

    internal static readonly PropertyChangedEventArgs AllowPerformRemoveCut = new PropertyChangedEventArgs("AllowPerformRemoveCut");

    internal static readonly PropertyChangedEventArgs AllowPerformSwitch = new PropertyChangedEventArgs("AllowPerformSwitch");

    internal static readonly PropertyChangedEventArgs AllowPerformUnjoin = new PropertyChangedEventArgs("AllowPerformUnjoin");

    /// <summary>
    /// AreThereIntGlobalParameters and AreThereLengthGlobalParameters are distinct from the
    /// AllIntGlobalParameters and AllLengthGlobalParameters entries above. Raising a list name does
    /// not notify listeners of these names unless their own instances are passed as well.
    /// </summary>
    internal static readonly PropertyChangedEventArgs AreThereIntGlobalParameters = new PropertyChangedEventArgs("AreThereIntGlobalParameters");

    internal static readonly PropertyChangedEventArgs AreThereLengthGlobalParameters = new PropertyChangedEventArgs("AreThereLengthGlobalParameters");

    /// <summary>
    /// ArqerCategory is used as written. The string and the field share this exact spelling.
    /// Changing only one of them leaves the field name and the notified property name out of step,
    /// and nothing checks that at compile time.
    /// </summary>
    internal static readonly PropertyChangedEventArgs ArqerCategory = new PropertyChangedEventArgs("ArqerCategory");

    internal static readonly PropertyChangedEventArgs AuthCode = new PropertyChangedEventArgs("AuthCode");

    internal static readonly PropertyChangedEventArgs AvailableEditions = new PropertyChangedEventArgs("AvailableEditions");

    internal static readonly PropertyChangedEventArgs AvailableSourceElements = new PropertyChangedEventArgs("AvailableSourceElements");

    internal static readonly PropertyChangedEventArgs CategoryItems = new PropertyChangedEventArgs("CategoryItems");

    /// <summary>
    /// CategoryName and CategoryNames differ only by a trailing s. Picking the wrong field compiles
    /// cleanly but notifies listeners of the other property, so the intended binding never
    /// refreshes.
    /// </summary>
    internal static readonly PropertyChangedEventArgs CategoryName = new PropertyChangedEventArgs("CategoryName");

    internal static readonly PropertyChangedEventArgs CategoryNames = new PropertyChangedEventArgs("CategoryNames");

    internal static readonly PropertyChangedEventArgs CeilingElevationParam = new PropertyChangedEventArgs("CeilingElevationParam");

    internal static readonly PropertyChangedEventArgs CeilingOutlineLimit = new PropertyChangedEventArgs("CeilingOutlineLimit");

    internal static readonly PropertyChangedEventArgs CeilingOutlineOffsetParam = new PropertyChangedEventArgs("CeilingOutlineOffsetParam");

    internal static readonly PropertyChangedEventArgs CeilingTypeName = new PropertyChangedEventArgs("CeilingTypeName");

    /// <summary>
    /// CheckedListedItems is its own name, apart from ListedItems and ListedItemsCount further
    /// down. Changing which items are checked does not notify listeners of those other names unless
    /// their instances are raised too.
    /// </summary>
    internal static readonly PropertyChangedEventArgs CheckedListedItems = new PropertyChangedEventArgs("CheckedListedItems");

    /// <summary>
    /// Short generic names such as Children, Index, Mode, Name and Value each have one instance
    /// that serves every class raising a property of that name. The event arguments carry no
    /// sender, since the sender is passed separately to the handler. So one shared object is
    /// enough, whichever object owns the property.
    /// </summary>
    internal static readonly PropertyChangedEventArgs Children = new PropertyChangedEventArgs("Children");

    internal static readonly PropertyChangedEventArgs ChosenTheme = new PropertyChangedEventArgs("ChosenTheme");

    internal static readonly PropertyChangedEventArgs CommonId = new PropertyChangedEventArgs("CommonId");

    internal static readonly PropertyChangedEventArgs ComputationHeightParam = new PropertyChangedEventArgs("ComputationHeightParam");

    internal static readonly PropertyChangedEventArgs Condition = new PropertyChangedEventArgs("Condition");

    internal static readonly PropertyChangedEventArgs CreateRoomsAfterwards = new PropertyChangedEventArgs("CreateRoomsAfterwards");

    /// <summary>
    /// Creation, CreationByRetrievalMode and CreationByRoomLinesMode are three separate names. If
    /// the two mode flags are computed from Creation in the owning class, all three must be raised
    /// when Creation changes.
    /// </summary>
    internal static readonly PropertyChangedEventArgs Creation = new PropertyChangedEventArgs("Creation");

    internal static readonly PropertyChangedEventArgs CreationByRetrievalMode = new PropertyChangedEventArgs("CreationByRetrievalMode");

    internal static readonly PropertyChangedEventArgs CreationByRoomLinesMode = new PropertyChangedEventArgs("CreationByRoomLinesMode");

    internal static readonly PropertyChangedEventArgs CurrentMainControl = new PropertyChangedEventArgs("CurrentMainControl");

    internal static readonly PropertyChangedEventArgs DeleteLinesAfterWallsCreation = new PropertyChangedEventArgs("DeleteLinesAfterWallsCreation");

    /// <summary>
    /// DisplayMessage and IsDisplayMessageChanged are separate instances. Setting a message and
    /// flagging the change are two notifications, and a listener of one is not told about the
    /// other.
    /// </summary>
    internal static readonly PropertyChangedEventArgs DisplayMessage = new PropertyChangedEventArgs("DisplayMessage");

    internal static readonly PropertyChangedEventArgs DividingCategoryMode = new PropertyChangedEventArgs("DividingCategoryMode");

    internal static readonly PropertyChangedEventArgs DividingEdgeMode = new PropertyChangedEventArgs("DividingEdgeMode");

    internal static readonly PropertyChangedEventArgs DividingElementTypeName = new PropertyChangedEventArgs("DividingElementTypeName");

    internal static readonly PropertyChangedEventArgs DoorElevationParam = new PropertyChangedEventArgs("DoorElevationParam");

    internal static readonly PropertyChangedEventArgs DoorHorizontalOffsetParam = new PropertyChangedEventArgs("DoorHorizontalOffsetParam");

    internal static readonly PropertyChangedEventArgs DoorTypeName = new PropertyChangedEventArgs("DoorTypeName");

    /// <summary>
    /// Edition sits apart from AvailableEditions. Replacing the available list and changing the
    /// chosen value each need their own raise.
    /// </summary>
    internal static readonly PropertyChangedEventArgs Edition = new PropertyChangedEventArgs("Edition");

    internal static readonly PropertyChangedEventArgs ElementsCount = new PropertyChangedEventArgs("ElementsCount");

    internal static readonly PropertyChangedEventArgs ElevationParam = new PropertyChangedEventArgs("ElevationParam");

    internal static readonly PropertyChangedEventArgs ExcludeNonStructural = new PropertyChangedEventArgs("ExcludeNonStructural");

    internal static readonly PropertyChangedEventArgs ExcludeStructural = new PropertyChangedEventArgs("ExcludeStructural");

    internal static readonly PropertyChangedEventArgs ExternalMaterialName = new PropertyChangedEventArgs("ExternalMaterialName");

    internal static readonly PropertyChangedEventArgs ExternalWallTypeName = new PropertyChangedEventArgs("ExternalWallTypeName");

    internal static readonly PropertyChangedEventArgs FamilyItems = new PropertyChangedEventArgs("FamilyItems");

    internal static readonly PropertyChangedEventArgs FamilyName = new PropertyChangedEventArgs("FamilyName");

    internal static readonly PropertyChangedEventArgs FamilyNames = new PropertyChangedEventArgs("FamilyNames");

    internal static readonly PropertyChangedEventArgs FinishThicknessParam = new PropertyChangedEventArgs("FinishThicknessParam");

    internal static readonly PropertyChangedEventArgs FloorElevationParam = new PropertyChangedEventArgs("FloorElevationParam");

    internal static readonly PropertyChangedEventArgs FloorOutlineLimit = new PropertyChangedEventArgs("FloorOutlineLimit");

    internal static readonly PropertyChangedEventArgs FloorOutlineOffsetParam = new PropertyChangedEventArgs("FloorOutlineOffsetParam");

    internal static readonly PropertyChangedEventArgs FloorTypeName = new PropertyChangedEventArgs("FloorTypeName");

    internal static readonly PropertyChangedEventArgs ForceJoinType = new PropertyChangedEventArgs("ForceJoinType");

    internal static readonly PropertyChangedEventArgs FrameMode = new PropertyChangedEventArgs("FrameMode");

    internal static readonly PropertyChangedEventArgs GlobalValue = new PropertyChangedEventArgs("GlobalValue");

    internal static readonly PropertyChangedEventArgs HandlingMode = new PropertyChangedEventArgs("HandlingMode");

    internal static readonly PropertyChangedEventArgs HeightParam = new PropertyChangedEventArgs("HeightParam");

    internal static readonly PropertyChangedEventArgs HorizontalOffsetParam = new PropertyChangedEventArgs("HorizontalOffsetParam");

    /// <summary>
    /// HwId is used as written. The same holds for the other short names in this class, such as
    /// OlId, Psrd and UsrNm. Each string must keep exactly the spelling and casing of its field,
    /// because the notified property carries the same name.
    /// </summary>
    internal static readonly PropertyChangedEventArgs HwId = new PropertyChangedEventArgs("HwId");

    internal static readonly PropertyChangedEventArgs IdsToSend = new PropertyChangedEventArgs("IdsToSend");

    internal static readonly PropertyChangedEventArgs IdValue = new PropertyChangedEventArgs("IdValue");

    internal static readonly PropertyChangedEventArgs IncludeLinkedModels = new PropertyChangedEventArgs("IncludeLinkedModels");

    /// <summary>
    /// Index is one of the plainest names here. Any property called Index in any class of this
    /// assembly can share this instance.
    /// </summary>
    internal static readonly PropertyChangedEventArgs Index = new PropertyChangedEventArgs("Index");

    internal static readonly PropertyChangedEventArgs InnerFinishMaterialName = new PropertyChangedEventArgs("InnerFinishMaterialName");

    /// <summary>
    /// The Instanced...TypeNames entries and the Local...TypeNames entries further down are
    /// distinct names with distinct instances. Refreshing one family of lists does not notify
    /// listeners of the matching family.
    /// </summary>
    internal static readonly PropertyChangedEventArgs InstancedBoundaryTypeNames = new PropertyChangedEventArgs("InstancedBoundaryTypeNames");

    internal static readonly PropertyChangedEventArgs InstancedDividingElementTypeNames = new PropertyChangedEventArgs("InstancedDividingElementTypeNames");

    internal static readonly PropertyChangedEventArgs InstancedFloorTypeNames = new PropertyChangedEventArgs("InstancedFloorTypeNames");

    internal static readonly PropertyChangedEventArgs InstancedFrameTypeNames = new PropertyChangedEventArgs("InstancedFrameTypeNames");

    internal static readonly PropertyChangedEventArgs InstancedLocalPartMaterialNames = new PropertyChangedEventArgs("InstancedLocalPartMaterialNames");

    internal static readonly PropertyChangedEventArgs InstancedWallTypeNames = new PropertyChangedEventArgs("InstancedWallTypeNames");

    internal static readonly PropertyChangedEventArgs Interaction = new PropertyChangedEventArgs("Interaction");

    internal static readonly PropertyChangedEventArgs InteractionCategoryName = new PropertyChangedEventArgs("InteractionCategoryName");

    internal static readonly PropertyChangedEventArgs InteractionRetrievalMode = new PropertyChangedEventArgs("InteractionRetrievalMode");

    /// <summary>
    /// InternalGlobalValue, InternalValue, GlobalValue and Value are four separate names. A setter
    /// that updates a value together with another value computed from it must raise every affected
    /// field. Otherwise bindings to the computed names keep showing the old value.
    /// </summary>
    internal static readonly PropertyChangedEventArgs InternalGlobalValue = new PropertyChangedEventArgs("InternalGlobalValue");

    internal static readonly PropertyChangedEventArgs InternalValue = new PropertyChangedEventArgs("InternalValue");

    internal static readonly PropertyChangedEventArgs IsAdjacencyAllowed = new PropertyChangedEventArgs("IsAdjacencyAllowed");

    internal static readonly PropertyChangedEventArgs IsAuthorized = new PropertyChangedEventArgs("IsAuthorized");

    internal static readonly PropertyChangedEventArgs IsByAxis = new PropertyChangedEventArgs("IsByAxis");

    /// <summary>
    /// IsCADMode keeps its capitals in the string. A property spelled IsCadMode would not match,
    /// because the listener compares against this exact text.
    /// </summary>
    internal static readonly PropertyChangedEventArgs IsCADMode = new PropertyChangedEventArgs("IsCADMode");

    internal static readonly PropertyChangedEventArgs IsCeilingOperation = new PropertyChangedEventArgs("IsCeilingOperation");

    internal static readonly PropertyChangedEventArgs IsChecked = new PropertyChangedEventArgs("IsChecked");

    internal static readonly PropertyChangedEventArgs IsCreateContinuousWalls = new PropertyChangedEventArgs("IsCreateContinuousWalls");

    internal static readonly PropertyChangedEventArgs IsCutSplitFaces = new PropertyChangedEventArgs("IsCutSplitFaces");

    /// <summary>
    /// IsDisplayMessageChanged is listed here, apart from DisplayMessage, because entries sort by
    /// name. Keeping that order places a new Is-prefixed flag among the other Is entries and not
    /// next to the property it relates to.
    /// </summary>
    internal static readonly PropertyChangedEventArgs IsDisplayMessageChanged = new PropertyChangedEventArgs("IsDisplayMessageChanged");

    internal static readonly PropertyChangedEventArgs IsFlipReversedExternalWallsAllowed = new PropertyChangedEventArgs("IsFlipReversedExternalWallsAllowed");

    internal static readonly PropertyChangedEventArgs IsGlobal = new PropertyChangedEventArgs("IsGlobal");

    internal static readonly PropertyChangedEventArgs IsInsertionDimensionLocked = new PropertyChangedEventArgs("IsInsertionDimensionLocked");

    internal static readonly PropertyChangedEventArgs IsInteriorFacingExternal = new PropertyChangedEventArgs("IsInteriorFacingExternal");

    internal static readonly PropertyChangedEventArgs IsJoinEndAllowed = new PropertyChangedEventArgs("IsJoinEndAllowed");

    internal static readonly PropertyChangedEventArgs IsJoinGeometryAllowed = new PropertyChangedEventArgs("IsJoinGeometryAllowed");

    internal static readonly PropertyChangedEventArgs IsJoinPermissionAllowed = new PropertyChangedEventArgs("IsJoinPermissionAllowed");

    /// <summary>
    /// IsListedSelectAll and ListedCheckAll are separate names with separate instances. Raising one
    /// tells listeners nothing about the other.
    /// </summary>
    internal static readonly PropertyChangedEventArgs IsListedSelectAll = new PropertyChangedEventArgs("IsListedSelectAll");

    internal static readonly PropertyChangedEventArgs IsLockedLayerThickness = new PropertyChangedEventArgs("IsLockedLayerThickness");

    internal static readonly PropertyChangedEventArgs IsLockedToLevel = new PropertyChangedEventArgs("IsLockedToLevel");

    internal static readonly PropertyChangedEventArgs IsLongestLineReference = new PropertyChangedEventArgs("IsLongestLineReference");

    internal static readonly PropertyChangedEventArgs IsLooseByLowerOrHigherWalls = new PropertyChangedEventArgs("IsLooseByLowerOrHigherWalls");

    internal static readonly PropertyChangedEventArgs IsMiterJoinAllowed = new PropertyChangedEventArgs("IsMiterJoinAllowed");

    internal static readonly PropertyChangedEventArgs IsNewCheck = new PropertyChangedEventArgs("IsNewCheck");

    internal static readonly PropertyChangedEventArgs IsOrOperator = new PropertyChangedEventArgs("IsOrOperator");

    /// <summary>
    /// IsRefreshing is a plain boolean name. While it is set, any other names that change still
    /// need their own raises, because this instance carries only its own name.
    /// </summary>
    internal static readonly PropertyChangedEventArgs IsRefreshing = new PropertyChangedEventArgs("IsRefreshing");

    internal static readonly PropertyChangedEventArgs IsRoomBoundingAllowed = new PropertyChangedEventArgs("IsRoomBoundingAllowed");

    internal static readonly PropertyChangedEventArgs IsTypeParameter = new PropertyChangedEventArgs("IsTypeParameter");

    internal static readonly PropertyChangedEventArgs IsTypeRenamingAllowed = new PropertyChangedEventArgs("IsTypeRenamingAllowed");

    internal static readonly PropertyChangedEventArgs IsValueUserInput = new PropertyChangedEventArgs("IsValueUserInput");

    internal static readonly PropertyChangedEventArgs ItemNumber = new PropertyChangedEventArgs("ItemNumber");

    internal static readonly PropertyChangedEventArgs ItemsOfSelectedCategory = new PropertyChangedEventArgs("ItemsOfSelectedCategory");

    internal static readonly PropertyChangedEventArgs ItemsOfSelectedFamily = new PropertyChangedEventArgs("ItemsOfSelectedFamily");

    internal static readonly PropertyChangedEventArgs ItemsOfSelectedType = new PropertyChangedEventArgs("ItemsOfSelectedType");

    internal static readonly PropertyChangedEventArgs JoinType = new PropertyChangedEventArgs("JoinType");

    /// <summary>
    /// LastLockedInternalValue, LastLockedValue, LastUnlockedInternalValue and LastUnlockedValue
    /// each get their own instance. When the owning code records several of them at once, each
    /// field must be passed in its own raise.
    /// </summary>
    internal static readonly PropertyChangedEventArgs LastLockedInternalValue = new PropertyChangedEventArgs("LastLockedInternalValue");

    internal static readonly PropertyChangedEventArgs LastLockedValue = new PropertyChangedEventArgs("LastLockedValue");

    internal static readonly PropertyChangedEventArgs LastUnlockedInternalValue = new PropertyChangedEventArgs("LastUnlockedInternalValue");

    internal static readonly PropertyChangedEventArgs LastUnlockedValue = new PropertyChangedEventArgs("LastUnlockedValue");

    /// <summary>
    /// LastValueAsString is distinct from ValueAsString near the end of the list. The shared ending
    /// does not make one notification cover the other.
    /// </summary>
    internal static readonly PropertyChangedEventArgs LastValueAsString = new PropertyChangedEventArgs("LastValueAsString");

    internal static readonly PropertyChangedEventArgs LastViewSettings = new PropertyChangedEventArgs("LastViewSettings");

    internal static readonly PropertyChangedEventArgs LayerFunction = new PropertyChangedEventArgs("LayerFunction");

    internal static readonly PropertyChangedEventArgs LayerThicknessParam = new PropertyChangedEventArgs("LayerThicknessParam");

    internal static readonly PropertyChangedEventArgs LengthUnit = new PropertyChangedEventArgs("LengthUnit");

    internal static readonly PropertyChangedEventArgs LevelName = new PropertyChangedEventArgs("LevelName");

    internal static readonly PropertyChangedEventArgs LimitToVisible = new PropertyChangedEventArgs("LimitToVisible");

    internal static readonly PropertyChangedEventArgs LimitingIds = new PropertyChangedEventArgs("LimitingIds");

    internal static readonly PropertyChangedEventArgs LinesSourceName = new PropertyChangedEventArgs("LinesSourceName");

    internal static readonly PropertyChangedEventArgs LinesSourceNames = new PropertyChangedEventArgs("LinesSourceNames");

    /// <summary>
    /// LineType follows LinesSourceNames because the order ignores case: t sorts after s. A new
    /// entry should be placed by the same rule.
    /// </summary>
    internal static readonly PropertyChangedEventArgs LineType = new PropertyChangedEventArgs("LineType");

    internal static readonly PropertyChangedEventArgs LinkInstanceIdValue = new PropertyChangedEventArgs("LinkInstanceIdValue");

    internal static readonly PropertyChangedEventArgs ListedCheckAll = new PropertyChangedEventArgs("ListedCheckAll");

    internal static readonly PropertyChangedEventArgs ListedItems = new PropertyChangedEventArgs("ListedItems");

    /// <summary>
    /// ListedItemsCount is a separate notification from ListedItems. Replacing or filling the list
    /// does not by itself tell count listeners anything, so code that changes the list must also
    /// raise this field.
    /// </summary>
    internal static readonly PropertyChangedEventArgs ListedItemsCount = new PropertyChangedEventArgs("ListedItemsCount");

    internal static readonly PropertyChangedEventArgs ListInteraction = new PropertyChangedEventArgs("ListInteraction");

    internal static readonly PropertyChangedEventArgs LocalCeilingTypeNames = new PropertyChangedEventArgs("LocalCeilingTypeNames");

    internal static readonly PropertyChangedEventArgs LocalDoorTypeNames = new PropertyChangedEventArgs("LocalDoorTypeNames");

    internal static readonly PropertyChangedEventArgs LocalFloorTypeNames = new PropertyChangedEventArgs("LocalFloorTypeNames");

    internal static readonly PropertyChangedEventArgs LocalFrameTypeNames = new PropertyChangedEventArgs("LocalFrameTypeNames");

    internal static readonly PropertyChangedEventArgs LocalMaterialNames = new PropertyChangedEventArgs("LocalMaterialNames");

    internal static readonly PropertyChangedEventArgs LocalProfileTypeNames = new PropertyChangedEventArgs("LocalProfileTypeNames");

    /// <summary>
    /// LocalTopLevelNames belongs to the Local... group, but each entry in that group is
    /// independent. The shared prefix only groups them in the sorted order.
    /// </summary>
    internal static readonly PropertyChangedEventArgs LocalTopLevelNames = new PropertyChangedEventArgs("LocalTopLevelNames");

    internal static readonly PropertyChangedEventArgs LocalWallTypeNames = new PropertyChangedEventArgs("LocalWallTypeNames");

    internal static readonly PropertyChangedEventArgs LocalWindowTypeNames = new PropertyChangedEventArgs("LocalWindowTypeNames");

    internal static readonly PropertyChangedEventArgs LocationMode = new PropertyChangedEventArgs("LocationMode");

    internal static readonly PropertyChangedEventArgs MakeLinkedModelsOptionAvailable = new PropertyChangedEventArgs("MakeLinkedModelsOptionAvailable");

    internal static readonly PropertyChangedEventArgs MaterialName = new PropertyChangedEventArgs("MaterialName");

    internal static readonly PropertyChangedEventArgs MaxWallWidthParam = new PropertyChangedEventArgs("MaxWallWidthParam");

    internal static readonly PropertyChangedEventArgs MinWallWidthParam = new PropertyChangedEventArgs("MinWallWidthParam");

    /// <summary>
    /// Mode is a generic name, distinct from the longer names ending in Mode, such as
    /// OperationMode, PlacementMode and SelectionMode. Each has its own instance.
    /// </summary>
    internal static readonly PropertyChangedEventArgs Mode = new PropertyChangedEventArgs("Mode");

    internal static readonly PropertyChangedEventArgs MustIncludeSubCategories = new PropertyChangedEventArgs("MustIncludeSubCategories");

    /// <summary>
    /// Name serves every property called Name in this assembly. The string must stay exactly Name,
    /// so that it matches such properties wherever they are declared.
    /// </summary>
    internal static readonly PropertyChangedEventArgs Name = new PropertyChangedEventArgs("Name");

    internal static readonly PropertyChangedEventArgs NumberOfFramesParam = new PropertyChangedEventArgs("NumberOfFramesParam");

    internal static readonly PropertyChangedEventArgs OffsetParam = new PropertyChangedEventArgs("OffsetParam");

    internal static readonly PropertyChangedEventArgs OffsetToWallParam = new PropertyChangedEventArgs("OffsetToWallParam");

    internal static readonly PropertyChangedEventArgs OlId = new PropertyChangedEventArgs("OlId");

    internal static readonly PropertyChangedEventArgs Operation = new PropertyChangedEventArgs("Operation");

    internal static readonly PropertyChangedEventArgs OperationMode = new PropertyChangedEventArgs("OperationMode");

    internal static readonly PropertyChangedEventArgs OutlineLimit = new PropertyChangedEventArgs("OutlineLimit");

    internal static readonly PropertyChangedEventArgs OutlineOffsetParam = new PropertyChangedEventArgs("OutlineOffsetParam");

    internal static readonly PropertyChangedEventArgs OverlayMessage = new PropertyChangedEventArgs("OverlayMessage");

    internal static readonly PropertyChangedEventArgs ParameterItems = new PropertyChangedEventArgs("ParameterItems");

    internal static readonly PropertyChangedEventArgs ParameterName = new PropertyChangedEventArgs("ParameterName");

    internal static readonly PropertyChangedEventArgs ParameterNames = new PropertyChangedEventArgs("ParameterNames");

    internal static readonly PropertyChangedEventArgs ParameterValues = new PropertyChangedEventArgs("ParameterValues");

    internal static readonly PropertyChangedEventArgs ParentGuid = new PropertyChangedEventArgs("ParentGuid");

    internal static readonly PropertyChangedEventArgs ParentIdValue = new PropertyChangedEventArgs("ParentIdValue");

    internal static readonly PropertyChangedEventArgs PartMaterialName = new PropertyChangedEventArgs("PartMaterialName");

    /// <summary>
    /// The capital B in PBMax and PBValue is part of each name. The order places them after
    /// PartMaterialName because the sort ignores case. Each instance notifies only its own exact
    /// string.
    /// </summary>
    internal static readonly PropertyChangedEventArgs PBMax = new PropertyChangedEventArgs("PBMax");

    internal static readonly PropertyChangedEventArgs PBValue = new PropertyChangedEventArgs("PBValue");

    internal static readonly PropertyChangedEventArgs PlacementMode = new PropertyChangedEventArgs("PlacementMode");

    internal static readonly PropertyChangedEventArgs PreventCurtainWallOffset = new PropertyChangedEventArgs("PreventCurtainWallOffset");

    internal static readonly PropertyChangedEventArgs ProjectLengthUnit = new PropertyChangedEventArgs("ProjectLengthUnit");

    /// <summary>
    /// Psrd is used exactly as written, like the other short names in this class. The string must
    /// not be expanded or re-cased, or it would no longer match the property it notifies.
    /// </summary>
    internal static readonly PropertyChangedEventArgs Psrd = new PropertyChangedEventArgs("Psrd");

    internal static readonly PropertyChangedEventArgs ReferenceRoomLevelNames = new PropertyChangedEventArgs("ReferenceRoomLevelNames");

    internal static readonly PropertyChangedEventArgs RelatedIds = new PropertyChangedEventArgs("RelatedIds");

    internal static readonly PropertyChangedEventArgs ReplacementMaterialName = new PropertyChangedEventArgs("ReplacementMaterialName");

    internal static readonly PropertyChangedEventArgs RequestCode = new PropertyChangedEventArgs("RequestCode");

    internal static readonly PropertyChangedEventArgs Requirement = new PropertyChangedEventArgs("Requirement");

    internal static readonly PropertyChangedEventArgs RetrievalMode = new PropertyChangedEventArgs("RetrievalMode");

    internal static readonly PropertyChangedEventArgs RoomLevelName = new PropertyChangedEventArgs("RoomLevelName");

    internal static readonly PropertyChangedEventArgs RoomLevelNames = new PropertyChangedEventArgs("RoomLevelNames");

    internal static readonly PropertyChangedEventArgs RoomPrefix = new PropertyChangedEventArgs("RoomPrefix");

    internal static readonly PropertyChangedEventArgs RoundingPlacesParam = new PropertyChangedEventArgs("RoundingPlacesParam");

    /// <summary>
    /// SelectedParameterValue is separate from ParameterValues. Changing the selection and
    /// replacing the available values are two distinct notifications.
    /// </summary>
    internal static readonly PropertyChangedEventArgs SelectedParameterValue = new PropertyChangedEventArgs("SelectedParameterValue");

    internal static readonly PropertyChangedEventArgs SelectionMode = new PropertyChangedEventArgs("SelectionMode");

    internal static readonly PropertyChangedEventArgs SendItemsToolTip = new PropertyChangedEventArgs("SendItemsToolTip");

    internal static readonly PropertyChangedEventArgs ShouldAssignPropertyValueToSelected = new PropertyChangedEventArgs("ShouldAssignPropertyValueToSelected");

    internal static readonly PropertyChangedEventArgs ShouldCreateParts = new PropertyChangedEventArgs("ShouldCreateParts");

    internal static readonly PropertyChangedEventArgs ShowOperators = new PropertyChangedEventArgs("ShowOperators");

    internal static readonly PropertyChangedEventArgs SillPosition = new PropertyChangedEventArgs("SillPosition");

    /// <summary>
    /// SourceElements is distinct from AvailableSourceElements near the top. Each needs its own
    /// raise when its list changes.
    /// </summary>
    internal static readonly PropertyChangedEventArgs SourceElements = new PropertyChangedEventArgs("SourceElements");

    internal static readonly PropertyChangedEventArgs TargetSide = new PropertyChangedEventArgs("TargetSide");

    internal static readonly PropertyChangedEventArgs TreeModel = new PropertyChangedEventArgs("TreeModel");

    internal static readonly PropertyChangedEventArgs TypeIdValue = new PropertyChangedEventArgs("TypeIdValue");

    internal static readonly PropertyChangedEventArgs TypeItems = new PropertyChangedEventArgs("TypeItems");

    internal static readonly PropertyChangedEventArgs TypeName = new PropertyChangedEventArgs("TypeName");

    internal static readonly PropertyChangedEventArgs TypeNames = new PropertyChangedEventArgs("TypeNames");

    /// <summary>
    /// UIName keeps both capitals. Any property spelled with different casing would not match this
    /// string, so listeners that filter by name would ignore it.
    /// </summary>
    internal static readonly PropertyChangedEventArgs UIName = new PropertyChangedEventArgs("UIName");

    internal static readonly PropertyChangedEventArgs UserInputValue = new PropertyChangedEventArgs("UserInputValue");

    /// <summary>
    /// UsrNm is used exactly as written, and its string matches the field character for character,
    /// like every other entry in this class.
    /// </summary>
    internal static readonly PropertyChangedEventArgs UsrNm = new PropertyChangedEventArgs("UsrNm");

    internal static readonly PropertyChangedEventArgs ValidParameterName = new PropertyChangedEventArgs("ValidParameterName");

    /// <summary>
    /// Value and ValueAsString are separate names. If the string form is computed from the value in
    /// the owning class, a setter that changes Value must pass both fields. Otherwise a binding to
    /// the text keeps showing the old one.
    /// </summary>
    internal static readonly PropertyChangedEventArgs Value = new PropertyChangedEventArgs("Value");

    internal static readonly PropertyChangedEventArgs ValueAsString = new PropertyChangedEventArgs("ValueAsString");

    internal static readonly PropertyChangedEventArgs VersionNumber = new PropertyChangedEventArgs("VersionNumber");

    internal static readonly PropertyChangedEventArgs VerticalGapParam = new PropertyChangedEventArgs("VerticalGapParam");

    internal static readonly PropertyChangedEventArgs VerticalOffsetParam = new PropertyChangedEventArgs("VerticalOffsetParam");

    internal static readonly PropertyChangedEventArgs WallElevationParam = new PropertyChangedEventArgs("WallElevationParam");

    internal static readonly PropertyChangedEventArgs WallFinishMode = new PropertyChangedEventArgs("WallFinishMode");

    internal static readonly PropertyChangedEventArgs WallHeightParam = new PropertyChangedEventArgs("WallHeightParam");

    internal static readonly PropertyChangedEventArgs WallTypeName = new PropertyChangedEventArgs("WallTypeName");

    internal static readonly PropertyChangedEventArgs WindowElevationParam = new PropertyChangedEventArgs("WindowElevationParam");

    internal static readonly PropertyChangedEventArgs WindowHorizontalOffsetParam = new PropertyChangedEventArgs("WindowHorizontalOffsetParam");

    /// <summary>
    /// The last entry, in sorted order. Each field stands alone: initialization order has no effect
    /// on behaviour, and no field reads another. A new property is added by inserting one more
    /// static readonly field in its alphabetical slot, with a string spelled exactly like the
    /// field.
    /// </summary>
    internal static readonly PropertyChangedEventArgs WindowTypeName = new PropertyChangedEventArgs("WindowTypeName");
}
