namespace MelriZa.Enums
{
    /// <summary>
    /// Kind of container a main control is shown in.
    /// </summary>
    public enum MainContainerType
    {
        Page,
        Features,
        GeoBuild,
        MainFeatureView,
        OnlyList,
        FirstLevel,
        GridWithFixedWidthExpander,
        Autonomous,
        cView
    }
}
