/*
 * Exports a menu item view model whose single command goes through NavigateToModuleWithLicence for
 * the IAP module, passing navigation of MainRegion to IAPView as the callback.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    [Export(typeof(IMenuItemViewModel))]
    public sealed class MenuItemViewModel : NavigationAwareViewModel, IMenuItemViewModel
    {
        public MenuItemViewModel()
        {
            ShowIAPAreaCommand = new DelegateCommand(ShowIAPArea);
        }

        public ICommand ShowIAPAreaCommand { get; private set; }

        private void ShowIAPArea()
        {
            // The navigation is handed over as a callback rather than run directly.
            NavigateToModuleWithLicence(ModuleEnum.IAP,
                                        () =>
                                        NavigateToView("MainRegion", "IAPView"));
        }
    }
}
