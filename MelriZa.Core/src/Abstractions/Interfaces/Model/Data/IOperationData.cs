using MelriZa.Enums;
using MelriZa.Enums.MainStructure;
using MelriZa.Enums.Modes;

namespace MelriZa.Abstractions.Interfaces.Model.Data.Operation
{
    /// <summary>
    /// Operation definition data interface.
    /// </summary>
    public interface IOperationData
    {
        /// <summary>
        /// Which elements an operation acts on.
        /// </summary>
        SourceElements SourceElements { get; set; }
    }
}
