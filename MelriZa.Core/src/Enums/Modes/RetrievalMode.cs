namespace MelriZa.Enums.Modes
{
    /// <summary>
    /// How list items are retrieved from the model.
    /// </summary>
    public enum RetrievalMode
    {
        Picking,
        Filtering,
        TLFilter,
        All,
        Negative
    }
}
