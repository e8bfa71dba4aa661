using MelriZa.Enums.Host;

namespace MelriZa.Model.Data.Operation;

/// <summary>
/// Settings for one horizontal element in one room.
/// </summary>
public class SingleHorizontalElemCreationData
{
    internal Guid Id { get; set; }
    internal long RoomId { get; set; }
    internal ElementType HorizontalElemType { get; set; }
    internal Level Level { get; set; }
    internal double Elevation { get; set; }
    internal double OutlineOffset { get; set; }

    /// <summary>
    /// Guid of the global parameter that drives the <see cref="Elevation"/>
    /// </summary>
    internal ElementId ElevationGlobalParamId { get; set; }

    /// <summary>
    /// Guid of the global parameter that drives the <see cref="OutlineOffset"/>
    /// </summary>
    internal ElementId OutlineOffsetGlobalParamId { get; set; }

    /// <summary>
    /// Which wall location line bounds the outline offset.
    /// </summary>
    public TLWallLocationLine OutlineLimit { get; set; }
    public bool PreventCurtainWallOffset { get; set; }
}
