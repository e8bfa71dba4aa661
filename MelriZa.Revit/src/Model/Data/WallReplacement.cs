namespace MelriZa.Model.Data; 

/// <summary>
/// Stores in-memory information of a wall that is flagged for replacement
/// </summary>
internal class WallReplacement
{
    /// <summary>
    /// The Revit Wall element created to perform operations in the wall that is flagged to erase
    /// </summary>
    public Wall NewWall { get; set; }

    /// <summary>
    /// Beam family instance to replace with the wall, if any
    /// </summary>
    public FamilyInstance ReplacedBeam { get; set; }

    /// <summary>
    /// Revit Wall that is being replaced
    /// </summary>
    public Wall ReplacedWall { get; set; }

    /// <summary>
    /// Revit link instance id for the replaced beam, if any
    /// </summary>
    public long LinkInstanceId { get; set; }

    /// <summary>
    /// Width of the beam or wall being replaced, whichever constructor was used.
    /// </summary>
    public double ReplacementWidth { get; set; }

    /// <summary>
    /// Class constructor
    /// </summary>
    /// <param name="newWall">New wall that will replace a previous element instance</param>
    /// <param name="replacedBeam">Beam instance to be replaced</param>
    /// <param name="replacedBeamLinkInstanceId">Revit link instance id where the beam is stored</param>
    public WallReplacement(Wall newWall, FamilyInstance replacedBeam, long replacedBeamLinkInstanceId, double beamWidth)
    {
        // Only the beam constructor sets ReplacedBeam; ReplacedWall stays null here, so callers
        // tell the two cases apart by which one is set.
        NewWall = newWall;
        ReplacedBeam = replacedBeam;
        LinkInstanceId = replacedBeamLinkInstanceId;
        ReplacementWidth = beamWidth;
    }

    /// <summary>
    /// Class constructor
    /// </summary>
    /// <param name="wall">New wall that will replace a previous element instance</param>
    /// <param name="replacedWall">Wall instance to be replaced</param>
    /// <param name="replacedWallLinkInstanceId">Revit link instance id where the wall is stored</param>
    public WallReplacement(Wall wall, Wall replacedWall, long replacedWallLinkInstanceId, double wallWidth)
    {
        // Only the wall constructor sets ReplacedWall; ReplacedBeam stays null here.
        NewWall = wall;
        ReplacedWall = replacedWall;
        LinkInstanceId = replacedWallLinkInstanceId;
        ReplacementWidth = wallWidth;
    }
}
