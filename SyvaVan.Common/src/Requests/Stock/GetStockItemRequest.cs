/*
 * Sealed single-entity request, told apart from GetStockItemForTransferRequest only by its type.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class GetStockItemRequest : GetEntityRequest { }
}
