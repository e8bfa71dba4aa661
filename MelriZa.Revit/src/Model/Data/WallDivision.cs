using MelriZa.Extensions;

namespace MelriZa.Model.Data;

internal class WallDivision
{
    internal Wall IntersectingWall { get; private set; }

    internal long IntersectingWallIdValue { get; private set; }

    internal double DivisionAbsoluteHeight { get; private set; }

    internal WallDivision(Wall intersectingWall, double divisionAbsoluteHeight)
    {
        IntersectingWall = intersectingWall;
        // Reads the id during construction, so intersectingWall can't be null. The setters are
        // private and the class has no other members, so all three values stay as built.
        IntersectingWallIdValue = intersectingWall.Id.GetValue();
        DivisionAbsoluteHeight = divisionAbsoluteHeight;
    }
}
