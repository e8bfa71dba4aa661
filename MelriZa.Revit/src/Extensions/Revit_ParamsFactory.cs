/*
 * Builds double parameter data from a millimetre amount. It carries a project-unit value, an
 * internal-unit value and a formatted string. Both methods compute the same three values and
 * differ only in the factory they call.
 */
using Autodesk.Revit.DB;
using MelriZa.Enums;
using MelriZa.Factory;
using MelriZa.Model.Dtos.Storage;

namespace MelriZa.Extensions;

/// <summary>
/// Class containing utility methods for working with Parameters
/// </summary>
public static class Revit_ParamsFactory
{
    public static ParameterData<double> CreateMillimeterParam(Document? document, double valueInMillimeters, ValueRequirement requirement = ValueRequirement.MustHaveValue)
    {
        // Without a document the model value stays in millimetres.
        var modelParamValue = document?.MillimeterToProjectUnits(valueInMillimeters) ?? valueInMillimeters;

        // Without a document the internal value is millimetres divided by 304.8 (millimetres per
        // foot). For example, 2500 mm gives about 8.2021.
        double paramValue = document?.ConvertLenghtToRevitUnits(modelParamValue) ?? (valueInMillimeters / 304.8);

        // The display text is formatted from the project-unit value, not the internal one.
        string paramFormattedValue = modelParamValue.GetFormattedValue(4);

        return ParamsFactory.CreateDoubleParameter(modelParamValue, paramValue, paramFormattedValue, requirement);
    }

    public static LockToLevelParameterData<double> CreateMillimeterLockToLevelParam(Document? document, double valueInMillimeters, ValueRequirement requirement = ValueRequirement.MustHaveValue)
    {
        // Same derivation as CreateMillimeterParam, including the 304.8 fallback when there is no
        // document.
        var modelParamValue = document?.MillimeterToProjectUnits(valueInMillimeters) ?? valueInMillimeters;

        double paramValue = document?.ConvertLenghtToRevitUnits(modelParamValue) ?? (valueInMillimeters / 304.8);

        string paramFormattedValue = modelParamValue.GetFormattedValue(4);

        return ParamsFactory.CreateDoubleLockToLevelParameter(modelParamValue, paramValue, paramFormattedValue, requirement);
    }
}
