/*
 * Holds listing settings: source elements, retrieval mode, and two linked-model flags, one saying
 * the option is available and one saying whether linked models are included.
 */
using MelriZa.Enums.MainStructure;
using MelriZa.Enums.Modes;

namespace MelriZa.Abstractions.Interfaces.Model.Data
{
    /// <summary>
    /// Operation definition data interface.
    /// </summary>
    public interface IListingData
    {
        SourceElements SourceElements { get; set; }
        
        RetrievalMode RetrievalMode { get; set; }
        
        bool MakeLinkedModelsOptionAvailable { get; set; }
        
        bool IncludeLinkedModels { get; set; }
    }
}
