namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Finds the supplier that has the given name; used to keep names unique.
    /// </summary>
    public sealed class GetSupplierByNameRequest : CustomRequest
    {
        public string Name { get; set; }
    }
}
