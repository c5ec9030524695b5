/*
 * Keeps a PackFullDTO on the workstation so it can be checked for, loaded back and then removed
 * later.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.Services
{
    public interface IInventoryLeavePendingService
    {
        void SaveDTOToWorkstation(PackFullDTO packDTO);
        PackFullDTO LoadDTOFromWorkstation();
        void RemoveDTOFromWorkstation();
        bool DoesWorkstationHaveDTO();
    }
}
