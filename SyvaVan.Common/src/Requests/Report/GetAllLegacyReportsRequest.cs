namespace SyvaVan.Common.Requests.Report
{
    using Agatha.Common;
    using SyvaVan.Common.Responses;

    /// <summary>
    /// Request object for Get
    /// </summary>
    [EnableClientResponseCaching(Region = "LookupsClient", Hours = Caching.LookupsClientCacheExpiryHrs)]
    public sealed class GetAllLegacyReportsRequest : GetEntityListRequest
    {
    }
}
