/*
 * A client-cached request with no members of its own, derived from GetEntityListRequest rather
 * than GetLookupListRequest, so it supplies no LookupType.
 */
using Agatha.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Responses;

namespace SyvaVan.Common.Requests.Admin
{
    [EnableClientResponseCaching(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetBookingProcedureExtraListRequest : GetEntityListRequest
    {
    }
}
