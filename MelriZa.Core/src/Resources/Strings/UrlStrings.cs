namespace MelriZa.Resources.Strings
{
    /// <summary>
    /// Web links opened from the about window. The example.com values are placeholders until the real
    /// links are set.
    /// </summary>
    public static class UrlStrings
    {
        public const string LorvovelWebSite = "https://www.example.com/";
        public const string LorrenoLinkedIn = "https://www.example.com/linkedin";
        public const string LorvovelTikTok = "https://www.example.com/tiktok";
        public const string LorvovelInstagram = "https://www.example.com/instagram";
        public const string Documentation = "https://www.example.com/documentation";
        public const string GuidesAndTutorials = "https://www.example.com/guides";
        public const string PrivacyPolicy = "https://www.example.com/privacy";
    }
}
