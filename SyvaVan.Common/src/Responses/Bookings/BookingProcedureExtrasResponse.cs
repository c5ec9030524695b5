/*
 * EntityResponse over BookingProcedureExtraFullDTO, with no members declared here.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class BookingProcedureExtrasResponse : EntityResponse<BookingProcedureExtraFullDTO>
    {
    }
}
