namespace SyvaVan.Common.Requests.Washer
{
    /// <summary>
    /// Finds the washer of the caller's site that has the given external machine reference; used to
    /// keep references unique.
    /// </summary>
    public sealed class GetWasherByExternalNameAndSiteRequest : CustomRequest
    {
        public string ExternalName { get; set; }
    }
}
