using System.Windows;

// The default styles of TLFullWindow, TLMinimalWindow, TLPage and Spinner are in this assembly's
// Themes/Generic.xaml; there are no per-system-theme dictionaries.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
