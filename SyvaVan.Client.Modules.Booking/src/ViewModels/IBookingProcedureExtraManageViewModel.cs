using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Client.Modules.Booking.ViewModels
{
    /// <summary>
    /// Manages the procedure extras of a booking.
    /// </summary>
    public interface IBookingProcedureExtraManageViewModel : IAddEditViewModel<BookingProcedureExtraFullDTO>
    {
    }
}
