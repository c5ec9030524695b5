/*
 * Returns the stock tag label records to print as a list.
 */
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Responses.Stock
{
    public sealed class StockTagLabelResponse : EntityListResponse<StockTagLabelPrintDTO>
    {
    }
}
