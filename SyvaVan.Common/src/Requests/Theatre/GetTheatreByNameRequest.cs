namespace SyvaVan.Common.Requests.Theatre
{
    /// <summary>
    /// Finds the theatre that has the given name; used to keep names unique.
    /// </summary>
    public sealed class GetTheatreByNameRequest : CustomRequest
    {
        public string Name { get; set; }
    }
}
