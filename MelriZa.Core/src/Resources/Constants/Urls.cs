namespace MelriZa.Resources.Constants
{
    /// <summary>
    /// Contact addresses opened as mailto links. The example.com values are placeholders until the
    /// real addresses are set.
    /// </summary>
    public static class Urls
    {
        public const string TLInfoEmail = "mailto:info@example.com";
        public const string TLSupportEmail = "mailto:support@example.com";
    }
}
