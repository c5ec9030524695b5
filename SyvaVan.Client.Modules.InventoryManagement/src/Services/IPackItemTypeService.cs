/*
 * Extends the shared validation IPackItemTypeService of the same name with a client-side step that
 * applies pack item defaults to a dependent DTO.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.Services
{
    public interface IPackItemTypeService : SyvaVan.Common.Validation.Inventory.Services.IPackItemTypeService
    {
        void SetPackItemDefaults(IPackItemTypeDependent dto);
    }
}
