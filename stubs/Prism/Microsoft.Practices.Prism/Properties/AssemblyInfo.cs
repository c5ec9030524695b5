// Replacement for Prism 4.1's assembly attributes of Microsoft.Practices.Prism: the XAML namespace
// http://www.codeplex.com/prism, under which XAML sets RegionManager.RegionName and
// InteractionRequestTrigger.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://www.codeplex.com/prism", "Microsoft.Practices.Prism.Regions")]
[assembly: XmlnsDefinition("http://www.codeplex.com/prism", "Microsoft.Practices.Prism.Interactivity.InteractionRequest")]
