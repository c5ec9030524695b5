/*
 * Exports a menu item view model through MEF whose single command navigates to the theatre view,
 * passing that navigation as a callback to an inherited module-navigation helper.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    [Export(typeof(IMenuItemViewModel))]
    public sealed class MenuItemViewModel : NavigationAwareViewModel, IMenuItemViewModel
    {
        private readonly ICommand _showTheatreCommand;

        public MenuItemViewModel()
        {
            // With no can-execute delegate, the command is always enabled.
            _showTheatreCommand = new DelegateCommand(ShowTheatre);
        }

        public ICommand ShowTheatreCommand => _showTheatreCommand;

        private void ShowTheatre()
        {
            // The lambda defers the view navigation, so it runs only if and when the inherited
            // helper invokes it.
            NavigateToModuleWithLicence(ModuleEnum.Theatre, () => { NavigateToView("MainRegion", "TheatreView", null, null); });
        }
    }
}
