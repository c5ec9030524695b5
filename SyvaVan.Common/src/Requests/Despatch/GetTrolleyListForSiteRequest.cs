namespace SyvaVan.Common.Requests.Despatch
{
    /// <summary>
    /// Trolley list request for a site. It adds no fields of its own.
    /// </summary>
    public sealed class GetTrolleyListForSiteRequest: GetEntityListRequest
    { }
}
