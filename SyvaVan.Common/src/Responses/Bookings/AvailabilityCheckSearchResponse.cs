/*
 * Search response whose rows are AvailabilityCheckHeaderDTO; declares no extra members.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class AvailabilityCheckSearchResponse : SearchEntityResponse<AvailabilityCheckHeaderDTO>
    {
    }
}
