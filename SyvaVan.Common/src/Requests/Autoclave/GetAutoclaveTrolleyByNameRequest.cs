namespace SyvaVan.Common.Requests.Autoclave
{
    /// <summary>
    /// Finds the autoclave trolley that has the given name; used to keep names unique.
    /// </summary>
    public sealed class GetAutoclaveTrolleyByNameRequest : CustomRequest
    {
        public string Description { get; set; }
    }
}
