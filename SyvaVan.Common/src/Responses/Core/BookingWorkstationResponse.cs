/*
 * Core-namespace EntityResponse over BookingWorkstationDTO from the Bookings transfer objects.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class BookingWorkstationResponse : EntityResponse<BookingWorkstationDTO>
    {
    }
}
