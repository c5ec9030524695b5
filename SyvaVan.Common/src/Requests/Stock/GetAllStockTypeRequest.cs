/*
 * Sealed list request with no client caching attribute and no added members.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class GetAllStockTypeRequest : GetEntityListRequest { }

}
