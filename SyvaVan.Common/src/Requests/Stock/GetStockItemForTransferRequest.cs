/*
 * Sealed single-entity request, told apart from GetStockItemRequest only by its type.
 */
using Agatha.Common;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class GetStockItemForTransferRequest : GetEntityRequest { }
}
