/*
 * Sealed GetEntityRequest with no added members; only its type distinguishes it.
 */
namespace SyvaVan.Common.Requests.Bookings
{
    public sealed class GetBookingProcedureExtrasRequest : GetEntityRequest
    {
    }
}
