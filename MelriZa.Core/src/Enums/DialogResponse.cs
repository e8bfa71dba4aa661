namespace MelriZa.Enums
{
    /// <summary>
    /// Button the user closed a dialog with.
    /// </summary>
    public enum DialogResponse
    {
        None,
        Ok,
        Cancel,
        Yes,
        No
    }
}
