/*
 * Describes a search-results view model over booking preference headers filtered by
 * BookingPreferenceFilterDTO, with commands to change a preference and confirm.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.Booking.ViewModels
{
    public interface IBookingDetailsChangePreferenceViewModel : ISearchResultsViewModel<BookingPreferenceFilterDTO, BookingPreferenceHeaderDTO>
    {
        ICommand ChangePreferenceCommand { get; }
        ICommand OkCommand { get; }

    }
}
