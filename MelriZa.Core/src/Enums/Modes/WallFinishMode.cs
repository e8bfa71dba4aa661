namespace MelriZa.Enums.Modes
{
    /// <summary>
    /// How wall finishes are built.
    /// </summary>
    public enum WallFinishMode
    {
        Compound,
        MultipleWalls,
        Composites = Compound
    }
}
