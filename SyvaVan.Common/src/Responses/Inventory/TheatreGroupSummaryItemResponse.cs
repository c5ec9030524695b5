/*
 * Derives, without sealing, from SearchEntityResponse with TheatreGroupSummaryItemDTO items.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public class TheatreGroupSummaryItemResponse : SearchEntityResponse<TheatreGroupSummaryItemDTO>
    {
    }
}
