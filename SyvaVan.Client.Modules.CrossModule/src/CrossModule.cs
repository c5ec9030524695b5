/*
 * Exports this module to Prism through MEF with on-demand initialization, so it loads only when
 * requested, not at startup.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;
using SyvaVan.Client.Infrastructure.Modules;

namespace SyvaVan.Client.Modules.CrossModule
{
    [ModuleExport(typeof(CrossModule), InitializationMode = InitializationMode.OnDemand)]
    public class CrossModule : Module
    {
	public CrossModule() { }
    }
}
