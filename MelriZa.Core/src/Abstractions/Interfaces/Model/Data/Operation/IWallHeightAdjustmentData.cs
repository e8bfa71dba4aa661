/*
 * Settings for adjusting wall height: a dividing-edge mode and a type name.
 */
using MelriZa.Enums;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Storage;

namespace MelriZa.Abstractions.Interfaces.Model.Data.Operation
{
    /// <summary>
    /// WallHeightAdjustment data interface.
    /// </summary>
    public interface IWallHeightAdjustmentData
    {
        DividingEdgeMode DividingEdgeMode { get; set; }

        string TypeName { get; set; }
    }
}
