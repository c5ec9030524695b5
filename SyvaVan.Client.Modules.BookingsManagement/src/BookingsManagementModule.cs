/*
 * Exports the bookings management module to Prism's MEF-based loader with on-demand
 * initialization, so it loads only when requested. The class declares no members of its own.
 */
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;
using SyvaVan.Client.Infrastructure.Modules;

namespace SyvaVan.Client.Modules.BookingsManagement
{
    [ModuleExport(typeof(BookingsManagementModule), InitializationMode = InitializationMode.OnDemand)]
    public class BookingsManagementModule : Module
    {
    }
}
