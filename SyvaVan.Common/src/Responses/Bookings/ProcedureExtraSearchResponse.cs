/*
 * Search response that returns ProcedureExtraHeaderDTO rows and adds no members of its own.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class ProcedureExtraSearchResponse : SearchEntityResponse<ProcedureExtraHeaderDTO>
    {
    }
}
