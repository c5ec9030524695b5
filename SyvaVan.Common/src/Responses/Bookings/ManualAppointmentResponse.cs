/*
 * EntityResponse specialised to ManualAppointmentFullDTO, with no members of its own.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class ManualAppointmentResponse : EntityResponse<ManualAppointmentFullDTO>
    {
    }
}
