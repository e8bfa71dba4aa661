using MelriZa.Enums;

namespace MelriZa.Abstractions.Interfaces.Model.Data.Operation
{
    /// <summary>
    /// LinesConversion data interface.
    /// </summary>
    public interface ILinesConversionData 
    {
        /// <summary>
        /// Line type used when converting lines.
        /// </summary>
        LineType LineType { get; set; }
    }
}
