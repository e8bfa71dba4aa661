namespace MelriZa.Resources.Constants
{
    /// <summary>
    /// Names of the file types offered in the open and save dialogs, shown before the extension
    /// pattern. The TL format is the JSON encoded with CryptUtils.
    /// </summary>
    public static class Files
    {
        public const string JsonText = "JSON files";
        public const string JsonTLFormatText = "Encoded JSON files";
    }
}
