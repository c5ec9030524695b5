/*
 * Carries a StockFullDTO through EntityResponse and declares no members of its own.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class StockResponse : EntityResponse<StockFullDTO>
    {
    }
}
