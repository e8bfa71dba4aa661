namespace MelriZa.Enums
{
    /// <summary>
    /// Kind of line that is created or converted.
    /// </summary>
    public enum LineType
    {
        ModelLine,
        RoomSeparator,
        Line = ModelLine,
        AcessoryLine = RoomSeparator
    }
}
