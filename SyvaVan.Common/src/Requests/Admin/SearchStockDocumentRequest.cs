/*
 * Search request filtered by StockDocumentFilterDTO, adding no members.
 */
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Admin
{
    public sealed class SearchStockDocumentRequest : SearchEntityRequest<StockDocumentFilterDTO>
    {
    }
}
