namespace SyvaVan.Common.Requests.Theatre
{
    /// <summary>
    /// Finds the theatre user that has the given name; used to keep names unique.
    /// </summary>
    public sealed class GetTheatreUserByNameRequest : CustomRequest
    {
        public string Name { get; set; }
    }
}
