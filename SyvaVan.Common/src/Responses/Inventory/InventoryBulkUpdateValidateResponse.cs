/*
 * Holds an InventoryBulkUpdateValidateDTO in the FailedPacks property of a CustomResponse.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class InventoryBulkUpdateValidateResponse : CustomResponse
    {
        public InventoryBulkUpdateValidateDTO FailedPacks { get; set; }
    }
}
