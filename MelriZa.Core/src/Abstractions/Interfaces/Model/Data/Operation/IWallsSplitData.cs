/*
 * Settings for splitting walls: the four join and room-bounding flags, a location mode, height and
 * vertical gap as double parameter holders, and a type name.
 */
using MelriZa.Enums.Host;
using MelriZa.Enums.Modes;
using MelriZa.Model.Dtos.Storage;

namespace MelriZa.Abstractions.Interfaces.Model.Data.Operation
{
    /// <summary>
    /// WallsSplitJoin data interface.
    /// </summary>
    public interface IWallsSplitData
    {
        bool IsJoinGeometryAllowed { get; set; }
        
        bool IsJoinEndAllowed { get; set; }
        
        bool IsMiterJoinAllowed { get; set; }
        
        bool IsRoomBoundingAllowed { get; set; }
        
        LocationMode LocationMode { get; set; }

        ParameterData<double> HeightParam { get; set; }

        ParameterData<double> VerticalGapParam { get; set; }

        string TypeName { get; set; }
    }
}
