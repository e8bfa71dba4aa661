/*
 * Turns Revit elements into tree items and answers questions about them: which app category they
 * belong to, their nested and parent family instances, the wall behind a part, whether they pass
 * structural filters, and how their named parameters read and compare as text. CreateItem relies
 * on GetArqerCategory, which relies on IsElementFromCategory. Parameter lookups go by name through
 * LookupParameter. A missing parameter gives a default value or false.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using System.Collections.Generic;
using System.Linq;
using MelriZa.Abstractions.Interfaces.Model.Tree.Generic;
using MelriZa.Abstractions.Model.Tree.Items;
using MelriZa.Enums;
using MelriZa.Model.Tree.Items;
using MelriZa.Model.Tree.Items.Generic;



namespace MelriZa.Extensions;

public static class ElementExtensions
{
    /// <summary>
    /// Builds a tree item from an element. A null link instance id is stored as -1, the same value
    /// used when no argument is given.
    /// </summary>
    public static T CreateItem<T>(this Element revitElement, long? linkInstanceIdValue = -1, List<T> children = null) where T : BimListItem<T>, IListItem<T>, new()
    {
        var item = new T();
        item.SetRevitProperties(revitElement, linkInstanceIdValue ?? -1);
        item.ArqerCategory = GetArqerCategory(revitElement);

        // Room items start checked and load their parameters from the element's document. Other
        // item types keep their default checked state.
        if (item is RoomItem roomItem)
        {
            ((ListItem)(object)item).IsChecked = true;
            roomItem.InitializeParameters(revitElement.Document);
        }

        if (children != null)
            item.Children = children;


        return item;
    }

    /// <summary>
    /// The checks run in order and the first match wins. The wall kinds are tested before the plain
    /// Wall case, so Wall is returned only for a wall whose type is missing or of another kind. A
    /// face wall counts as a basic wall. A room without a level matches no check and gives None.
    /// </summary>
    public static ArqerCategory GetArqerCategory(this Element element)
    {
        if (element is Room roomElement && roomElement.Level  != null)
            return ArqerCategory.Room;
        if ((element is Wall wallElement && wallElement.WallType?.Kind == WallKind.Basic) ||
            element is FaceWall)
            return ArqerCategory.BasicWall;
        if (element is Wall curtainWallElement && curtainWallElement.WallType?.Kind == WallKind.Curtain)
            return ArqerCategory.CurtainWall;
        if (element is Wall stackedWallElement && stackedWallElement.WallType?.Kind == WallKind.Stacked)
            return ArqerCategory.StackedWall;

        if (element is Wall)
            return ArqerCategory.Wall;
        if (element is Floor)
            return ArqerCategory.Floor;
        if (element is Ceiling)
            return ArqerCategory.Ceiling;
        if (element is RoofBase)
            return ArqerCategory.Roof;
        // Doors, windows, columns and lines are matched by built-in category id, not by class.
        if (element.IsElementFromCategory(BuiltInCategory.OST_Doors))
            return ArqerCategory.Door;
        if (element.IsElementFromCategory(BuiltInCategory.OST_Windows))
            return ArqerCategory.Window;
        if (element is Part)
            return ArqerCategory.Part;
        if (element.IsElementFromCategory(BuiltInCategory.OST_StructuralColumns))
            return ArqerCategory.StructuralColumn;
        if (element.IsElementFromCategory(BuiltInCategory.OST_StructuralFraming))
            return ArqerCategory.StructuralFraming;
        if (element.IsElementFromCategory(BuiltInCategory.OST_Columns))
            return ArqerCategory.Column;
        if (element.IsElementFromCategory(BuiltInCategory.OST_RoomSeparationLines))
            return ArqerCategory.RoomSeparationLine;
        if (element.IsElementFromCategory(BuiltInCategory.OST_Lines))
            return ArqerCategory.Line;
        // Imported DWG styles and instances are recognised only by a name ending in "dwg", in any
        // letter case.
        if (element is GraphicsStyle gStyle && gStyle is not null && gStyle.Name?.ToLower()?.EndsWith("dwg") == true)
            return ArqerCategory.DwgCategory;
        if (element is ImportInstance dwgFile && dwgFile is not null && dwgFile.Category?.Name?.ToLower()?.EndsWith("dwg") == true)
            return ArqerCategory.DwgImportInstance;

        return ArqerCategory.None;
    }

    /// <summary>
    /// INVALID works as a wildcard and matches every element. An element or category that is null
    /// gives a null id, which never equals the category, so the result is false.
    /// </summary>
    public static bool IsElementFromCategory(this Element element, BuiltInCategory builtInCategory)
    {
        if (builtInCategory == BuiltInCategory.INVALID)
            return true;

        var idValue = element?.Category?.Id?.GetValue();

        return idValue == (long)builtInCategory;
    }

    /// <summary>
    /// Follows SuperComponent upward until it reaches an instance with no parent, and returns that
    /// outermost element. An element that is not a family instance is returned unchanged.
    /// </summary>
    public static Element GetParentElement(this Element family)
    {
        if ((family as FamilyInstance)?.SuperComponent is Element parentFamily)
            family = GetParentElement(parentFamily);

        return family;
    }

    /// <summary>
    /// Collects depth first: the element comes first, then each sub-component is followed by all of
    /// its own nested instances, recursively.
    /// </summary>
    public static List<Element> AddNestedFamilies(this Element family)
    {
        var families = new List<Element?>() { family };
        if (family is FamilyInstance)
        {
            var subFamilyIds = (family as FamilyInstance)?.GetSubComponentIds()?.ToList();

            if (subFamilyIds?.Count > 0)
            {
                foreach (var subFamilyId in subFamilyIds)
                {
                    families.AddRange(AddNestedFamilies(family.Document.GetElement(subFamilyId)));
                }
            }
        }

        return families;

    }

    /// <summary>
    /// Walks the part's source elements in order. The first source that is a wall or a face wall is
    /// returned. The first source that is another part is followed recursively, and what that call
    /// returns ends the search, even if it is null. Returns null when no source matches.
    /// </summary>
    public static HostObject GetHostWallFromPart(this Part part)
    {
        foreach (var id in part.GetSourceElementIds())
        {
            var hostElement = part.Document.GetElement(id.HostElementId);

            if (hostElement is Wall || hostElement is FaceWall)
                return hostElement as HostObject;

            if (hostElement is Part subPart)
                return GetHostWallFromPart(subPart);
        }
        return null;
    }

    /// <summary>
    /// A face wall has no WallType property, so its type is looked up by type id.
    /// </summary>
    public static WallType GetWallType(this HostObject hostWall)
    {
        if (hostWall is not Wall wall)
            return hostWall.Document.GetElement(hostWall.GetTypeId()) as WallType;

        return wall.WallType;
    }

    /// <summary>
    /// Gets the element's type from its own document; null when it has none or it is of another kind.
    /// </summary>
    public static TType GetElementType<TType>(this Element element) where TType : ElementType
        => element?.Document?.GetElement(element.GetTypeId()) as TType;

    /// <summary>
    /// Only floors and walls are filtered. Every other element passes. With excludeNonStructural, a
    /// floor or wall that lacks the structural parameter is rejected, because null is not 1. With
    /// excludeStructural, the same element is kept. When both flags are set, every floor and wall
    /// is rejected.
    /// </summary>
    public static bool IsValidByStructuralCondition(this Element element, bool excludeStructural, bool excludeNonStructural)
    {
        if (excludeStructural)
        {
            if (element is Floor &&
                element.get_Parameter(BuiltInParameter.FLOOR_PARAM_IS_STRUCTURAL)?.AsInteger() == 1)
                return false;

            if (element is Wall &&
                element.get_Parameter(BuiltInParameter.WALL_STRUCTURAL_SIGNIFICANT)?.AsInteger() == 1)
                return false;
        }

        if (excludeNonStructural)
        {
            if (element is Floor &&
                element.get_Parameter(BuiltInParameter.FLOOR_PARAM_IS_STRUCTURAL)?.AsInteger() != 1)
                return false;

            if (element is Wall &&
                element.get_Parameter(BuiltInParameter.WALL_STRUCTURAL_SIGNIFICANT)?.AsInteger() != 1)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Values are converted from internal units into the project's display unit for the parameter's
    /// data type. Integer and element id values go through the same conversion. A string parameter,
    /// or a name that is not found, gives 0.
    /// </summary>
    public static double GetDoubleValueByParameterName(this Element element, string parameterName)
    {
        var parameter = element.LookupParameter(parameterName);

        if (parameter?.StorageType == StorageType.Double)
            return element.Document.ConvertValueOfForgeTypeIdFromRevitUnits(parameter.Definition.GetDataType(), parameter.AsDouble());


        if (parameter?.StorageType == StorageType.Integer)
            return element.Document.ConvertValueOfForgeTypeIdFromRevitUnits(parameter.Definition.GetDataType(), parameter.AsInteger());


        if (parameter?.StorageType == StorageType.ElementId)
            return element.Document.ConvertValueOfForgeTypeIdFromRevitUnits(parameter.Definition.GetDataType(), parameter.AsElementId().GetValue());


        return default;
    }

    /// <summary>
    /// Prefers the formatted value with units and falls back to the raw string when that is null.
    /// </summary>
    public static string GetStringValueByParameterName(this Element element, string parameterName)
    {
        var parameter = element.LookupParameter(parameterName);

        return parameter?.AsValueString() ?? parameter?.AsString();
    }


    /// <summary>
    /// A match on either the formatted value or the raw string counts. A missing parameter matches
    /// only a null stringValue.
    /// </summary>
    public static bool ParameterHasSameStringValue(this Element element, string parameterName, string stringValue)
    {
        var parameter = element.LookupParameter(parameterName);
        if (parameter?.AsValueString() == stringValue || parameter?.AsString() == stringValue)
            return true;
        return false;
    }

    public static bool ParameterContainsStringValue(this Element element, string parameterName, string stringValue, bool isCaseSensitive = true)
    {
        var parameter = element.LookupParameter(parameterName);
        if (isCaseSensitive && (parameter?.AsValueString()?.Contains(stringValue) == true || parameter?.AsString()?.Contains(stringValue) == true))
            return true;
        // In case-insensitive mode, both sides are lowercased before the substring test.
        if (!isCaseSensitive && (parameter?.AsValueString()?.ToLower()?.Contains(stringValue.ToLower()) == true || parameter?.AsString()?.ToLower()?.Contains(stringValue.ToLower()) == true))
            return true;

        return false;
    }

    public static bool ParameterStartsWithStringValue(this Element element, string parameterName, string stringValue, bool isCaseSensitive = true)
    {
        var parameter = element.LookupParameter(parameterName);
        if (isCaseSensitive && (parameter?.AsValueString()?.StartsWith(stringValue) == true || parameter?.AsString()?.StartsWith(stringValue) == true))
            return true;
        // Case-insensitive prefix matching uses an ordinal comparison that ignores case.
        if (!isCaseSensitive && (parameter?.AsValueString()?.StartsWith(stringValue, System.StringComparison.OrdinalIgnoreCase) == true || parameter?.AsString()?.StartsWith(stringValue, System.StringComparison.OrdinalIgnoreCase) == true))
            return true;

        return false;
    }

    public static bool ParameterEndsWithStringValue(this Element element, string parameterName, string stringValue, bool isCaseSensitive = true)
    {
        var parameter = element.LookupParameter(parameterName);
        if (isCaseSensitive && (parameter?.AsValueString()?.EndsWith(stringValue) == true || parameter?.AsString()?.EndsWith(stringValue) == true))
            return true;
        // Suffix matching follows the same rules as the prefix check above.
        if (!isCaseSensitive && (parameter?.AsValueString()?.EndsWith(stringValue, System.StringComparison.OrdinalIgnoreCase) == true || parameter?.AsString()?.EndsWith(stringValue, System.StringComparison.OrdinalIgnoreCase) == true))
            return true;

        return false;
    }

}
