// Replacement for System.Windows.Interactivity's assembly attributes: the XAML namespace
// http://schemas.microsoft.com/expression/2010/interactivity, under which XAML sets
// Interaction.Triggers.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]
