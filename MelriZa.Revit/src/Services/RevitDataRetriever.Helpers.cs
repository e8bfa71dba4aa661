/*
 * Helpers for the partial data retriever. One method asks the user to pick elements of a named
 * category in the host model or in linked models, then turns each picked reference into a list
 * item. The other data-model helpers turn collections of Revit types, levels, import instances,
 * walls and materials into sets filled in name order, or into dictionaries that map a "family /
 * type" label to an element id. The last two methods map a dividing-category mode to a built-in
 * category and to a selection prompt.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System.Linq;
using System.Collections.Generic;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Interfaces.Services.Host;
using MelriZa.Enums.Modes;
using MelriZa.Extensions;
using MelriZa.Filters;
using MelriZa.Model;
using MelriZa.Model.Data;
using MelriZa.Model.Tree.Items.Generic;
using MelriZa.Resources.Strings;

namespace MelriZa.Services;

/// <summary>
/// This class connects to Revit and retrieves the data from it.
/// </summary>
public partial class RevitDataRetriever: IDataRetriever{

    #region Data Model

    /// <summary>
    /// The user picks elements with a category filter, either linked elements or host elements. The
    /// matching prompt is shown in the host viewport before picking starts. Each picked reference
    /// is resolved into an element and its link instance id. A reference that resolves to null is
    /// skipped. The link id's value, which is null when there is no link instance id, is passed to
    /// CreateItem.
    /// </summary>
    private List<T> PickModelElementsByCategory<T>(string categoryName, bool includeLinkedModels)
        where T : BimListItem<T>, IListItem<T>, new()
    {
        UIDocument uiDoc = app.GetUIDocument();
        var elementModels = new List<T>();
        IList<Reference> references = null;
        try{
            if (includeLinkedModels){
                app.StateManager?.FocusOnHostViewport(MessageStrings.SelectLinkedCategoryElements);
                var filter = new LinkedModelsSelectionFilter(uiDoc.Document, categoryName);
                references = uiDoc.Selection.PickObjects(ObjectType.LinkedElement, filter, MessageStrings.SelectLinkedCategoryElements);
            } else{
                app.StateManager?.FocusOnHostViewport(MessageStrings.SelectCategoryElements);
                ModelsSelectionFilter filter = new(categoryName);
                references = uiDoc.Selection.PickObjects(ObjectType.Element, filter, MessageStrings.SelectCategoryElements);
            }
        } catch{ }
        // This runs after the try block whether or not picking succeeded, so focus always goes
        // back to the main container.
        app.StateManager?.RestoreMainContainerFocus();
        if (references == null)
            return elementModels;
        foreach (Reference reference in references){
            ElementData<Element> elementData = uiDoc.Document.GetElementDataFromRerence<Element>(reference, includeLinkedModels);
            if (elementData != null)
                elementModels.Add(elementData.Element.CreateItem<T>(elementData.LinkInstanceId?.GetValue()));
        }
        return elementModels;
    }

    /// <summary>
    /// Null or invalid types are skipped, and a null input gives a null result. The key joins
    /// family and type name, for example "Basic Wall / Generic 200". When two types produce the
    /// same key, the first one's id is kept.
    /// </summary>
    private static Dictionary<string, ElementId> GetFamilyAndTypeNamesForElementTypes(IEnumerable<ElementType> elementTypes){
        return elementTypes?
            .Where(eType => eType?.IsValidObject ?? false)
            .GroupBy(eType => eType.FamilyName + " / " + eType.Name)
            .ToDictionary(g => g.Key, g => g.First().Id);
    }

    /// <summary>
    /// The family name comes from the element's type, looked up in its document, while the second
    /// half of the key is the element's own Name. If the type lookup gives null, the null family
    /// name joins as empty, giving a key like " / Name". For duplicate keys, the first element's id
    /// wins.
    /// </summary>
    private static Dictionary<string, ElementId> GetFamilyAndTypeNamesForElements(IEnumerable<Element> elements){
        return elements?
            .Where(e => e?.IsValidObject ?? false)
            .GroupBy(e => ((ElementType)e.Document.GetElement(e.GetTypeId()))?.FamilyName + " / " + e.Name)
            .ToDictionary(g => g.Key, g => g.First().Id);
    }

    /// <summary>
    /// Import instances without a category are dropped. The rest are added in order of category
    /// name.
    /// </summary>
    private static HashSet<ImportInstance> GetOrderedImportInstances(IEnumerable<ImportInstance> cadInstances)
    {
        var importInstances = new HashSet<ImportInstance>();
        foreach (ImportInstance importInstance in cadInstances
            ?.Where(i => i.Category != null)
            ?.OrderBy(i => i.Category.Name))
            importInstances.Add(importInstance);
        return importInstances;
    }


    /// <summary>
    /// Null levels are skipped, and the rest are added sorted by name.
    /// </summary>
    private static HashSet<Level> GetOrderedLevels(IEnumerable<Level> levels)
    {
        var hashSetLevels = new HashSet<Level>();
        foreach (Level level in levels
            ?.Where(l => l != null)
            ?.OrderBy(l => l.Name))
            hashSetLevels.Add(level);
        return hashSetLevels;
    }

    /// <summary>
    /// Rooms without a level are skipped. Each remaining room contributes its level, and these are
    /// added in order of level name.
    /// </summary>
    private static HashSet<Level> GetOrderedRoomLevels(IEnumerable<Room> rooms){
        var levels = new HashSet<Level>();
        foreach (Level level in rooms
            ?.Where(r => r.Level != null)
            ?.Select(e => e.Level)
            ?.OrderBy(l => l.Name))
            levels.Add(level);
        return levels;
    }

    /// <summary>
    /// The types are added in name order, with no filtering.
    /// </summary>
    private static HashSet<TType> GetOrderedTypes<TType>(IEnumerable<TType> elementTypes)
        where TType : ElementType
    {
        var hashSetTypes = new HashSet<TType>();
        foreach (TType type in elementTypes
            ?.OrderBy(t => t.Name))
            hashSetTypes.Add(type);
        return hashSetTypes;
    }

    /// <summary>
    /// Each element is mapped to its type through GetElementType, so every element contributes one
    /// entry before the set is filled. The entries are added in order of type name.
    /// </summary>
    private static HashSet<TType> GetOrderedInstancedTypes<TType, TElement>(IEnumerable<TElement> elements)
        where TType : ElementType
        where TElement : Element
    {
        var hashSetTypes = new HashSet<TType>();
        foreach (var type in elements
            .Select(e => e.GetElementType<TType>())
            .OrderBy(t => t.Name))
            hashSetTypes.Add(type);
        return hashSetTypes;
    }

    /// <summary>
    /// Each wall type is paired with its compound structure, and the pairs are added in order of
    /// wall type name.
    /// </summary>
    private static HashSet<WallTypeData> GetOrderedWallTypesData(IEnumerable<WallType> wallTypes){
        var hashSetWallTypes = new HashSet<WallTypeData>();
        foreach (var type in wallTypes
            .Select(t => new WallTypeData(t, t.GetCompoundStructure()))
            .OrderBy(d => d.WallType?.Name))
            hashSetWallTypes.Add(type);
        return hashSetWallTypes;
    }

    /// <summary>
    /// The flag defaults to false, which keeps every Wall, stacked ones included. When it is true,
    /// stacked walls are excluded. Elements that are not Walls are skipped. A type that does not
    /// resolve to a WallType becomes null, and the default string comparer sorts a null name first.
    /// </summary>
    private static HashSet<WallType> GetOrderedInstancedBasicWallTypes(IEnumerable<Element> walls, bool excludeFaceWallAndStacked = false){
        var hashSetWallTypes = new HashSet<WallType>();
        if (excludeFaceWallAndStacked){
            foreach (var type in walls
                .Where(e => e is Wall wall && !wall.IsStackedWall)
                .Select(e => e.Document.GetElement(e.GetTypeId()) as WallType)
                .OrderBy(t => t?.Name))
            {
                hashSetWallTypes.Add(type);
            }
            return hashSetWallTypes;
        }
        foreach (var type in walls
            .Where(e => e is Wall wall)
            .Select(e => e.Document.GetElement(e.GetTypeId()) as WallType)
            .OrderBy(t => t?.Name))
        {
            hashSetWallTypes.Add(type);
        }
        return hashSetWallTypes;
    }

    /// <summary>
    /// The flag defaults to true, which keeps non-stacked Walls together with every FaceWall. When
    /// it is false, all Walls and FaceWalls are kept. Types are resolved from each element's
    /// document as WallType and added in name order.
    /// </summary>
    private static HashSet<WallType> GetOrderedInstancedWallAndCurtainTypes(IEnumerable<Element> walls, bool excludeFaceWallAndStacked = true){
        var hashSetWallTypes = new HashSet<WallType>();
        if (excludeFaceWallAndStacked){
            foreach (var type in walls
                .Where(e => (e is Wall wall && !wall.IsStackedWall) || e is FaceWall)
                .Select(e => e.Document.GetElement(e.GetTypeId()) as WallType)
                .OrderBy(t => t?.Name))
            {
                hashSetWallTypes.Add(type);
            }
            return hashSetWallTypes;
        }
        foreach (var type in walls
            .Where(e => e is FaceWall || e is Wall)
            .Select(e => e.Document.GetElement(e.GetTypeId()) as WallType)
            .OrderBy(t => t?.Name))
        {
            hashSetWallTypes.Add(type);
        }
        return hashSetWallTypes;
    }

    /// <summary>
    /// Materials are grouped by name, and only the first of each name is kept. For example, two
    /// materials both named "Concrete" give one entry. The survivors are added in name order.
    /// </summary>
    private static HashSet<Material> GetOrderedMaterials(IEnumerable<Material> materials){
        var hashSetMaterials = new HashSet<Material>();
        foreach (Material material in materials
            ?.GroupBy(m => m.Name)
            ?.Select(g => g.FirstOrDefault())
            ?.OrderBy(m => m.Name))
            hashSetMaterials.Add(material);
        return hashSetMaterials;
    }

    /// <summary>
    /// The document is taken from the first part, so a null or empty input returns an empty set.
    /// Material ids are deduplicated by their numeric value before lookup. Ids that do not resolve
    /// to a Material are dropped, and the materials are added in name order.
    /// </summary>
    private static HashSet<Material> GetOrderedInstancedPartMaterials(IEnumerable<Part> parts){
        var doc = parts?.FirstOrDefault()?.Document;
        if (doc == default)
            return new HashSet<Material>();
        var hashSetMaterials = new HashSet<Material>();
        foreach (Material material in parts
            .Select(p => p.GetMaterialId())
            .GroupBy(id => id.GetValue())
            .Select(g => g.First())
            .Select(id => doc.GetElement(id) as Material)
            .Where(m => m != null)
            .OrderBy(m => m.Name))
            hashSetMaterials.Add(material);
        return hashSetMaterials;
    }
    #endregion

    #region Other methods
    /// <summary>
    /// Floor maps to floors and Roof maps to roofs. Any other mode falls through to ceilings.
    /// </summary>
    private static BuiltInCategory GetCategory(DividingCategoryMode dividingCategoryMode)
    { 
        return dividingCategoryMode switch
        {
            DividingCategoryMode.Floor => BuiltInCategory.OST_Floors,
            DividingCategoryMode.Roof => BuiltInCategory.OST_Roofs,
            _ => BuiltInCategory.OST_Ceilings
        };
    }

    /// <summary>
    /// The prompt is chosen the same way as the category, with any other mode giving the ceiling
    /// prompt. Within each mode, allowing linked models picks the linked variant of the message.
    /// </summary>
    private static string GetSelectionMessage(DividingCategoryMode dividingCategoryMode, bool isLinkedModelsAllowed) {
        return dividingCategoryMode switch{
            DividingCategoryMode.Floor => 
                isLinkedModelsAllowed ? MessageStrings.SelectLinkedFloors : MessageStrings.SelectFloors,
            DividingCategoryMode.Roof => 
                isLinkedModelsAllowed ? MessageStrings.SelectLinkedRoofs : MessageStrings.SelectRoofs,
            _ 
                => isLinkedModelsAllowed ? MessageStrings.SelectLinkedCeilings : MessageStrings.SelectCeilings
        };
    }

    #endregion
}
