namespace MelriZa.Enums.Host
{
    /// <summary>
    /// Where a window opens, mirroring the UI's window startup locations.
    /// </summary>
    public enum TLWindowStartupLocation
    {
        Manual
    }
}
