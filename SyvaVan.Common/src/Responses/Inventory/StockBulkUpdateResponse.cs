/*
 * Carries a StockBulkUpdateDTO through EntityResponse and declares no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class StockBulkUpdateResponse : EntityResponse<StockBulkUpdateDTO>
    {
    }
}
