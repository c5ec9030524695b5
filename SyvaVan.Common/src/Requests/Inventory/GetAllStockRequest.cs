namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for getting all of the stock catalogue
    /// </summary>
    public sealed class GetAllStockRequest : GetEntityListRequest
    { }
}
