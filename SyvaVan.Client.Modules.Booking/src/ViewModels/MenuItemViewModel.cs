/*
 * Gives the main menu a command that opens the booking module by asking the base class to navigate
 * MainRegion to BookingModuleView behind a licence check for ModuleEnum.Booking.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.Enums;
using Microsoft.Practices.Prism.Commands;

namespace SyvaVan.Client.Modules.Booking.ViewModels
{
    [Export(typeof(IMenuItemViewModel))]
    public sealed class MenuItemViewModel : NavigationAwareViewModel, IMenuItemViewModel
    {
        private readonly ICommand _showBookingCommand;

       
        public MenuItemViewModel()
        {
            _showBookingCommand = new DelegateCommand(ShowBookingModule);
        }

        public ICommand ShowBookingCommand
        {
            get { return _showBookingCommand; }
        }
        
        private void ShowBookingModule()
        {
            // The base method receives the module and a callback; whether and when the navigation
            // callback runs is decided there.
            NavigateToModuleWithLicence(ModuleEnum.Booking, () =>
            {
               NavigateToView("MainRegion", "BookingModuleView");
            });
        } 
    }
}
