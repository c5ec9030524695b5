/*
 * List response of ForeignKeyItem entries, with no members of its own.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class NonConformanceOperatorListResponse : EntityListResponse<ForeignKeyItem>
    {     
    }
}
