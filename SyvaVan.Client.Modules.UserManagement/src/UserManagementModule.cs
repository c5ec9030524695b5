using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;
using SyvaVan.Client.Infrastructure.Modules;

namespace SyvaVan.Client.Modules.UserManagement
{
    /// <summary>
    /// Holds the login screens that SettingsManagement navigates to by name and the User Management
    /// tab's screens (login, operator and role management, login administration), all exported by
    /// view name.
    /// </summary>
    [ModuleExport(typeof(UserManagementModule), InitializationMode = InitializationMode.OnDemand)]
    public class UserManagementModule : Module
    {
    }
}
