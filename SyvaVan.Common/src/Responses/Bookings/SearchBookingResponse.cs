/*
 * Search response over BookingHeaderDTO rows that also nests a sealed BookingIdResponse, built on
 * EntityIdResponse, with no members added.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class SearchBookingResponse : SearchEntityResponse<BookingHeaderDTO>
    {
        public sealed class BookingIdResponse : EntityIdResponse
        {      
        }
    }
}
