/*
 * List response of plain ForeignKeyItem entries, unlike DespatchStoreLocationListResponse's coded
 * items.
 */
using SyvaVan.Common.TransferObjects;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class DespatchStoreLocationFKListResponse : EntityListResponse<ForeignKeyItem>
    {
    }
}
