/*
 * Search response whose row type is BookingPackScheduleDTO; declares nothing beyond
 * SearchEntityResponse.
 */
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class GetBookingPackScheduleResponse : SearchEntityResponse<BookingPackScheduleDTO>
    {
    }
}
