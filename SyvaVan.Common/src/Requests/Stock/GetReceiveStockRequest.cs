/*
 * Sealed single-entity request; it adds no members to GetEntityRequest.
 */
using Agatha.Common;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class GetReceiveStockRequest : GetEntityRequest { }
}
