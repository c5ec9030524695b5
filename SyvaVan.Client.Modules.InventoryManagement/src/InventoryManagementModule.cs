/*
 * Registers the inventory management module with Prism through MEF, set to OnDemand so it loads
 * only when explicitly requested rather than at startup.
 */
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;

using SyvaVan.Client.Infrastructure.Modules;

namespace SyvaVan.Client.Modules.InventoryManagement
{
    [ModuleExport(typeof(InventoryManagementModule), InitializationMode = InitializationMode.OnDemand)]
    public sealed class InventoryManagementModule : Module
    {
        public InventoryManagementModule()
        { }
    }
}
