namespace MelriZa.Enums.Modes
{
    /// <summary>
    /// How the source elements of a creation are retrieved.
    /// </summary>
    public enum CreationByRetrievalMode
    {
        Picking,
        Filtering,
        ByLines,
        ByModelLines,
        Single
    }
}
