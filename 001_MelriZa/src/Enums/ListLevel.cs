namespace MelriZa.Enums
{
    /// <summary>
    /// Depth of the tree list that is shown or targeted. Zero, One and Two are cast to the tree
    /// depth (0, 1, 2), so they keep those values; Undefined, None and Multiple are negative so
    /// they never collide with a depth.
    /// </summary>
    public enum ListLevel
    {
        Undefined = -3,
        None = -2,
        Multiple = -1,
        Zero = 0,
        One = 1,
        Two = 2
    }
}
