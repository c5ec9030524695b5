using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;
using SyvaVan.Client.Infrastructure.Modules;

namespace SyvaVan.Client.Modules.Help
{
    /// <summary>
    /// Holds the help screens (about, remote assistance) that other modules navigate to by name.
    /// </summary>
    [ModuleExport(typeof(HelpModule), InitializationMode = InitializationMode.OnDemand)]
    public class HelpModule : Module
    {
    }
}
