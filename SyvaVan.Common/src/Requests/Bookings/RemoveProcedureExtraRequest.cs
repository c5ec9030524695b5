/*
 * Sealed RemoveEntityRequest with no members of its own beyond the base.
 */
namespace SyvaVan.Common.Requests.Bookings
{
    public sealed class RemoveProcedureExtraRequest : RemoveEntityRequest
    {
    }
}
