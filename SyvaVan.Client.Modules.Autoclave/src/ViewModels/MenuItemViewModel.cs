/*
 * Supplies the menu command that opens the autoclave area, going through the module licence check
 * before the main region is navigated to the autoclave area view.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Autoclave.ViewModels
{
    [Export(typeof(IMenuItemViewModel))]
    public class MenuItemViewModel : NavigationAwareViewModel, IMenuItemViewModel
    {
        #region Constructors

        public MenuItemViewModel()
        {
            // No can-execute delegate is given, so the command is always enabled.
            ShowAutoclaveAreaCommand = new DelegateCommand(ShowAutoclaveArea);
        }

        #endregion Constructors

        #region Properties

        #region ShowAutoclaveAreaCommand Property

        /// <summary>
        /// Gets the ShowAutoclaveAreaCommand command.
        /// </summary>
        public ICommand ShowAutoclaveAreaCommand { get; private set; }

        #endregion ShowAutoclaveAreaCommand Property

        #endregion Properties

        #region Command Methods

        #region ShowAutoclaveArea Command Method

        private void ShowAutoclaveArea()
        {
            // Navigation is handed over as a callback, leaving it to NavigateToModuleWithLicence
            // whether and when it runs for ModuleEnum.Autoclave.
            NavigateToModuleWithLicence(Common.Enums.ModuleEnum.Autoclave,
                () => NavigateToView("MainRegion", "AutoclaveAreaView"));
        }

        #endregion ShowAutoclaveArea Command Method

        #endregion Command Methods
    }
}
