/*
 * Converts values between Revit's internal units, fixed units and the document's display units,
 * and reads the display symbol of a unit type. Each method reads the current unit settings from
 * the document on every call, so results follow later changes to those settings.
 */
using System;
using Autodesk.Revit.DB;


namespace MelriZa.Extensions;

public static class DocumentUnitsExtensions
{
    /// <summary>
    /// Returns the label of the symbol shown for this unit type, or an empty string when any step
    /// throws.
    /// </summary>
    public static string FindProjectUnitByType(this Document document, ForgeTypeId unitType)
    {
        var symbol = "";
        try
        {
            var symbolId = document.GetUnits()?.GetFormatOptions(unitType)?.GetSymbolTypeId();
            if (String.IsNullOrEmpty(symbolId?.TypeId)) // This branch is for modifications created into Revit 2022 and openned in previous version (a issue with LabelUtils class)
                symbolId = document.GetUnits()?.GetFormatOptions(unitType)?.GetValidSymbols()[1];
            symbol = LabelUtils.GetLabelForSymbol(symbolId);
        }
        catch { }

        return symbol;
    }
    
    /// <summary>
    /// The document is not used. Revit stores lengths internally in feet, so 304.8 mm gives 1.0.
    /// </summary>
    public static double ConvertMillimitersToRevitUnits(this Document document, double value)
    {
        return UnitUtils.ConvertToInternalUnits(value, UnitTypeId.Millimeters);
    }

    /// <summary>
    /// Reads the value as being in the project's display length unit and returns it in internal
    /// units. The next method does the reverse.
    /// </summary>
    public static double ConvertLenghtToRevitUnits(this Document document, double value)
    {
        return UnitUtils.ConvertToInternalUnits(value, document.GetUnits().GetFormatOptions(SpecTypeId.Length).GetUnitTypeId());
    }

    public static double ConvertLenghtFromRevitUnits(this Document document, double value)
    {
        return UnitUtils.ConvertFromInternalUnits(value, document.GetUnits().GetFormatOptions(SpecTypeId.Length).GetUnitTypeId());
    }

    /// <summary>
    /// Converts from the given unit to the project's display length unit. In a project shown in
    /// metres, 1000 mm gives 1.0.
    /// </summary>
    public static double ConvertLenghtToProjectUnits(this Document document, double value, ForgeTypeId forgeTypeId)
    {
        return UnitUtils.Convert(value, forgeTypeId, document.GetUnits().GetFormatOptions(SpecTypeId.Length).GetUnitTypeId());
    }

    public static double ConvertValueFromUnitTypeToRevitUnits(this Document document, ForgeTypeId forgeTypeId, double value)
    {
        return UnitUtils.ConvertToInternalUnits(value, document.GetUnits().GetFormatOptions(forgeTypeId).GetUnitTypeId());
    }

    public static double ConvertValueOfForgeTypeIdFromRevitUnits(this Document document, ForgeTypeId forgeTypeId, double value)
    {
        return UnitUtils.ConvertFromInternalUnits(value, document.GetUnits().GetFormatOptions(forgeTypeId).GetUnitTypeId());
    }

    public static double MillimeterToProjectUnits(this Document document, double value)
    {
        return ConvertLenghtToProjectUnits(document, value, UnitTypeId.Millimeters);
    }

    /// <summary>
    /// The "= " prefix makes the input read as a formula, which is evaluated as a length in the
    /// project's units.
    /// </summary>
    public static bool TryParseLengthFormula(this Document document, string formula, out double parsedValue)
    {
        return UnitFormatUtils.TryParse(document.GetUnits(), SpecTypeId.Length, "= " + formula, out parsedValue);
    }
    
    public static string GetLengthUnitLabel(this Document document)
    {
        return document.FindProjectUnitByType(SpecTypeId.Length);
    }
}
