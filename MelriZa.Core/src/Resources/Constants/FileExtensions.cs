namespace MelriZa.Resources.Constants
{
    /// <summary>
    /// File name extensions, in lower case because paths are lowered before they are compared. The TL
    /// ones mark files whose content is encoded with CryptUtils.
    /// </summary>
    public static class FileExtensions
    {
        public const string Csv = ".csv";
        public const string Json = ".json";
        public const string Txt = ".txt";
        public const string Xml = ".xml";
        public const string TLCsv = ".tlcsv";
        public const string TLJson = ".tljson";
        public const string TLTxt = ".tltxt";
        public const string TLXml = ".tlxml";
    }
}
