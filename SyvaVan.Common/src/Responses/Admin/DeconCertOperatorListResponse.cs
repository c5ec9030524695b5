/*
 * List response of ForeignKeyItem entries, adding no members beyond EntityListResponse.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class DeconCertOperatorListResponse : EntityListResponse<ForeignKeyItem>
    {     
    }
}
