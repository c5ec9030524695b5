namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Finds the pack item group that has the given description; used to keep descriptions unique.
    /// </summary>
    public sealed class GetPackItemGroupByDescriptionRequest : CustomRequest
    {
        public string Description { get; set; }
    }
}
