namespace MelriZa.Abstractions.Interfaces.Services
{
    /// <summary>
    /// Services available at the user level.
    /// </summary>
    public interface ISystemServices
    {
        /// <summary>
        /// Clipboard access: one call writes text, the other reads it.
        /// </summary>
        void CopyContentToClipboard(string text);
        string GetContentFromClipboard();
    }
}
