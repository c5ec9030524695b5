/*
 * List response of PackCalendarItemDTO items, declared with an empty body.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class GetBookingPacksResponse : EntityListResponse<PackCalendarItemDTO> { }
}
