/*
 * Sealed save request carrying one StockItemFullDTO through SaveEntityRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class SaveStockItemRequest : SaveEntityRequest<StockItemFullDTO> { }
}
