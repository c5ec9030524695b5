/*
 * Search response returning ManualAppointmentHeaderDTO rows; adds nothing to the base.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class ManualAppointmentSearchResponse : SearchEntityResponse<ManualAppointmentHeaderDTO>
    {
    }
}
