namespace SyvaVan.Common.Requests.Stock
{
    /// <summary>
    /// Finds the stock supplier that has the given name; used to keep names unique.
    /// </summary>
    public sealed class GetStockSupplierByNameRequest : CustomRequest
    {
        public string Name { get; set; }
    }
}
