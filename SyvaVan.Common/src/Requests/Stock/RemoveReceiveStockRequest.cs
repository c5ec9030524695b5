/*
 * Sealed removal request that adds nothing to RemoveEntityRequest.
 */
using Agatha.Common;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class RemoveReceiveStockRequest : RemoveEntityRequest {
    }
}
