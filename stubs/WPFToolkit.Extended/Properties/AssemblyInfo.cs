// Stand-in for the Extended WPF Toolkit's assembly attributes: the default styles live in
// Themes/Generic.xaml, and the WPF Toolkit XAML namespace that ActiveDespatchTrolleyMasterView
// declares is mapped to the controls of this assembly.
using System.Windows;
using System.Windows.Markup;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation/toolkit", "Microsoft.Windows.Controls")]
