namespace SyvaVan.Common.Requests.Theatre
{
    /// <summary>
    /// Finds the theatre product type with the given name; used to keep names unique.
    /// </summary>
    public sealed class GetTheatreProductTypeByProductTypeRequest : CustomRequest
    {
        public string ProductType { get; set; }
    }
}
