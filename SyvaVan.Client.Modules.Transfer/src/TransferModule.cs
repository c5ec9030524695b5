/*
 * Declares the Transfer module to Prism's MEF modularity and overrides two members of its
 * login-dependent base class: the type used as the module's menu item view, and the enum value
 * that identifies the module.
 */
namespace SyvaVan.Client.Modules.Transfer
{
    using System;
    using SyvaVan.Client.Infrastructure.Modules;
    using Common.Enums;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
    using Microsoft.Practices.Prism.Modularity;
    using Views;
    using Microsoft.Practices.ServiceLocation;
    using SyvaVan.Client.Infrastructure.Events;
    using Microsoft.Practices.Prism.Events;

    [ModuleExport(typeof(TransferModule))]
    public sealed class TransferModule : LoginDependantModule
    {
        protected override Type MenuItemView
        {
            get { return typeof(MenuItemView); }
        }

        protected override ModuleEnum Module
        {
            get { return ModuleEnum.Transfer; }
        }

        public TransferModule() { }
    }
}
