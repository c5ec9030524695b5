/*
 * Prism module that adds the report navigation view for users holding any of seven roles.
 * Initialize only subscribes to module-load notifications. The handler waits for ReportModule's
 * own completion, records it as the current module, registers the navigation view and
 * unsubscribes, so registration runs once.
 */
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using SyvaVan.Client.Infrastructure.Services;
using SyvaVan.Client.Infrastructure.Utilities;
using SyvaVan.Client.Modules.Reporting.Events;
using SyvaVan.Client.Modules.Reporting.ReportViews;
using SyvaVan.Common;

namespace SyvaVan.Client.Modules.Reporting
{
    /// <summary>
    /// Prism loads the module named CrossModuleModule before this one.
    /// </summary>
    [ModuleDependency("CrossModuleModule")]
    public class ReportModule : IModule
    {
        private readonly IModuleManager _moduleManager;
        private readonly IRegionManager _regionManager;
        private readonly IApplicationContext _applicationContext;
        private readonly IPermissionService _permissionService;

        public ReportModule(IModuleManager moduleManager, IRegionManager regionManager,
            IApplicationContext applicationContext, IPermissionService permissionService)
        {
            _moduleManager = moduleManager;
            _regionManager = regionManager;
            _applicationContext = applicationContext;
            this._permissionService = permissionService;
        }

        public void Initialize()
        {
            // A user in none of these roles never subscribes, so no report navigation is
            // registered.
            if (_permissionService.IsUserInRole(Constants.ADMINISTRATOR_ROLE_NAME) ||
                _permissionService.IsUserInRole(Constants.MANAGER_ROLE_NAME) ||
                _permissionService.IsUserInRole(Constants.CSSD_SUPERVISOR_ROLE_NAME) ||
                _permissionService.IsUserInRole(Constants.RECEPTIONIST_ROLE_NAME) ||
                _permissionService.IsUserInRole(Constants.CSSD_TECHNICIAN_ROLE_NAME) ||
                _permissionService.IsUserInRole(Constants.CUSTOMER_SERVICE_ROLE_NAME) ||
                _permissionService.IsUserInRole(Constants.USER_ROLE_NAME))
                this._moduleManager.LoadModuleCompleted += OnModuleLoadCompleted;
        }

        /// <summary>
        /// Runs for every module that finishes loading. For any other module it returns early and
        /// stays subscribed until ReportModule's own completion arrives.
        /// </summary>
        private void OnModuleLoadCompleted(object sender, LoadModuleCompletedEventArgs e)
        {
            if (!e.ModuleInfo.ModuleName.Equals("ReportModule"))
                return;
            _applicationContext.CurrentModuleName = "ReportModule";
            RegisterNavigationContent();

            // Unsubscribing after the first match stops a later completion event from registering
            // the navigation view again.
            this._moduleManager.LoadModuleCompleted -= this.OnModuleLoadCompleted;
        }

        private void RegisterNavigationContent()
        {
            // Registers by type, so Prism creates the view instance when the region is populated.
            _regionManager.RegisterViewWithRegion(RegionNames.NavigationContentRegion, typeof(ReportNavigationView));
        }

    }
}
