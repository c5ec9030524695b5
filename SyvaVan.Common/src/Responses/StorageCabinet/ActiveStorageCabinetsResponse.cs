/*
 * Paged list of active storage cabinet records with page and record totals.
 */
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.StorageCabinet;

namespace SyvaVan.Common.Responses.StorageCabinet
{
    public sealed class ActiveStorageCabinetsResponse : SearchEntityResponse<ActiveStorageCabinetDTO>
    {
    }
}
