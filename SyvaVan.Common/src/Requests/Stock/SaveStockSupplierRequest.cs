/*
 * Sealed save request carrying one StockSupplierFullDTO through SaveEntityRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class SaveStockSupplierRequest : SaveEntityRequest<StockSupplierFullDTO> { }
}
