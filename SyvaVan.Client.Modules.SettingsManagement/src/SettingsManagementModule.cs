/*
 * Declares the settings management module as a Prism module that MEF discovers; it adds no setup
 * logic of its own.
 */
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.Modules;

namespace SyvaVan.Client.Modules.SettingsManagement
{
    /// <summary>
    /// OnDemand means Prism initializes this module only when it is requested, not at application
    /// startup.
    /// </summary>
    [ModuleExport(typeof(SettingsManagementModule), InitializationMode = InitializationMode.OnDemand)]
    public class SettingsManagementModule : Module
    {
        #region Constructors

        public SettingsManagementModule()
        {
        }

        #endregion Constructors
    }
}
