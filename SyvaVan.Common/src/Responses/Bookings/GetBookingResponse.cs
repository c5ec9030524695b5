/*
 * EntityResponse over BookingFullDTO; SaveBookingResponse uses the same payload type.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class GetBookingResponse : EntityResponse<BookingFullDTO>
    {
    }
}
