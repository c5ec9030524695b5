/*
 * Exposes a single command, ShowBookingCommand, for a menu entry.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Booking.ViewModels
{
    public interface IMenuItemViewModel
    {
        ICommand ShowBookingCommand { get; }

    }
}
