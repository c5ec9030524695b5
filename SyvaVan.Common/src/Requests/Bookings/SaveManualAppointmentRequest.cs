/*
 * Save request whose payload type is ManualAppointmentFullDTO; it declares no other members.
 */
namespace SyvaVan.Common.Requests.Bookings
{
    using SyvaVan.Common.TransferObjects.Bookings;

    public sealed class SaveManualAppointmentRequest : SaveEntityRequest<ManualAppointmentFullDTO>
    {
    }
}
