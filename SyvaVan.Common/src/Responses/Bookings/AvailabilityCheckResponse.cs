/*
 * EntityResponse specialised to AvailabilityCheckDTO; adds no members of its own.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class AvailabilityCheckResponse : EntityResponse<AvailabilityCheckDTO>
    {
    }
}
