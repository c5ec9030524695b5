/*
 * List response of ForeignKeyItem entries, adding nothing to EntityListResponse.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Despatch;

namespace SyvaVan.Common.Responses.Despatch
{
    public sealed class TrolleyFKListResponse : EntityListResponse<ForeignKeyItem>
    {
    }
}
