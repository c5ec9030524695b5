/*
 * Backs the compliance menu entry with one command, built once in the constructor. The command
 * passes ModuleEnum.Compliance and a callback to the inherited NavigateToModuleWithLicence. The
 * callback navigates MainRegion to the view exported as "ComplianceView".
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Client.Modules.Compliance.Views;
using SyvaVan.Client.Infrastructure;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Compliance.ViewModels
{
    [Export(typeof(IMenuItemViewModel))]
    public class MenuItemViewModel : NavigationAwareViewModel, IMenuItemViewModel
    {
        /// <summary>
        /// Readonly and created once, so every binding sees the same command instance.
        /// </summary>
        private readonly ICommand _showComplianceCommand;

        public MenuItemViewModel()
        {
            _showComplianceCommand = new DelegateCommand(this.ShowCompliance);
        }

        public ICommand ShowComplianceCommand
        {
            get { return _showComplianceCommand; }
        }

        private void ShowCompliance()
        {
            // The navigation is wrapped in a lambda so the base helper decides whether and when it
            // runs; "ComplianceView" must match the Export name on ComplianceView.
            NavigateToModuleWithLicence(ModuleEnum.Compliance, () =>
                                                NavigateToView("MainRegion", "ComplianceView", null, null));
        }
    }
}
