namespace MelriZa.Model.Data.OldVersions;

/// <summary>
/// Class to store the host analytics floor and associate the outer and internal CurveLoops
/// </summary>
internal class FloorLoopGroup
{
    /// <summary>
    /// Host analytics floor instance
    /// </summary>
    internal Floor Floor { get; set; }

    /// <summary>
    /// CurveLoop found on the outer side of the floor geometry
    /// </summary>
    internal CurveLoop OuterLoop { get; set; }

    /// <summary>
    /// All the CurveLoop instances that are on the inner zone of the geometry of <see cref="Floor"/>
    /// </summary>
    internal List<CurveLoop> InternalLoops { get; set; }

    /// <summary>
    /// Constructor of the class
    /// </summary>
    /// <param name="floor">Host analytics floor instance</param>
    /// <param name="outerLoop">Outer CurveLoop of the floor</param>
    /// <param name="internalLoops">All the CurveLoop instances inside the floor</param>
    internal FloorLoopGroup(Floor floor, CurveLoop outerLoop, List<CurveLoop> internalLoops)
    {
        // Values are stored as given; the floor, outer loop and inner loops are not checked
        // against each other.
        Floor = floor;
        OuterLoop = outerLoop;
        InternalLoops = internalLoops;
    }
}
