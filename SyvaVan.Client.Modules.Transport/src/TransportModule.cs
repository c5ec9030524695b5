/*
 * Exports the transport module to Prism's MEF module loading; the two overrides supply the
 * behaviour inherited from LoginDependantModule with ModuleEnum.Transport as its identifier and
 * MenuItemView as its menu view type.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using SyvaVan.Client.Infrastructure.Modules;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Modules.Transport.Views;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Transport
{
    [ModuleExport(typeof(TransportModule))]
    public sealed class TransportModule : LoginDependantModule
    {
        protected override ModuleEnum Module => ModuleEnum.Transport;

        protected override Type MenuItemView => typeof(MenuItemView);
    }
}
