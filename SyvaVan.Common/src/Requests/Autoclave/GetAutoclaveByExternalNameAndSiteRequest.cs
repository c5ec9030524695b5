namespace SyvaVan.Common.Requests.Autoclave
{
    /// <summary>
    /// Finds the autoclave of the caller's site that has the given external machine reference; used
    /// to keep references unique.
    /// </summary>
    public sealed class GetAutoclaveByExternalNameAndSiteRequest : CustomRequest
    {
        public string ExternalName { get; set; }
    }
}
