/*
 * Registers the theatre management module with Prism through MEF and marks it OnDemand, so it is
 * initialised only when requested. The empty body means all behaviour comes from the Module base
 * class.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Modules;
using SyvaVan.Client.Modules.TheatreManagement.Services;
using SyvaVan.Client.Modules.TheatreManagement.ViewModels;
using SyvaVan.Client.Modules.TheatreManagement.Views;

namespace SyvaVan.Client.Modules.TheatreManagement
{
    [ModuleExport(typeof(TheatreManagementModule), InitializationMode =
         InitializationMode.OnDemand)]
    public class TheatreManagementModule : Module
    {
    }
}
