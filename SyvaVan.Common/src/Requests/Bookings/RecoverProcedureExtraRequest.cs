/*
 * Sealed RecoverEntityRequest subtype adding nothing, so only its type differs.
 */
namespace SyvaVan.Common.Requests.Bookings
{
    public sealed class RecoverProcedureExtraRequest : RecoverEntityRequest
    {
    }
}
