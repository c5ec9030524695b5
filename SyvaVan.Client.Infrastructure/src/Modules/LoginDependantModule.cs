using System;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using SyvaVan.Client.Infrastructure.Events;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Infrastructure.Modules
{
    /// <summary>
    /// A module whose menu item appears on the main menu only for a logged-in user whose login has
    /// the module (IAuthorizationService.LoginHasModule). The menu is built again whenever the
    /// shell publishes LoadModuleMenuEvent (after a login and after the modules are unloaded).
    /// </summary>
    public abstract class LoginDependantModule : Module
    {
        public const string MenuRegionName = "MainMenuRegion";

        /// <summary>
        /// The module represented by the subclass.
        /// </summary>
        protected abstract ModuleEnum Module { get; }

        /// <summary>
        /// The type of the view shown as the module's menu item.
        /// </summary>
        protected abstract Type MenuItemView { get; }

        [Import]
        public IAuthorizationService AuthorizationService { get; set; }

        public override void Initialize()
        {
            EventAggregator.GetEvent<LoadModuleMenuEvent>().Subscribe(e => ShowMenuItem());
            ShowMenuItem();
        }

        /// <summary>
        /// Adds the menu item view to the main menu region when the user may use the module and the
        /// region does not hold it yet.
        /// </summary>
        private void ShowMenuItem()
        {
            if (!AuthorizationService.IsLoggedIn || !AuthorizationService.LoginHasModule(Module))
            {
                return;
            }

            if (!RegionManager.Regions.ContainsRegionWithName(MenuRegionName))
            {
                return;
            }

            IRegion region = RegionManager.Regions[MenuRegionName];
            Type viewType = MenuItemView;

            if (region.Views.Any(v => v.GetType() == viewType))
            {
                return;
            }

            region.Add(ServiceLocator.Current.GetInstance(viewType));
        }
    }
}
