/*
 * Supplies the command behind the administration menu entry. It checks the module licence first,
 * then opens AdministrationView in the main region after an operator scan that must grant the
 * launch permission.
 */
using System.ComponentModel.Composition;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;

namespace SyvaVan.Client.Modules.Administration.ViewModels
{
	[Export(typeof(IMenuItemViewModel))]
	public class MenuItemViewModel : NavigationAwareViewModel, IMenuItemViewModel
	{
		public MenuItemViewModel()
		{
			ShowAdministrationAreaCommand = new DelegateCommand(ShowAdmininstrationArea);
		}

		public ICommand ShowAdministrationAreaCommand { get; private set; }

		private void ShowAdmininstrationArea()
		{
			// The navigation is passed as the licence callback rather than run directly.
			NavigateToModuleWithLicence(ModuleEnum.Administration, () => NavigateToViewWithOperatorScan(
					"MainRegion",
					"AdministrationView",
					new[] { PermissionEnum.AdminstrationModuleLaunch }));
		}
	}
}
