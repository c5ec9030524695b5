/*
 * Registers the view-management module with Prism through MEF. Because of OnDemand, the module
 * catalog loads it only when it is requested, not at startup.
 */
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;

using SyvaVan.Client.Infrastructure.Modules;
using SyvaVan.Client.Modules.ViewManagement.Views;
using SyvaVan.Client.Modules.ViewManagement.ViewModels;


namespace SyvaVan.Client.Modules.ViewManagement
{
    [ModuleExport(typeof(ViewManagementModule), InitializationMode = InitializationMode.OnDemand)]
    
    public class ViewManagementModule : Module
    {
        public ViewManagementModule()
        {
        }
    }
}
