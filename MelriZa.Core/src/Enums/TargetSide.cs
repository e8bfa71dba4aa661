namespace MelriZa.Enums
{
    /// <summary>
    /// Side of a wall that an operation heads on.
    /// </summary>
    public enum TargetSide
    {
        Interior,
        Exterior,
        Center,
        StrictInside,
        Filled,
        External = Exterior,
        Internal = Interior,
        Inside = Interior,
        Outside = Exterior
    }
}
