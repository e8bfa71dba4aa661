/*
 * Settings for editing parts: edition kind, dividing-edge mode, operation mode, a selection mode
 * typed as RetrievalMode, location mode, an offset parameter, and two material names, one for the
 * part and one for its replacement.
 */
using MelriZa.Enums.MainStructure;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Storage;

namespace MelriZa.Abstractions.Interfaces.Model.Data.Operation
{
    /// <summary>
    /// Parts edition data interface.
    /// </summary>
    public interface IPartsEditionData
    {
        Edition Edition { get; set; }
        
        DividingEdgeMode DividingEdgeMode { get; set; }

        PartsOperationMode OperationMode { get; set; }

        RetrievalMode SelectionMode { get; set; }
        
        LocationMode LocationMode { get; set; }
        
        ParameterData<double> OffsetParam { get; set; }

        string PartMaterialName { get; set; }

        string ReplacementMaterialName { get; set; }
    }
}
