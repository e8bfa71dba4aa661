/*
 * Commits TextBox text to its bound double or int parameter through the retriever's length-formula
 * parser; on failure it warns with the requirement message and restores the last value.
 */
using System.Windows;
using System.Windows.Controls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Enums;
using MelriZa.Model.Dtos.Storage;

namespace MelriZa.Extensions;

public static class Wpf_AppExtensions
{
    public static bool TryHandleNumericParamTextBoxInput(this IApp app, TextBox textBox)
    {
        var result = false;
        if ((textBox.DataContext as ParameterData<double>) is { } numericParameter)
        {
            var input = textBox.Text;

            // Parsing yields valueFt and valueMm; both, with the raw text, go to the update, whose
            // result decides success.
            if (app.Retriever.TryParseLengthFormula(input, out var valueFt,out var valueMm))
                result = app.Retriever.UpdateDoubleParamValues(numericParameter, valueFt, valueMm, input);

            if (!result)
            {
                app?.DialogLauncher?.ShowOkDialog(numericParameter.Requirement.GetMessage(), DialogType.Warning);
                numericParameter.SetValueAsString(numericParameter.LastValueAsString);
            }
        }
        else if ((textBox.DataContext as ParameterData<int>) is { } intParameter)
        {
            var input = textBox.Text;

            // Only valueFt is kept, and the int cast truncates toward zero, so 2.9 becomes 2.
            if (app.Retriever.TryParseLengthFormula(input, out var valueFt,out var valueMm))
                result = app.Retriever.UpdateIntParamValues(intParameter, (int)valueFt, input);


            if (!result)
            {
                app?.DialogLauncher?.ShowOkDialog(intParameter.Requirement.GetMessage(), DialogType.Warning);
                intParameter.SetValueAsString(intParameter.LastValueAsString);
            }
        }

        // False with no dialog when the DataContext is neither parameter type.
        return result;
    }
}
