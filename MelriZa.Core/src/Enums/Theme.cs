namespace MelriZa.Enums
{
    /// <summary>
    /// Colour theme of the views.
    /// </summary>
    public enum Theme
    {
        InheritedFromHost,
        LightTwo,
        Light,
        Dark,
        MelriZa
    }
}
