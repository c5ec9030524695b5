namespace SyvaVan.Common.Requests.Stock
{
    /// <summary>
    /// Finds the stock manufacturer that has the given name; used to keep names unique.
    /// </summary>
    public sealed class GetStockManufacturerByNameRequest : CustomRequest
    {
        public string Name { get; set; }
    }
}
