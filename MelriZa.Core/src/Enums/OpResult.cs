namespace MelriZa.Enums
{
    /// <summary>
    /// Outcome of a file or data operation.
    /// </summary>
    public enum OpResult
    {
        Success,
        Failure,
        Aborted,
        Cancel
    }
}
