namespace MelriZa.Enums
{
    /// <summary>
    /// Root folder that local data files are read from and written to.
    /// </summary>
    public enum RootFolder
    {
        Desktop,
        ProgramData,
        ProgramFiles,
        Temporary,
        UserDocuments
    }
}
