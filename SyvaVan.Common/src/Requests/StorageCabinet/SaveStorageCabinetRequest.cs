using SyvaVan.Common.TransferObjects.StorageCabinet;

namespace SyvaVan.Common.Requests.StorageCabinet
{
    /// <summary>
    /// Request for saving a StorageCabinet
    /// </summary>
    public sealed class SaveStorageCabinetRequest : SaveEntityRequest<StorageCabinetFullDTO>
    {
    }
}
