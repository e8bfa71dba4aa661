namespace MelriZa.Model.Dtos.IO
{
    using MelriZa.Enums;

    /// <summary>
    /// Result of a file operation: the outcome, the message and dialog type to show, and the data
    /// read.
    /// </summary>
    public class IOObject<T>
    {
        public OpResult Result { get; set; }
        public string Message { get; set; }
        public DialogType DialogType { get; set; }
        public T Data { get; set; }
    }
}
