namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Finds the theatre item group that has the given description; used to keep descriptions
    /// unique.
    /// </summary>
    public sealed class GetTheatreItemGroupByNameRequest : CustomRequest
    {
        public string Description { get; set; }
    }
}
