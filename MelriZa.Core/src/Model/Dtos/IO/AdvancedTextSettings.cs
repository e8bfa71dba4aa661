namespace MelriZa.Model.Dtos.IO
{

    /// <summary>
    /// Options for writing a text file.
    /// </summary>
    public class AdvancedTextSettings
    {
        public bool Overwrite { get; set; }
        public bool EncodeBom { get; set; }
    }
}
