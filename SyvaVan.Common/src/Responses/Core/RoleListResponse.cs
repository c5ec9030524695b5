/*
 * List response of ForeignKeyItem entries; declares nothing beyond EntityListResponse.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class RoleListResponse : EntityListResponse<ForeignKeyItem>
    {
    }
}
