namespace MelriZa.Enums
{
    /// <summary>
    /// Kind of dialog to show; it picks the icon and the buttons of the dialog.
    /// </summary>
    public enum DialogType
    {
        None,
        Default,
        Info,
        Success,
        Warning,
        Failure,
        Question,
        Input,
        Message,
        StatusInformation,
        Taskdialog,
        YesNo,
        Ok,
        ScrolledText,
        Tip,
        Error = Failure,
        Information = Info
    }
}
