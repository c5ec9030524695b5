/*
 * Sealed removal request that adds nothing to RemoveEntityRequest; dispatch is by type.
 */
using Agatha.Common;

namespace SyvaVan.Common.Requests.Stock
{
    public sealed class CancelStockIssueRequest : RemoveEntityRequest { }
}
