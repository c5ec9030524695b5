/*
 * Sealed lookup list request with Agatha client-side response caching and no members of its own.
 */
using Agatha.Common;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Common.Requests.Stock
{
    /// <summary>
    /// Cached for Caching.LookupsClientCacheExpiryHrs hours in the LookupsClient region, like the
    /// other lookup lists.
    /// </summary>
    [EnableClientResponseCaching(Hours = Caching.LookupsClientCacheExpiryHrs, Region = "LookupsClient")]
    public sealed class GetAllStockSupplierRequest : GetEntityListRequest
    {
    }
}
