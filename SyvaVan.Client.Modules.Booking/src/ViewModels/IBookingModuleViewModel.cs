/*
 * Describes the booking screen's view model: searchable booking headers filtered by
 * BookingFilterDTO, with commands for filtering, viewing, consultant preferences, resyncing a
 * booking and manual appointments.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.Booking.ViewModels
{
    public interface IBookingModuleViewModel : ISearchResultsViewModel<BookingFilterDTO, BookingHeaderDTO>
    {
        ICommand FilterCommand { get; }

        ICommand ViewCommand { get; }

        ICommand ConsultantPreferencesCommand { get; }

        ICommand ResyncBookingCommand { get; }

        ICommand ManualAppointmentCommand { get; }
    }
}
