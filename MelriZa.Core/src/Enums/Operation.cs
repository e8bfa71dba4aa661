namespace MelriZa.Enums
{
    /// <summary>
    /// Operation a list item takes part in; None until one is assigned.
    /// </summary>
    public enum Operation
    {
        None
    }
}
