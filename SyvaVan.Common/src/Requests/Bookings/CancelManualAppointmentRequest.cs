/*
 * Subclasses RemoveEntityRequest without adding members; its type alone sets it apart.
 */
namespace SyvaVan.Common.Requests.Bookings
{
    public sealed class CancelManualAppointmentRequest : RemoveEntityRequest
    {
    }
}
