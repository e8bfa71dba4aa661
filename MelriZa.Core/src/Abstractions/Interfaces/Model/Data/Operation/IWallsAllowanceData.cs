/*
 * Four flags for geometry joins, end joins, miter joins and room bounding; several other wall
 * settings interfaces declare the same four properties.
 */
namespace MelriZa.Abstractions.Interfaces.Model.Data.Operation
{
    /// <summary>
    /// WallsAllowance data interface.
    /// </summary>
    public interface IWallsAllowanceData
    {
        bool IsJoinGeometryAllowed { get; set; }
        
        bool IsJoinEndAllowed { get; set; }
        
        bool IsMiterJoinAllowed { get; set; }
        
        bool IsRoomBoundingAllowed { get; set; }
    }
}
