namespace MelriZa.Enums.Modes
{
    /// <summary>
    /// How existing frames are handled.
    /// </summary>
    public enum FrameHandlingMode
    {
        FlipMirror
    }
}
