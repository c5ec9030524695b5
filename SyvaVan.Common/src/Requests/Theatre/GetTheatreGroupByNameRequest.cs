namespace SyvaVan.Common.Requests.Theatre
{
    /// <summary>
    /// Finds the theatre group that has the given name; used to keep names unique.
    /// </summary>
    public sealed class GetTheatreGroupByNameRequest : CustomRequest
    {
        public string Name { get; set; }
    }
}
