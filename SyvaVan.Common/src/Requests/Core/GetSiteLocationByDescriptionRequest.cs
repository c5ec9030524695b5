namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Finds the site location that has the given description; used to keep descriptions unique.
    /// </summary>
    public sealed class GetSiteLocationByDescriptionRequest : CustomRequest
    {
        public string Description { get; set; }
    }
}
