/*
 * Adds nothing to GetEntityListRequest; the Agatha attribute has the client cache its responses in
 * the LookupsClient region for Caching.LookupsClientCacheExpiryHrs hours.
 */
namespace SyvaVan.Common.Requests.Admin
{
    using Agatha.Common;
    using SyvaVan.Common.Responses;

    [EnableClientResponseCaching(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetAllHospitalRequest : GetEntityListRequest
    {
    }
}
