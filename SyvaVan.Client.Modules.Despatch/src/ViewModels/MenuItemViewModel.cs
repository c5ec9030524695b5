namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    using Microsoft.Practices.Prism.Commands;
    using System.ComponentModel.Composition;
    using System.Windows.Input;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;

    [Export(typeof(IMenuItemViewModel))]
    public sealed class MenuItemViewModel : NavigationAwareViewModel, IMenuItemViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MenuItemViewModel"/> class.
        /// </summary>
        public MenuItemViewModel()
        {
            ShowDespatchAreaCommand = new DelegateCommand(ShowDespatchArea);
        }

        /// <summary>
        /// Gets the ShowDespatchAreaCommand.
        /// </summary>
        public ICommand ShowDespatchAreaCommand { get; private set; }

        /// <summary>
        /// Shows the DespatchArea.
        /// </summary>
        private void ShowDespatchArea()
        {
            // Opens the despatch view only through the licence check for the Despatch module.
            NavigateToModuleWithLicence(ModuleEnum.Despatch, () => NavigateToView("MainRegion", "DespatchView"));
        }
    }
}
