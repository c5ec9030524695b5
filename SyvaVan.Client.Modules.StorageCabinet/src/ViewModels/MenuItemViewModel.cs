/*
 * Gives the storage cabinet menu entry a command that opens StorageCabinetAreaView in MainRegion,
 * with the navigation passed as a callback to NavigateToModuleWithLicence for the StorageCabinet
 * module.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.StorageCabinet.ViewModels
{
    [Export(typeof(IMenuItemViewModel))]
    public class MenuItemViewModel : NavigationAwareViewModel, IMenuItemViewModel
    {
        public MenuItemViewModel()
        {
            ShowStorageCabinetAreaCommand = new DelegateCommand(ShowStorageCabinetArea);
        }

        public ICommand ShowStorageCabinetAreaCommand { get; private set; }

        private void ShowStorageCabinetArea()
        {
            // The view switch sits inside the callback, so it happens only if
            // NavigateToModuleWithLicence invokes it.
            NavigateToModuleWithLicence(ModuleEnum.StorageCabinet, () =>
            {
                NavigateToView("MainRegion", "StorageCabinetAreaView");
            });
        }
    }
}
