using MelriZa.Extensions;

namespace MelriZa.Model.Data;

/// <summary>
/// Represents data for room placement within a Revit model.
/// </summary>
public class RoomPlacementData
{
    /// <summary>
    /// Gets or sets the Revit Room associated with this placement data.
    /// </summary>
    public Room Room { get; set; }

    /// <summary>
    /// Gets or sets the integer value of the Room's element ID.
    /// </summary>
    public long IdValue { get; set; }

    /// <summary>
    /// Gets or sets the Level where the Room is placed.
    /// </summary>
    public Level Level { get; set; }

    /// <summary>
    /// Gets or sets the integer value of the Level's element ID.
    /// </summary>
    public long LevelIdValue { get; set; }

    /// <summary>
    /// Gets or sets the solid geometry representing the Room.
    /// </summary>
    public Solid RoomSolid { get; set; }

    /// <summary>
    /// Gets or sets the centroid (geometric center) of the Room.
    /// </summary>
    public XYZ Centroid { get; set; }

    /// <summary>
    /// Gets or sets the bounding box of the Room.
    /// </summary>
    public BoundingBoxXYZ BoundingBox { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="RoomPlacementData"/> class.
    /// Extracts and stores relevant placement information from the provided Revit Room and its geometry.
    /// </summary>
    /// <param name="room">The Revit Room element.</param>
    /// <param name="roomSolid">The computed solid geometry of the Room.</param>
    public RoomPlacementData(Room room, Solid roomSolid)
    {
        // Room must not be null: its Id, Level and LevelId are read at once.
        Room = room;
        // Raw id values are copied here so lookups can still use them without going back to the
        // element.
        IdValue = room.Id.GetValue();
        Level = room.Level;
        LevelIdValue = room.LevelId.GetValue();
        RoomSolid = roomSolid;
        // A null solid leaves Centroid and BoundingBox null instead of throwing, so callers must
        // check both before use.
        Centroid = roomSolid?.ComputeCentroid();
        BoundingBox = roomSolid?.GetBoundingBox();
    }
}
