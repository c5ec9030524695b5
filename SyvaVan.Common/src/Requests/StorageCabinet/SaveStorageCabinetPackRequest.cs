using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.StorageCabinet
{
    /// <summary>
    /// Request  for saving a storage cabinet pack
    /// </summary>    
    public sealed class SaveStorageCabinetPackRequest : SaveEntityRequest<ProcessPackStorageCabinetDTO>
    {
    }
}
