/*
 * Declares the contract for starting a load or unload of a storage cabinet.
 */
using SyvaVan.Common.TransferObjects.StorageCabinet;

namespace SyvaVan.Client.Modules.StorageCabinet.Services
{
    public interface IStorageCabinetLoadUnloadService
    {
        void LoadUnloadStorageCabinet(StorageCabinetHeaderDTO cabinet);
    }
}
