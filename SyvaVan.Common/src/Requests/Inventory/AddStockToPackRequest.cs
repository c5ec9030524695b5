using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for adding a stock item to pack
    /// </summary>
    public sealed class AddStockToPackRequest : SaveEntityRequest<StockQuickAddDTO> { }
}
