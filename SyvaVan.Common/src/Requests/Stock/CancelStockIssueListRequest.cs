/*
 * Sealed list-removal request; every member comes from RemoveEntityListRequest.
 */
using Agatha.Common;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class CancelStockIssueListRequest : RemoveEntityListRequest { }
}
