/*
 * Declares the stock management Prism module and exports it to MEF with OnDemand initialization,
 * so it is initialized only when requested rather than at start-up. The constructor does no work,
 * so any further behaviour comes from the Module base class.
 */
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;

using SyvaVan.Common;
using SyvaVan.Common.TransferObjects.Inventory;

using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Infrastructure.Modules;
using SyvaVan.Client.Modules.StockManagement.Views;
using SyvaVan.Client.Modules.StockManagement.ViewModels;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.MefExtensions.Modularity;

namespace SyvaVan.Client.Modules.StockManagement
{
    [ModuleExport(typeof(StockManagementModule),
                  InitializationMode = InitializationMode.OnDemand)]
    public class StockManagementModule : Module
    {
        public StockManagementModule()
        {
        }
    }
}
