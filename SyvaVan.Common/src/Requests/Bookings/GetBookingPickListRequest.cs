/*
 * Binds SearchEntityRequest to BookingPickListFilterDTO as its type argument, adding no members.
 */
namespace SyvaVan.Common.Requests.Bookings
{
    using SyvaVan.Common.TransferObjects.Bookings;

    public sealed class GetBookingPickListRequest : SearchEntityRequest<BookingPickListFilterDTO>
    {
    }
}
