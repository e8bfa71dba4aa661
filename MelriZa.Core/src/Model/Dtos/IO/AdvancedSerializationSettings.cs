namespace MelriZa.Model.Dtos.IO
{

    /// <summary>
    /// Options for writing a serialized file.
    /// </summary>
    public class AdvancedSerializationSettings
    {
        public bool WriteIndented { get; set; }
        public bool EncodeBom { get; set; }
    }
}
