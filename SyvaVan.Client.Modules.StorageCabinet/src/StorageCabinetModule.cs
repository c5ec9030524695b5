/*
 * Registers the storage cabinet module with Prism through a MEF module export, and supplies its
 * login-dependent base class with the module identifier and the type of the menu-entry view.
 */
using System;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using SyvaVan.Client.Infrastructure.Modules;
using SyvaVan.Client.Modules.StorageCabinet.Views;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.StorageCabinet
{
    [ModuleExport(typeof(StorageCabinetModule))]
    public sealed class StorageCabinetModule : LoginDependantModule
    {
        protected override ModuleEnum Module
        {
            get { return ModuleEnum.StorageCabinet; }
        }

        protected override Type MenuItemView
        {
            get { return typeof(MenuItemView); }
        }
    }
}
