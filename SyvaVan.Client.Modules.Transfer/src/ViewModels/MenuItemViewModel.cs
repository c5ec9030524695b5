/*
 * Supplies the menu command that opens the transfer module. ShowTransferCommand runs ShowTransfer,
 * which passes the Transfer module to the base view model's licence-aware navigation together with
 * a callback. That callback navigates MainRegion to TransferView.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    public interface IMenuItemViewModel
    {
        ICommand ShowTransferCommand { get; }
    }

    [Export(typeof(IMenuItemViewModel))]
    public sealed class MenuItemViewModel : NavigationAwareViewModel, IMenuItemViewModel
    {
        private readonly ICommand _showTransferCommand;

        public MenuItemViewModel()
        {
            // Built once in the constructor, with no CanExecute predicate, so the command is
            // always enabled.
            _showTransferCommand = new DelegateCommand(ShowTransfer);
        }

        public ICommand ShowTransferCommand
        {
            get { return _showTransferCommand; }
        }

        void ShowTransfer()
        {
            // The navigation is wrapped in a callback, so it runs only if
            // NavigateToModuleWithLicence invokes it.
            NavigateToModuleWithLicence(ModuleEnum.Transfer, () =>
                {
                    NavigateToView("MainRegion", "TransferView");
                });
        }
    }
}
