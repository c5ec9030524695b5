using SyvaVan.Common.TransferObjects.StorageCabinet;

namespace SyvaVan.Common.Requests.StorageCabinet
{
    /// <summary>
    /// Request  for saving a StorageCabinetLoad
    /// </summary>    
    public sealed class SaveStorageCabinetLoadRequest : SaveEntityRequest<StorageCabinetLoadDTO>
    {
    }
}
