/*
 * Settings for creating frames: frame mode, placement, retrieval-based creation mode, type name,
 * and parameter holders for elevation, horizontal offset and frame count.
 */
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Storage;

namespace MelriZa.Abstractions.Interfaces.Model.Data.Operation
{
    /// <summary>
    /// Frames Creation data interface.
    /// </summary>
    public interface IFramesCreationData
    {
        FrameMode FrameMode { get; set; }
        
        FramePlacementMode PlacementMode { get; set; }

        CreationByRetrievalMode CreationByRetrievalMode { get; set; }
        
        ParameterData<double> ElevationParam { get; set; }

        ParameterData<double> HorizontalOffsetParam { get; set; }

        ParameterData<int> NumberOfFramesParam { get; set; }

        string TypeName { get; set; }

        /// <summary>
        /// Nullable bools allow a third, unset state besides true and false.
        /// </summary>
        bool? IsInsertionDimensionLocked { get; set; }
        
        bool? IsInteriorFacingExternal { get; set; }
    }
}
