namespace MelriZa.Enums
{
    /// <summary>
    /// Events published and listened to between the views.
    /// </summary>
    public enum Event
    {
        FeatureChanging,
        Closed,
        CollectionChanged,
        SubWindowClosed,
        ApplicationDisposed
    }
}
