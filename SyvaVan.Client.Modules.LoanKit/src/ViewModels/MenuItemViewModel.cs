using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.LoanKit.ViewModels
{
    /// <summary>
    /// The loan kit menu item view model.
    /// </summary>
    [Export(typeof(IMenuItemViewModel))]
    public sealed class MenuItemViewModel : NavigationAwareViewModel, IMenuItemViewModel
    {
        /// <summary>
        /// The show loan kit command.
        /// </summary>
        private readonly ICommand _showLoanKitCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuItemViewModel"/> class.
        /// </summary>
        public MenuItemViewModel()
        {
            _showLoanKitCommand = new DelegateCommand(ShowLoanKitModule);
        }

        /// <summary>
        /// Gets the show loan kit command.
        /// </summary>
        public ICommand ShowLoanKitCommand
        {
            get { return _showLoanKitCommand; }
        }

        /// <summary>
        /// Initializes the loan kit module.
        /// </summary>
        private void ShowLoanKitModule()
        {
            // The module opens in the main region only when the licence check for LoanKit passes;
            // the navigation runs as that check's callback.
            NavigateToModuleWithLicence(ModuleEnum.LoanKit, () => NavigateToView("MainRegion", "LoanKitModuleView"));
        }
    }
}
