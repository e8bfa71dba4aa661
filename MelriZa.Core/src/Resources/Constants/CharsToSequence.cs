namespace MelriZa.Resources.Constants
{
    /// <summary>
    /// Sequences the data-file encoding (CryptUtils) derives its key from, one per file format. A file
    /// is read back only with the sequence it was written with, so these values are part of the file
    /// format and must not change.
    /// </summary>
    public static class CharsToSequence
    {
        public const string Csv = "MelriZa.DataFile.Csv";
        public const string Json = "MelriZa.DataFile.Json";
        public const string Txt = "MelriZa.DataFile.Txt";
        public const string Xml = "MelriZa.DataFile.Xml";
    }
}
