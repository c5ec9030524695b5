/*
 * Paged search results of storage cabinet header records with page and record totals.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.StorageCabinet;

namespace SyvaVan.Common.Responses.StorageCabinet
{
    public sealed class StorageCabinetSearchResponse : SearchEntityResponse<StorageCabinetHeaderDTO>
    {
    }
}
