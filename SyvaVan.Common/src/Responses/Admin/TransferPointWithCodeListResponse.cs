/*
 * List response whose entries are ForeignKeyItemWithCode items rather than plain ForeignKeyItem
 * entries.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class TransferPointWithCodeListResponse : EntityListResponse<ForeignKeyItemWithCode>
    {
    }
}
