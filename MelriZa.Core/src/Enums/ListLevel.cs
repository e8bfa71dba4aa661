namespace MelriZa.Enums
{
    /// <summary>
    /// Depth of the tree list that is shown or targeted. One and Two are cast to the tree depth they
    /// target (0 for the top items, 1 for their children), and Zero names the top level as well;
    /// Undefined, None and Multiple are negative so they never collide with a depth.
    /// </summary>
    public enum ListLevel
    {
        Undefined = -3,
        None = -2,
        Multiple = -1,
        One = 0,
        Two = 1,
        Zero = One
    }
}
