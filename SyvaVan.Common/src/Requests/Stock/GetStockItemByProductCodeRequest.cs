namespace SyvaVan.Common.Requests.Stock
{
    /// <summary>
    /// Finds the stock item that has the given product code or GS1 code; used to keep codes unique.
    /// </summary>
    public sealed class GetStockItemByProductCodeRequest : CustomRequest
    {
        public string ProductCode { get; set; }
    }
}
