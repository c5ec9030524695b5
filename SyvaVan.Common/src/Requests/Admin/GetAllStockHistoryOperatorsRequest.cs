namespace SyvaVan.Common.Requests.Admin
{
    /// <summary>
    /// Request to retrieve all stock operators who have done custody activites
    /// </summary>
    public sealed class GetAllStockHistoryOperatorsRequest : GetEntityListRequest
    {
    }
}
