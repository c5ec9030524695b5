/*
 * List response of ForeignKeyItem entries, with no members declared.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class PermissionListResponse : EntityListResponse<ForeignKeyItem>
    {
    }
}
