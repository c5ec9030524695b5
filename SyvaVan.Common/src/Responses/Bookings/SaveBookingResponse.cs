/*
 * EntityResponse over BookingFullDTO, the same payload GetBookingResponse returns.
 */
using SyvaVan.Common.Responses.Core;
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class SaveBookingResponse : EntityResponse<BookingFullDTO>
    {
    }
}
