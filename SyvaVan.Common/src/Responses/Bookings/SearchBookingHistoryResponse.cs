/*
 * Search response of BookingHistoryDTO rows, adding no members to SearchEntityResponse.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class SearchBookingHistoryResponse : SearchEntityResponse<BookingHistoryDTO>
    {
    }
}
