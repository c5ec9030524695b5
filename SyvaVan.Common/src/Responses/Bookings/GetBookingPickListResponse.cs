/*
 * Search response of BookingPickListDTO rows; every member comes from SearchEntityResponse.
 */
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class GetBookingPickListResponse : SearchEntityResponse<BookingPickListDTO>
    {
    }
}
