using SyvaVan.Common.TransferObjects.StorageCabinet;

namespace SyvaVan.Common.Requests.StorageCabinet
{
    /// <summary>
    /// Request for searching active StorageCabinet
    /// </summary>
    public sealed class ActiveStorageCabinetsRequest : SearchEntityRequest<ActiveStorageCabinetFilterDTO>
    {
    }
}
