namespace MelriZa.Enums.Modes
{
    /// <summary>
    /// Operation performed on parts.
    /// </summary>
    public enum PartsOperationMode
    {
        Exclusion,
        Division,
        Replacement,
        Offset,
        Mergence,
        Create,
        OffsetOnly,
        Replace = Replacement
    }
}
