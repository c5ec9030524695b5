namespace SyvaVan.Common.Requests.Stock
{
    /// <summary>
    /// Finds the stock area location that has the given name; used to keep names unique.
    /// </summary>
    public sealed class GetStockAreaLocationByLocationRequest : CustomRequest
    {
        public string LocationName { get; set; }
    }
}
