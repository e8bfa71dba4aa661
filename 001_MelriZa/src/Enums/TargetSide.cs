namespace MelriZa.Enums
{
    /// <summary>
    /// Side of a wall (or of a curve: left, right) that an operation heads on.
    /// </summary>
    public enum TargetSide
    {
        Interior,
        Exterior,
        Center,
        StrictInside,
        Filled,
        left,
        right,
        External = Exterior,
        Internal = Interior,
        Inside = Interior,
        Outside = Exterior
    }
}
