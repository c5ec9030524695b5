/*
 * Registers the reporting module through Prism's MEF module export. It tells the login-dependent
 * base class which module value it is and which view type to use as its menu item.
 */
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using SyvaVan.Client.Infrastructure.Modules;
using SyvaVan.Client.Modules.Reporting.Views;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Reporting
{
    [ModuleExport(typeof(ReportingModule))]
    public sealed class ReportingModule : LoginDependantModule
    {
        protected override ModuleEnum Module
        {
            get { return ModuleEnum.Reporting; }
        }

        protected override System.Type MenuItemView
        {
            get { return typeof(MenuItemView); }
        }
    }
}
