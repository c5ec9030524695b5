using SyvaVan.Common.TransferObjects.StorageCabinet;

namespace SyvaVan.Common.Requests.StorageCabinet
{
    /// <summary>
    /// Request for searching StorageCabinets
    /// </summary>
    public sealed class SearchStorageCabinetRequest : SearchEntityRequest<StorageCabinetFilterDTO>
    {
    }
}
