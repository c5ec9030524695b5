/*
 * Sealed GetEntityRequest subtype adding no members, so only its type differs.
 */
namespace SyvaVan.Common.Requests.Bookings
{
    public sealed class GetAllProcedureExtrasForConsltantPreferenceRequest : GetEntityRequest
    {
    }
}
