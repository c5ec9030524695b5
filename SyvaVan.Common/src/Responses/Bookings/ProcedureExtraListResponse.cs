/*
 * List response of ForeignKeyItem entries, adding nothing beyond EntityListResponse.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Bookings
{
    public sealed class ProcedureExtraListResponse : EntityListResponse<ForeignKeyItem>
    {
    }
}
