/*
 * List response carrying ProcedureExtraHeaderDTO entries, the same row type as the search
 * response.
 */
using SyvaVan.Common.TransferObjects.Bookings;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class ProcedureExtraWithHeaderInfoListResponse : EntityListResponse<ProcedureExtraHeaderDTO>
    {
    }
}
