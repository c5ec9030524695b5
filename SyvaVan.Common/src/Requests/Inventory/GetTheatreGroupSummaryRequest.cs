namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for getting the Theatre Group Summary list
    /// </summary>
    public sealed class GetTheatreGroupSummaryRequest : CustomRequest
    { }
}
