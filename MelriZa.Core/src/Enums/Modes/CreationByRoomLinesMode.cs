namespace MelriZa.Enums.Modes
{
    /// <summary>
    /// Which room line walls are created on.
    /// </summary>
    public enum CreationByRoomLinesMode
    {
        Centerline,
        InteriorSide
    }
}
