using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;

namespace SyvaVan.Client.Modules.Transport.ViewModels
{
    /// <summary>
    /// Menu entry that opens the transport schedule.
    /// </summary>
    [Export(typeof(IMenuItemViewModel))]
    public sealed class MenuItemViewModel : NavigationAwareViewModel, IMenuItemViewModel
    {
        public MenuItemViewModel()
        {
            ShowTransportCommand = new DelegateCommand(ShowTransport);
        }

        public ICommand ShowTransportCommand { get; private set; }

        /// <summary>
        /// The schedule opens in the main region only through the Transport licence check.
        /// </summary>
        private void ShowTransport()
        {
            NavigateToModuleWithLicence(ModuleEnum.Transport,
                                        () =>
                                        NavigateToView("MainRegion", "ScheduleView"));
        }
    }
}
