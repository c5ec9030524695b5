using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for search filtered Theatre Group Summary
    /// </summary>
    public sealed class GetTheatreGroupSummaryItemRequest : SearchEntityRequest<TheatreGroupSummaryItemFilterDTO>
    { }
}
