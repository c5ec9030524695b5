namespace SyvaVan.Common.Requests.Admin
{
    using Agatha.Common;

    /// <summary>
    /// Agatha caches responses client-side for 24 hours, so edits may appear late.
    /// </summary>
    [EnableClientResponseCaching(Region = "LookupsClient", Hours = 24)]
    public sealed class GetAllHospitalRequest : GetEntityListRequest
    {
    }
}
