/*
 * List response of ForeignKeyItem entries with no members declared here.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class LoginListResponse : EntityListResponse<ForeignKeyItem>
    {
    }
}
