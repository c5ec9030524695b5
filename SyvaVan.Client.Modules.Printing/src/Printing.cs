/*
 * Declares a Prism module exported through MEF that is loaded only on demand, with no
 * initialisation work of its own.
 */
namespace SyvaVan.Client.Modules.Printing
{
    using System.ComponentModel.Composition;
    using Microsoft.Practices.Prism.MefExtensions.Modularity;
    using Microsoft.Practices.Prism.Modularity;
    using SyvaVan.Client.Infrastructure.Modules;

    [ModuleExport(typeof(Printing), InitializationMode = InitializationMode.OnDemand)]
    public class Printing : Module
    {
        public Printing()
        {
            
        }
    }
}
