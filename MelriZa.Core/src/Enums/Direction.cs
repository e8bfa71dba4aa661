namespace MelriZa.Enums
{
    /// <summary>
    /// Direction in which a main control slides in when it is loaded.
    /// </summary>
    public enum Direction
    {
        None,
        Left,
        Right,
        Up,
        Down
    }
}
