using Agatha.Common;
using SyvaVan.Common.Responses;

namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to retrieve the deconstling certified operators
    /// </summary>
    [EnableClientResponseCaching(Hours = Caching.LookupsClientCacheExpiryHrs, Region = "LookupsClient")]
    public sealed class GetAllDeconCertOperatorRequest : GetEntityListRequest
    {
    }
}
