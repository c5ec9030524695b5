/*
 * Prism module exported to MEF that identifies itself as ModuleEnum.WashRoom and gives
 * LoginDependantModule the MenuItemView type.
 */
using System;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Modules;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Modules.WashRoom.Views;
using SyvaVan.Common.Enums;
using SyvaVan.Client.Infrastructure;
namespace SyvaVan.Client.Modules.WashRoom
{
    /// <summary>
    /// ModuleExport registers this type in Prism's MEF module catalog so that it can be discovered.
    /// </summary>
    [ModuleExport(typeof(WashRoomModule))]
    public sealed class WashRoomModule : LoginDependantModule
    {
        protected override ModuleEnum Module { get { return ModuleEnum.WashRoom; } }
        protected override Type MenuItemView
        {
            get { return typeof(MenuItemView); }
        }
    }
}
