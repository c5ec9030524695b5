using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Stock
{
    /// <summary>
    /// Paged search results for stock items.
    /// </summary>
    public sealed class StockItemSearchResponse : SearchEntityResponse<StockItemHeaderDTO>
    {
    }
}
