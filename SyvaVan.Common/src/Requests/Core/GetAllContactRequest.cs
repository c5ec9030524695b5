/*
 * Parameterless list request whose responses are cached client-side in the LookupsClient region
 * for Caching.LookupsClientCacheExpiryHrs hours.
 */
using Agatha.Common;
using SyvaVan.Common.Responses;

namespace SyvaVan.Common.Requests.Core
{

    [EnableClientResponseCaching(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetAllContactRequest : GetEntityListRequest
    { }
}
