/*
 * A memberless GetEntityRequest whose responses are cached on the client in the LookupsClient
 * region for the configured number of hours.
 */
using Agatha.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Responses;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Common.Requests.Admin
{
    [EnableClientResponseCaching(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetLookupRequest : GetEntityRequest { }
}
