namespace MelriZa.Enums.Modes
{
    /// <summary>
    /// Kind of frames handled.
    /// </summary>
    public enum FrameMode
    {
        Doors,
        Windows,
        Door = Doors
    }
}
