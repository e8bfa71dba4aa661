/*
 * Declares the host-side data contract: length unit conversion, parameter value updates, family
 * and type name splitting, and category, family and type name lookups. It also declares a group of
 * void Update methods beside a group of Get methods that return HashSet<string> names, and generic
 * item retrieval in ByFiltering and ByPicking forms. Most retrieval members take an
 * includeLinkedModels flag that defaults to false. Every generic member constrains T to
 * BimListItem<T>, IListItem<T> and new(), so an implementation can create items with new T().
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Storage;
using MelriZa.Model.Tree.Items.Generic;

namespace MelriZa.Abstractions.Interfaces.Services.Host
{
    /// <summary>
    /// Interface to centralize the methods that manipulate parameters and data.
    /// Covers retrieve and update of the data (levels, types and parameters).
    /// </summary>
    public interface IDataRetriever
    {
        /// <summary>
        /// Takes any sequence of RetrievalCategory values and a required linked-models flag, and
        /// returns void, so nothing is handed back to the caller.
        /// </summary>
        void UpdateCollectionsByCategories
        ( IEnumerable<RetrievalCategory> retrievalCategories, bool includeLinkedModels);
        /// <summary>
        /// Each of the three length conversions maps one double to another with no bool or out
        /// value, so none of them can signal rejected input through its signature.
        /// </summary>
        double ConvertMillimeterToProjectUnits(double value);
        double ConvertLenghtToHostUnits(double value);
        double ConvertLengthHostUnitsToProjectUnits(double value);
        /// <summary>
        /// internalValue is a nullable double and valueAsString a string, and both default to null,
        /// so a call may pass only parameter and value; the bool return is the only outcome
        /// reported back.
        /// </summary>
        bool UpdateDoubleParamValues
        (ParameterData<double> parameter, double value, double? internalValue = null, string valueAsString = null);
        /// <summary>
        /// Mirrors the double variant but has no internalValue argument.
        /// </summary>
        bool UpdateIntParamValues(ParameterData<int> parameter, int value, string valueAsString = null);
        /// <summary>
        /// C# requires both out doubles to be assigned on every normal return, so callers receive
        /// values even when the bool result is false.
        /// </summary>
        bool TryParseLengthFormula(string formula, out double parsedValue, out double parsedInternalValue);
        string GetTypeNameMinusFamilyName(string familyAndTypeName);
        string GetFamilyNameMinusTypeName(string familyAndTypeName);
        string GetRoomLevelName<T>(T item) where T : BimListItem<T>, IListItem<T>, new();
        ObservableCollection<string> GetModelCategoriesNames(bool includeSubCategories = false);
        ObservableCollection<string> GetFamilyNamesByCategory(string categoryName, bool includeLinkedModels = false);
        ObservableCollection<string> GetTypeNamesByFamily(string familyName, bool includeLinkedModels = false);
        (List<ParameterData<double>> DoubleParams, List<ParameterData<int>> IntParams) GetAllLengthAndIntGlobalParamaters();
        void UpdateImportInstances(string extension, bool includeLinkedModels = false);
        void UpdateLocalLevels();
        void UpdateRoomLevels(bool includeLinkedModels = false);
        void UpdateLocalWallTypesData();
        void UpdateInstancedWallTypes(bool includeLinkedModels = false);
        void UpdateInstancedWallAndCurtainTypes(bool includeLinkedModels = false);
        void UpdateInstancedBoundaryTypes(bool includeLinkedModels = false);
        void UpdateLocalFloorTypes();
        void UpdateInstancedFloorTypes(bool includeLinkedModels = false);
        void UpdateCeilingTypes();
        /// <summary>
        /// UpdateFrameTypes takes isDoorsRetrieval and UpdateInstancedFrameTypes takes isDoorsMode;
        /// both bools are required, unlike the optional linked-models flags nearby.
        /// </summary>
        void UpdateFrameTypes(bool isDoorsRetrieval);
        void UpdateInstancedFrameTypes(bool isDoorsMode);
        void UpdateLocalProfileTypes();
        /// <summary>
        /// divindingCategoryMode is required; only the linked-models flag after it is optional.
        /// </summary>
        void UpdateInstancedDividingElementTypes
        (DividingCategoryMode divindingCategoryMode, bool includeLinkedModels = false);
        void UpdateLocalMaterials();
        void UpdateInstancedLocalPartMaterials();
        /// <summary>
        /// Each name getter returns a HashSet&lt;string&gt;, which holds every distinct string at
        /// most once, so duplicate names collapse into one entry and Contains lookups are constant
        /// time on average.
        /// </summary>
        HashSet<string> GetImportInstanceNames();
        HashSet<string> GetLocalLevelNames();
        HashSet<string> GetRoomLevelNames();
        HashSet<string> GetLocalFamilyPlusWallTypeNames();
        HashSet<string> GetInstancedFamilyPlusWallTypeNames();
        HashSet<string> GetInstancedFamilyPlusBoundaryTypeNames();
        HashSet<string> GetLocalFamilyPlusFloorTypeNames();
        HashSet<string> GetInstancedlFamilyPlusFloorTypeNames();
        HashSet<string> GetLocalFamilyPlusCeilingTypeNames();
        HashSet<string> GetLocalFrameTypeNames(bool isDoorsRetrieval);
        HashSet<string> GetInstancedFamilyPlusFrameTypeNames(bool isDoorsRetrieval);
        HashSet<string> GetLocalProfileTypeNames();
        HashSet<string> GetInstancedFamilyPlusDivindingElementTypeNames(DividingCategoryMode divindingCategoryMode);
        HashSet<string> GetLocalMaterialNames();
        HashSet<string> GetInstancedPartMaterialNames();
        /// <summary>
        /// Two overloads share this name. A call with only a string and a bool binds to the
        /// two-parameter overload below, because C# prefers the candidate that needs no omitted
        /// optional argument, so includeSubCategories must be passed explicitly to reach this one.
        /// </summary>
        List<T> GetItemsOfCategoryByFiltering<T>
            (string categoryName, bool includeLinkedModels, bool includeSubCategories = false)
            where T : BimListItem<T>, IListItem<T>, new();
        List<T> GetItemsOfFamilyByFiltering<T>(string familyName, bool includeLinkedModels) where T : BimListItem<T>, IListItem<T>, new();
        List<T> GetItemsOfTypeByFiltering<T>(string typeName, bool includeLinkedModels) where T : BimListItem<T>, IListItem<T>, new();
        List<T> GetItemsOfCategoryByFiltering<T>
            (string retrievalCategory, bool includeLinkedModels) where T : BimListItem<T>, IListItem<T>, new();
        /// <summary>
        /// The ByPicking members add a ListInteraction right after the name argument of their
        /// ByFiltering counterparts; the PartItems pair is the only retrieval pair with no
        /// linked-models flag.
        /// </summary>
        List<T> GetItemsOfCategoryByPicking<T>
        (string retrievalCategory, ListInteraction listInteraction, bool includeLinkedModels = false)
        where T : BimListItem<T>, IListItem<T>, new();
        List<T> GraphicStyleItemsByFiltering<T>(string importInstanceName, bool includeLinkedModels = false) where T : BimListItem<T>, IListItem<T>, new();
        List<T> ModelLineItemsByFiltering<T>(string selectedLinesSource, bool includeLinkedModels = false) where T : BimListItem<T>, IListItem<T>, new();
        List<T> ModelLineItemsRetrievalByPicking<T>
        (string selectedLinesSource, ListInteraction listInteraction, bool includeLinkedModels = false)
        where T : BimListItem<T>, IListItem<T>, new();
        List<T> RoomItemsByFiltering<T>(string roomLevelName, bool includeLinkedModels = false) where T : BimListItem<T>, IListItem<T>, new();
        List<T> RoomItemsByPicking<T>(string roomLevelName, ListInteraction listInteraction, bool includeLinkedModels = false) where T : BimListItem<T>, IListItem<T>, new();
        /// <summary>
        /// This is the only picking member with no name argument and no ByFiltering counterpart
        /// here; ListInteraction comes first.
        /// </summary>
        List<T> RoomSeparationLineItemsRetrievalByPicking<T>
            (ListInteraction listInteraction, bool includeLinkedModels = false) where T : BimListItem<T>, IListItem<T>, new();
        /// <summary>
        /// includeCurtainWalls follows the linked-models flag, so setting it positionally also
        /// requires passing includeLinkedModels.
        /// </summary>
        List<T> BasicWallItemsByFiltering<T>(string familyAndTypeName, bool includeLinkedModels = false, bool includeCurtainWalls = false) where T : BimListItem<T>, IListItem<T>, new();
        List<T> BasicWallItemsByPicking<T>
            (string familyAndTypeName, ListInteraction listInteraction, bool includeLinkedModels = false, bool includeCurtainWalls = false) where T : BimListItem<T>, IListItem<T>, new();
        List<T> BasicWallBeamColumnItemsByFiltering<T>(string familyAndTypeName, bool includeLinkedModels = false) where T : BimListItem<T>, IListItem<T>, new();
        List<T> BasicWallBeamColumnItemsByPicking<T>
            (string familyAndTypeName, ListInteraction listInteraction, bool includeLinkedModels = false) where T : BimListItem<T>, IListItem<T>, new();
        List<T> FrameItemsByFiltering<T>(string familyAndTypeName, bool isDoorsRetrieval, bool includeLinkedModels = false) where T : BimListItem<T>, IListItem<T>, new();
        List<T> FrameItemsByPicking<T>
            (string familyAndTypeName, ListInteraction listInteraction, bool isDoorsRetrieval, bool includeLinkedModels = false) where T : BimListItem<T>, IListItem<T>, new();
        List<T> DividingElementItemsByFiltering<T>
            (string familyAndTypeName, DividingCategoryMode dividingCategoryMode, bool includeLinkedModels = false) where T : BimListItem<T>, IListItem<T>, new();
        List<T> DividingElementItemsByPicking<T>
            (string familyAndTypeName, ListInteraction listInteraction, DividingCategoryMode dividingCategoryMode, bool includeLinkedModels = false) where T : BimListItem<T>, IListItem<T>, new();
        List<T> PartItemsByFiltering<T>(string materialName) where T : BimListItem<T>, IListItem<T>, new();
        List<T> PartItemsByPicking<T>(string materialName, ListInteraction listInteraction) where T : BimListItem<T>, IListItem<T>, new();
        List<T> FloorItemsByFiltering<T>(string familyAndTypeName, bool includeLinkedModels = false) where T : BimListItem<T>, IListItem<T>, new();
        List<T> FloorItemsByPicking<T>
            (string familyAndTypeName, ListInteraction listInteraction, bool includeLinkedModels = false) where T : BimListItem<T>, IListItem<T>, new();
        /// <summary>
        /// Takes only the optional linked-models flag, with no name to select by.
        /// </summary>
        List<T> WallTypeItemsByFiltering<T>(bool includeLinkedModels = false) where T : BimListItem<T>, IListItem<T>, new();
    }
}
