using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;
using SyvaVan.Client.Infrastructure.Modules;

namespace SyvaVan.Client.Modules.UserManagement
{
    /// <summary>
    /// Holds the login screens that SettingsManagement navigates to by name.
    /// </summary>
    [ModuleExport(typeof(UserManagementModule), InitializationMode = InitializationMode.OnDemand)]
    public class UserManagementModule : Module
    {
    }
}
