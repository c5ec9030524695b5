using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.Booking.ViewModels
{
    /// <summary>
    /// Search results of a booking's history.
    /// </summary>
    public interface IBookingHistoryViewModel : ISearchResultsViewModel<BookingHistoryFilterDTO, BookingHistoryDTO>
    {
    }
}
