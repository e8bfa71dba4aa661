namespace MelriZa.Resources.Constants
{
    /// <summary>
    /// General constant values used by the operations.
    /// </summary>
    public static class General
    {
        /// <summary>
        /// Type name that marks an entry as invalid, so the operation skips it.
        /// </summary>
        public static readonly string InvalidEntry = "<Invalid Entry>";
    }

}
