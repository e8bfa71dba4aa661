namespace MelriZa.Enums
{
    /// <summary>
    /// How retrieved items are merged into a list.
    /// </summary>
    public enum ListInteraction
    {
        Add,
        Override,
        Remove,
        Selection,
        UseSelection,
        PreSelection,
        SelectionPreSelection,
        FilterPreSelection
    }
}
