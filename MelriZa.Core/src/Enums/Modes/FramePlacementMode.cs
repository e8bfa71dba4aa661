namespace MelriZa.Enums.Modes
{
    /// <summary>
    /// How frames are placed along a wall.
    /// </summary>
    public enum FramePlacementMode
    {
        Equidistant,
        FromCenterToEnd,
        FromCenterToStart,
        FromStartToEnd,
        FromEndToStart
    }
}
