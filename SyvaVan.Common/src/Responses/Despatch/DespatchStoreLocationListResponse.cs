/*
 * List response of ForeignKeyItemWithCode entries; the FK list variant uses ForeignKeyItem.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class DespatchStoreLocationListResponse : EntityListResponse<ForeignKeyItemWithCode>
    {
    }
}
