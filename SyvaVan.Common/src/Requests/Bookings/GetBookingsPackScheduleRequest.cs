/*
 * Search request typed on BookingPackFilterDTO; it declares nothing beyond the base class.
 */
namespace SyvaVan.Common.Requests.Bookings
{
    using SyvaVan.Common.TransferObjects.Bookings;

    public sealed class GetBookingsPackScheduleRequest : SearchEntityRequest<BookingPackFilterDTO>
    {
    }
}
