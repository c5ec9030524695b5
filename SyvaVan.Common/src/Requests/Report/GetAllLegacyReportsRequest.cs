namespace SyvaVan.Common.Requests.Report
{
    using Agatha.Common;

    /// <summary>
    /// Request object for Get
    /// </summary>
    [EnableClientResponseCaching(Region = "LookupsClient", Hours = 24)]
    public sealed class GetAllLegacyReportsRequest : GetEntityListRequest
    {
    }
}
