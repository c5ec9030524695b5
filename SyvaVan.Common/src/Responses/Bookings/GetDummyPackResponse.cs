/*
 * EntityResponse over PackCalendarItemDTO, the item type GetBookingPacksResponse lists.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class GetDummyPackResponse : EntityResponse<PackCalendarItemDTO>
    {
    }
}
