namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request returns the production summary based on package definition
    /// </summary>
    public sealed class GetProductionSummaryRequest : CustomRequest
    {
    }
}
