namespace MelriZa.Enums.Host
{
    /// <summary>
    /// How a line meets a plane.
    /// </summary>
    public enum GeometryInteraction
    {
        Intersect,
        Parallel,
        Concide
    }
}
