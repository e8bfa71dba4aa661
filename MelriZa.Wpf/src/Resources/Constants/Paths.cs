namespace MelriZa.Resources.Constants
{
    /// <summary>
    /// Pack URIs of the resource dictionaries compiled into MelriZa.Wpf. BaseDict holds the styles,
    /// BaseVectorsDict the vector templates, and each theme dictionary the brushes for one Theme.
    /// </summary>
    public static class Paths
    {
        private const string Root = "pack://application:,,,/MelriZa.Wpf;component/Resources/";

        public const string BaseDict = Root + "Themes/Base.xaml";
        public const string BaseVectorsDict = Root + "Themes/BaseVectors.xaml";

        public const string LightTheme = Root + "Themes/Light.xaml";
        public const string LightTwoTheme = Root + "Themes/LightTwo.xaml";
        public const string DarkTheme = Root + "Themes/Dark.xaml";
        public const string MelriZaTheme = Root + "Themes/MelriZa.xaml";
    }
}
