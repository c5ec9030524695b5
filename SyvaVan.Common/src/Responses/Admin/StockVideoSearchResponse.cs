/*
 * Search response whose result rows are StockVideoDTO items, with no members of its own.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Responses.Admin
{
    public sealed class StockVideoSearchResponse : SearchEntityResponse<StockVideoDTO>
    {
    }
}
