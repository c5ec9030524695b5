/*
 * Sealed list request that adds no members to GetEntityListRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class GetStockAreaLocationsRequest : GetEntityListRequest { }
}
