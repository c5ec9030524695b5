/*
 * List response of ForeignKeyItem entries, the item type several Core lists share.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Core
{
    public sealed class ContactListResponse : EntityListResponse<ForeignKeyItem>
    {
    }
}
