/*
 * List response of ForeignKeyItem entries, adding nothing beyond the generic list base.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class NonConformanceReasonListResponse : EntityListResponse<ForeignKeyItem>
    {
    }
}
