using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request to search Stock to list on grid
    /// </summary>
    public sealed class SearchStockRequest : SearchEntityRequest<StockFilterDTO> { }
}
