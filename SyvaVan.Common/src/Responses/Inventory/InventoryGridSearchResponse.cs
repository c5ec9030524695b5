/*
 * Derives from SearchEntityResponse with InventoryGridDTO rows and adds no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class InventoryGridSearchResponse : SearchEntityResponse<InventoryGridDTO>
    {
    }
}
