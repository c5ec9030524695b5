/*
 * Exposes a command that opens the reporting area by handing the licence helper for the Reporting
 * module a callback, which navigates MainRegion to ReportingView through an operator scan
 * requiring the ReportingModuleLaunch permission.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Reporting.ViewModels
{
    [Export(typeof(IMenuItemViewModel))]
    public sealed class MenuItemViewModel : NavigationAwareViewModel, IMenuItemViewModel
    {
        public MenuItemViewModel()
        {
            ShowReportingAreaCommand = new DelegateCommand(ShowReportingArea);
        }

        public ICommand ShowReportingAreaCommand { get; private set; }

        private void ShowReportingArea()
        {
           NavigateToModuleWithLicence(ModuleEnum.Reporting,
               ()=> NavigateToViewWithOperatorScan("MainRegion", "ReportingView", new[] { PermissionEnum.ReportingModuleLaunch }));
        }
    }
}
