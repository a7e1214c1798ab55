using System.Windows;

// Themes/Generic.xaml holds the default style of TopologyMapControl
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
