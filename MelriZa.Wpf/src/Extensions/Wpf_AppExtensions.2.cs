/*
 * Validates typed text and applies it to the numeric parameter bound to the box, choosing the path
 * by the DataContext's ParameterData type.
 */
using System.Windows.Controls;
using MelriZa.Abstractions.Interfaces.Application;
using MelriZa.Enums;
using MelriZa.Extensions.Engineering;
using MelriZa.Model.Dtos.Storage;

namespace MelriZa.Extensions
{
    public static class Wpf_AppExtensions
    {
        public static bool TryHandleNumericParamTextBoxInput(this IApp app, TextBox textBox)
        {
            bool paramUpdok = false;

            if (textBox.DataContext is ParameterData<double> doublePrmData)
            {
                if (app.Retriever.TryParseLengthFormula(textBox.Text, out double valueRead, out double valueDecimalFeet))
                    paramUpdok = app.Retriever.UpdateDoubleParamValues(doublePrmData, valueRead, valueDecimalFeet, textBox.Text);
                // A failed parse or a rejected update shows the requirement message as a warning
                // and puts the last accepted text back.
                if (!paramUpdok)
                {
                    app?.DialogLauncher?.ShowOkDialog(doublePrmData.Requirement.GetMessage(), DialogType.Warning);
                    doublePrmData.SetValueAsString(doublePrmData.LastValueAsString);
                }
            }
            else if (textBox.DataContext is ParameterData<int> intPrmData)
            {
                if (app.Retriever.TryParseLengthFormula(textBox.Text, out double valueRead, out _))
                    paramUpdok = app.Retriever.UpdateIntParamValues(intPrmData, (int)valueRead, textBox.Text);
                if (!paramUpdok)
                {
                    app?.DialogLauncher?.ShowOkDialog(intPrmData.Requirement.GetMessage(), DialogType.Warning);
                    intPrmData.SetValueAsString(intPrmData.LastValueAsString);
                }
            }

            // Any other DataContext returns false with no dialog and no revert.
            return paramUpdok;
        }
    }
}
