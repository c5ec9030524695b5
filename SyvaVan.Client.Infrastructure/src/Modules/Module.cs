using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Infrastructure.Modules
{
    /// <summary>
    /// Base of the client's Prism modules. The event aggregator and region manager are imported
    /// before the module manager calls Initialize; a module with nothing to set up keeps the empty
    /// Initialize.
    /// </summary>
    public class Module : IModule
    {
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        [Import]
        public IRegionManager RegionManager { get; set; }

        public virtual void Initialize()
        {
        }
    }
}
