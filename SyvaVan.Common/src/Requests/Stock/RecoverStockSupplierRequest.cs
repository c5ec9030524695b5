/*
 * Sealed recover request that adds nothing to RecoverEntityRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class RecoverStockSupplierRequest : RecoverEntityRequest { }
}
