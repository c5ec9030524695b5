/*
 * Search response whose result rows are StockDocumentDTO items from the Inventory transfer
 * objects.
 */
using SyvaVan.Common.TransferObjects.Inventory;


namespace SyvaVan.Common.Responses.Admin
{
    public sealed class StockDocumentSearchResponse : SearchEntityResponse<StockDocumentDTO>
    {     
    }
}
