/*
 * Registers the stock management module with Prism through MEF. Because it is marked OnDemand,
 * Prism initializes it only when asked to, not at application startup.
 */
namespace SyvaVan.Client.Modules.StockModuleManagement
{
    using Microsoft.Practices.Prism.MefExtensions.Modularity;
    using Microsoft.Practices.Prism.Modularity;
    using SyvaVan.Client.Infrastructure.Modules;

    [ModuleExport(typeof(StockModuleManagementModule), InitializationMode = InitializationMode.OnDemand)]
    public class StockModuleManagementModule : Module
    {
        public StockModuleManagementModule()
        {
        }
    }
}
