/*
 * Response carrying a ProcedureExtraMultiEditDTO entity, with no members beyond its generic base.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class ProcedureExtraMultiEditResponse : EntityResponse<ProcedureExtraMultiEditDTO>
    {
    }
}
