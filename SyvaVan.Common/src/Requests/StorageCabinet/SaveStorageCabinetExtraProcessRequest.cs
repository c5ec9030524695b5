using SyvaVan.Common.TransferObjects.StorageCabinet;

namespace SyvaVan.Common.Requests.StorageCabinet
{
    /// <summary>
    /// Request  for saving a storage cabinet extra process
    /// </summary>    
    public sealed class SaveStorageCabinetExtraProcessRequest : SaveEntityRequest<StorageCabinetExtraProcessDTO>
    {
    }
}
