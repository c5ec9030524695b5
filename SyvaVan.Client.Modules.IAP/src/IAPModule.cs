/*
 * Registers the IAP module with Prism's MEF catalog as a login-dependant module, overriding the
 * base class members to supply its module enum value and its menu item view.
 */
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using SyvaVan.Client.Infrastructure.Modules;

namespace SyvaVan.Client.Modules.IAP
{
    [ModuleExport(typeof(IAPModule))]
    public sealed class IAPModule : LoginDependantModule
    {
        protected override Common.Enums.ModuleEnum Module
        {
            get { return Common.Enums.ModuleEnum.IAP; }
        }

        protected override System.Type MenuItemView
        {
            // This type is the MenuItemView exported without a contract name in Views.
            get { return typeof(Views.MenuItemView); }
        }
    }
}
