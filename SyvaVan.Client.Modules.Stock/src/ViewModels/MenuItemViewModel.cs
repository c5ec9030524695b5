namespace SyvaVan.Client.Modules.Stock.ViewModels
{
    #region Using Directives

    using System.ComponentModel.Composition;
    using System.Windows.Input;

    using Microsoft.Practices.Prism.Commands;
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.Enums;
    using SyvaVan.Client.Modules.Stock.Views;

    #endregion

    /// <summary>
    /// Exported through MEF under IMenuItemViewModel; ShowStockModuleCommand is the only member
    /// that interface exposes.
    /// </summary>
    [Export(typeof(IMenuItemViewModel))]
    public class MenuItemViewModel : NavigationAwareViewModel, IMenuItemViewModel
    {
        #region Declarations

        private readonly ICommand _showStockModuleCommand;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the MenuItemViewModel class.
        /// </summary>
        public MenuItemViewModel()
        {
            // Created once here, so every binding sees the same command instance.
            _showStockModuleCommand = new DelegateCommand(ShowStockModule);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the show stock module command.
        /// </summary>
        /// <value>The show stock module command.</value>
        public ICommand ShowStockModuleCommand
        {
            get { return _showStockModuleCommand; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The navigation to StockModuleView in MainRegion is passed to NavigateToModuleWithLicence
        /// as a callback, so it runs only if that method invokes it for ModuleEnum.Stock.
        /// </summary>
        private void ShowStockModule()
        {
            // open the stock module, and go to the default view
            NavigateToModuleWithLicence(ModuleEnum.Stock, () => NavigateToView("MainRegion", nameof(StockModuleView)));
        }

        

        #endregion
    }
}
