using System.Runtime.CompilerServices;

using MelriZa.Enums.MainStructure;

namespace MelriZa.Abstractions.Interfaces.Model.Data
{
    /// <summary>
    /// Operation definition data interface.
    /// </summary>
    public interface IMainControlData 
    {
        /// <summary>
        /// Which elements the main control works on.
        /// </summary>
        SourceElements SourceElements { get; set; }
    }
}
