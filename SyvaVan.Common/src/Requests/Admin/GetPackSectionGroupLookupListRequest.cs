/*
 * Fixes LookupType to PackSectionGroupLookup for a lookup list request whose responses are cached
 * client-side in the LookupsClient region.
 */
using Agatha.Common;
using SyvaVan.Common.Enums;
using SyvaVan.Common.Responses;

namespace SyvaVan.Common.Requests.Admin
{
    [EnableClientResponseCaching(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetPackSectionGroupLookupListRequest : GetLookupListRequest
    {
        public override LookupTypeEnum LookupType { get { return LookupTypeEnum.PackSectionGroupLookup; } }
    }
}
