namespace SyvaVan.Common.Requests.Autoclave
{
    /// <summary>
    /// Finds the autoclave that has the given name; used to keep names unique.
    /// </summary>
    public sealed class GetAutoclaveByNameRequest : CustomRequest
    {
        public string Description { get; set; }
    }
}
