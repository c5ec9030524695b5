/*
 * Registers the workstation management module with Prism through MEF; the class adds no members or
 * behaviour beyond its base Module.
 */
using SyvaVan.Client.Infrastructure.Modules;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;

namespace SyvaVan.Client.Modules.WorkstationManagement
{
    /// <summary>
    /// With InitializationMode.OnDemand, Prism does not initialize this module at startup, but only
    /// when it is explicitly requested.
    /// </summary>
    [ModuleExport(typeof(WorkstationManagementModule), InitializationMode = InitializationMode.OnDemand)]
    public class WorkstationManagementModule : Module
    {
        #region Construction and Destruction
        public WorkstationManagementModule()
        {

        }
        #endregion //Construction
    }
}
