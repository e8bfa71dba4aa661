/*
 * Turns enum values into localized GeneralStrings text for display and menus, and turns edition
 * labels back into enum values. GetEditionLabel and GetSourceElementsBack are a pair: one maps a
 * SourceElements value to its resource string, and the other matches that string back. Anything
 * unrecognized becomes an empty string going one way and SourceElements.None going the other.
 * GetLabel reads a GeneralStringsDescriptionAttribute off the enum field instead of using a fixed
 * table. GetContextualPropertyName and GetCopyContent use the same category rules to relabel Name
 * and FamilyName, and GetCopyContent adds the copy action prefix.
 */
using System;
using System.Reflection;
using MelriZa.Enums;
using MelriZa.Enums.MainStructure;
using MelriZa.Resources.Strings;

namespace MelriZa.Extensions
{
    public static class Core_EnumsExtensions
    {
        /// <summary>
        /// Each listed SourceElements member maps to its own resource string. A value outside the
        /// listed cases, such as a cast integer, falls to the default branch.
        /// </summary>
        public static string GetEditionLabel(this SourceElements sourceElemsEnum)
        {
            switch (sourceElemsEnum)
            {
                case SourceElements.None:
                    return GeneralStrings.EditionSourceElements_None;
                case SourceElements.Lines:
                    return GeneralStrings.EditionSourceElements_Lines;
                case SourceElements.Walls:
                    return GeneralStrings.EditionSourceElements_Walls;
                case SourceElements.WallsFromRooms:
                    return GeneralStrings.EditionSourceElements_WallsFromRooms;
                case SourceElements.Frames:
                    return GeneralStrings.EditionSourceElements_Frames;
                case SourceElements.Floors:
                    return GeneralStrings.EditionSourceElements_Floors;
                case SourceElements.Parts:
                    return GeneralStrings.EditionSourceElements_Parts;
                case SourceElements.HatchPatterns:
                    return GeneralStrings.EditionSourceElements_HatchPatterns;
                case SourceElements.WallTypes:
                    return GeneralStrings.EditionSourceElements_WallTypes;
                default:
                    // Callers get an empty label, not an exception, for unmapped values.
                    return string.Empty;
            }
        }

        /// <summary>
        /// This is a plain static method, not an extension. It inverts GetEditionLabel by ordinal
        /// string equality against the current GeneralStrings resources, so it only round-trips
        /// text produced under the same resource values. Null, empty or unknown text returns None,
        /// which callers can't tell apart from a genuine None label. If two resources held the same
        /// text, the earlier branch would win.
        /// </summary>
        public static SourceElements GetSourceElementsBack(string sourceElemsString)
        {
            if (sourceElemsString == GeneralStrings.EditionSourceElements_None)
                return SourceElements.None;
            else if (sourceElemsString == GeneralStrings.EditionSourceElements_Lines)
                return SourceElements.Lines;
            else if (sourceElemsString == GeneralStrings.EditionSourceElements_Walls)
                return SourceElements.Walls;
            else if (sourceElemsString == GeneralStrings.EditionSourceElements_WallsFromRooms)
                return SourceElements.WallsFromRooms;
            else if (sourceElemsString == GeneralStrings.EditionSourceElements_Frames)
                return SourceElements.Frames;
            else if (sourceElemsString == GeneralStrings.EditionSourceElements_Floors)
                return SourceElements.Floors;
            else if (sourceElemsString == GeneralStrings.EditionSourceElements_Parts)
                return SourceElements.Parts;
            else if (sourceElemsString == GeneralStrings.EditionSourceElements_HatchPatterns)
                return SourceElements.HatchPatterns;
            else if (sourceElemsString == GeneralStrings.EditionSourceElements_WallTypes)
                return SourceElements.WallTypes;
            else
                return SourceElements.None;
        }

        /// <summary>
        /// Works for any enum whose member carries a GeneralStringsDescriptionAttribute. An
        /// undefined value makes ToString produce a number, and a combined flags value makes it
        /// produce a comma list. Neither names a field, so GetField returns null and the result is
        /// an empty string.
        /// </summary>
        public static string GetLabel(this Enum enumValue)
        {
            var type = enumValue.ToString();
            // The null-conditional stops the chain when the field lookup fails. The array cast
            // relies on GetCustomAttributes returning an array of the requested attribute type.
            var attributes = (GeneralStringsDescriptionAttribute[])enumValue.GetType()
                .GetField(type)?
                .GetCustomAttributes(typeof(GeneralStringsDescriptionAttribute), false);

            // With no field or no attribute the result is empty. With several attributes, the
            // first one's Description is used.
            return attributes?.Length > 0 ? attributes[0].Description : string.Empty;
        }

        /// <summary>
        /// Id and ElementsCount keep one label in every category. Name and FamilyName are
        /// reinterpreted by category. For Rooms, Name becomes Property_Name and FamilyName becomes
        /// Property_Level. For Parts they become Property_Material and Property_Category. For any
        /// other category they become Property_Type and Property_FamilyName.
        /// </summary>
        public static string GetContextualPropertyName(this ItemProperty defaultProperty, ArqerCategory category)
        {
            switch (defaultProperty)
            {
                case ItemProperty.Id:
                    return GeneralStrings.Property_Id;
                case ItemProperty.ElementsCount:
                    return GeneralStrings.Property_ElementsCount;
                default:
                    // The inner switches have no default. A property they don't list drops out of
                    // the if/else and reaches the final empty return.
                    if (category == ArqerCategory.Rooms)
                    {
                        switch (defaultProperty)
                        {
                            case ItemProperty.Name:
                                return GeneralStrings.Property_Name;
                            case ItemProperty.FamilyName:
                                return GeneralStrings.Property_Level;
                        }
                    }
                    else if (category == ArqerCategory.Parts)
                    {
                        // Parts hold a material in the Name slot and a category in the FamilyName
                        // slot.
                        switch (defaultProperty)
                        {
                            case ItemProperty.Name:
                                return GeneralStrings.Property_Material;
                            case ItemProperty.FamilyName:
                                return GeneralStrings.Property_Category;
                        }
                    }
                    else
                    {
                        // Every category that is neither Rooms nor Parts shares this type/family
                        // labelling.
                        switch (defaultProperty)
                        {
                            case ItemProperty.Name:
                                return GeneralStrings.Property_Type;
                            case ItemProperty.FamilyName:
                                return GeneralStrings.Property_FamilyName;
                        }
                    }

                    // Reached for any property not handled above, for example RowContent, which
                    // only GetCopyContent labels.
                    return string.Empty;
            }
        }

        /// <summary>
        /// Mirrors GetContextualPropertyName's category rules and adds RowContent and
        /// RowContentCSV. Every result is Action_Copy, a space, then the property label; for
        /// example, Id under any category gives Action_Copy + " " + Property_Id. Unmatched
        /// combinations return an empty string with no prefix.
        /// </summary>
        public static string GetCopyContent(this ItemProperty defaultProperty, ArqerCategory category)
        {
            switch (defaultProperty)
            {
                case ItemProperty.RowContent:
                    return GeneralStrings.Action_Copy + " " + GeneralStrings.Property_RowContent;
                case ItemProperty.RowContentCSV:
                    return GeneralStrings.Action_Copy + " " + GeneralStrings.Property_RowContentCSV;
                case ItemProperty.Id:
                    return GeneralStrings.Action_Copy + " " + GeneralStrings.Property_Id;
                case ItemProperty.ElementsCount:
                    return GeneralStrings.Action_Copy + " " + GeneralStrings.Property_ElementsCount;
                default:
                    // Keep these branches in step with GetContextualPropertyName so a copy entry
                    // names the same field as the column header.
                    if (category == ArqerCategory.Rooms)
                    {
                        switch (defaultProperty)
                        {
                            case ItemProperty.Name:
                                return GeneralStrings.Action_Copy + " " + GeneralStrings.Property_Name;
                            case ItemProperty.FamilyName:
                                return GeneralStrings.Action_Copy + " " + GeneralStrings.Property_Level;
                        }
                    }
                    else if (category == ArqerCategory.Parts)
                    {
                        switch (defaultProperty)
                        {
                            case ItemProperty.Name:
                                return GeneralStrings.Action_Copy + " " + GeneralStrings.Property_Material;
                            case ItemProperty.FamilyName:
                                return GeneralStrings.Action_Copy + " " + GeneralStrings.Property_Category;
                        }
                    }
                    else
                    {
                        switch (defaultProperty)
                        {
                            case ItemProperty.Name:
                                return GeneralStrings.Action_Copy + " " + GeneralStrings.Property_Type;
                            case ItemProperty.FamilyName:
                                return GeneralStrings.Action_Copy + " " + GeneralStrings.Property_FamilyName;
                        }
                    }

                    // An empty string here means there is no copy text for the property in this
                    // category.
                    return string.Empty;
            }
        }
    }
}
