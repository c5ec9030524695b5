using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;
using SyvaVan.Client.Infrastructure.Modules;

namespace SyvaVan.Client.Modules.LocateRecord
{
    /// <summary>
    /// Holds the locate screens that other modules navigate to by name.
    /// </summary>
    [ModuleExport(typeof(LocateRecordModule), InitializationMode = InitializationMode.OnDemand)]
    public class LocateRecordModule : Module
    {
    }
}
