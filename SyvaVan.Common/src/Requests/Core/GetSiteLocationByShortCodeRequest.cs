namespace SyvaVan.Common.Requests.Core
{
    /// <summary>
    /// Finds the site location that has the given short code; used to keep short codes unique.
    /// </summary>
    public sealed class GetSiteLocationByShortCodeRequest : CustomRequest
    {
        public string ShortCode { get; set; }
    }
}
