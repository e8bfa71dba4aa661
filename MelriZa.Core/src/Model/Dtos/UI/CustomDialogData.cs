/*
 * Holds the settings for one dialog (its text, optional link, button labels and layout flags) plus
 * the input value and user response read back from it.
 */
namespace MelriZa.Model.Dtos.UI;

public class CustomDialogData
{
    /// <summary>
    /// These two are public fields, unlike the properties below.
    /// </summary>
    public Enums.DialogResponse MainResponse;
    public Enums.DialogResponse SecondaryResponse;

    public bool IsInputBased { get; set; }
    public string DialogText { get; set; }
    public string ExpandableDialogText { get; set; }
    public string MainButtonText { get; set; }
    public string SecondaryButtonText { get; set; }
    public bool HasTwoButtons { get; set; }
    public bool HideButtons { get; set; }
    public string LinkText { get; set; }
    public string LinkPath { get; set; }
    public string InputValue { get; set; }
    public Enums.DialogType DialogType { get; set; }
    public Enums.DialogResponse UserResponse { get; set; }
}
