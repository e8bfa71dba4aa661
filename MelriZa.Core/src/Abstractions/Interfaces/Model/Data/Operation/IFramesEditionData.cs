/*
 * Settings for editing frames: the edition kind, a handling mode, and vertical and horizontal
 * offsets carried as double parameter holders.
 */
using MelriZa.Enums.MainStructure;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Storage;

namespace MelriZa.Abstractions.Interfaces.Model.Data.Operation
{
    /// <summary>
    /// Frames edition data interface.
    /// </summary>
    public interface IFramesEditionData
    {
        Edition Edition { get; set; }

        FrameHandlingMode HandlingMode { get; set; }

        ParameterData<double> VerticalOffsetParam { get; set; }

        ParameterData<double> HorizontalOffsetParam { get; set; }
    }
}
