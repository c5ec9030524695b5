/*
 * Sealed removal request that adds nothing to RemoveEntityRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class RemoveStockItemRequest : RemoveEntityRequest { }
}
