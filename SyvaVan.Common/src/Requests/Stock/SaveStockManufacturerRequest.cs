/*
 * Sealed save request carrying one StockManufacturerFullDTO through SaveEntityRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class SaveStockManufacturerRequest : SaveEntityRequest<StockManufacturerFullDTO> { }
}
