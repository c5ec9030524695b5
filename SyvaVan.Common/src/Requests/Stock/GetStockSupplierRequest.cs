/*
 * Sealed single-entity request; all its data comes from GetEntityRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class GetStockSupplierRequest : GetEntityRequest { }
}
