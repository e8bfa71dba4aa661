namespace MelriZa.Model.Dtos.IO
{

    /// <summary>
    /// What the user chose in a file dialog; Result is null when the dialog gave no answer.
    /// </summary>
    public class FileDialogData
    {
        public bool? Result { get; set; }
        public string FileFullPath { get; set; }
        public string FileName { get; set; }
    }
}
