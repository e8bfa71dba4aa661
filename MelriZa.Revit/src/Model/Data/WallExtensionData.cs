/*
 * Describes extending one end of a wall toward a point projected against a reference wall, keeping
 * the id values of both walls.
 */
using MelriZa.Extensions;

namespace MelriZa.Model.Data;

public class WallExtensionData
{
    public long ReferenceWallId { get; set; }

    public List<long> ComposingReferenceWallIds { get; set; }

    public XYZ ProjectedPoint { get; private set; }

    public Wall WallToExtend { get; set; }

    public long WallToExtendId { get; set; }

    /// <summary>
    /// Only the caller gives meaning to this end index; the class does not check its range.
    /// </summary>
    public int EndToExtend { get; private set; }

    public WallExtensionData(Wall referenceWall, XYZ projectedPoint, Wall wallToExtend, int endToExtend)
    {
        ReferenceWallId = referenceWall.Id.GetValue();
        ProjectedPoint = projectedPoint;
        WallToExtend = wallToExtend;
        WallToExtendId = wallToExtend.Id.GetValue();
        EndToExtend = endToExtend;
        // Seeds the composing list with the reference wall's own id, so it starts with one entry;
        // the list is settable and can be replaced or extended later.
        ComposingReferenceWallIds = [ReferenceWallId];
    }
}
