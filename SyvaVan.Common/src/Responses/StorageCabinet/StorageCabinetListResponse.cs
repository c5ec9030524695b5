/*
 * Returns an unpaged list of storage cabinet header records.
 */
using SyvaVan.Common.TransferObjects.StorageCabinet;

namespace SyvaVan.Common.Responses.StorageCabinet
{
    public sealed class StorageCabinetListResponse : EntityListResponse<StorageCabinetHeaderDTO>
    {
    }
}
