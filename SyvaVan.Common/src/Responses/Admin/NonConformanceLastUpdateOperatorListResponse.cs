/*
 * List response of ForeignKeyItem entries, adding nothing beyond EntityListResponse.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class NonConformanceLastUpdateOperatorListResponse : EntityListResponse<ForeignKeyItem>
    {     
    }
}
