using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to Search the Stock Videos
    /// </summary>
    public sealed class SearchStockVideoRequest : SearchEntityRequest<StockVideoFilterDTO>
    {
    }
}
