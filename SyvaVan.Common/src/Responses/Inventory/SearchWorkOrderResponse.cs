/*
 * Derives from SearchEntityResponse with WorkOrderHeaderDTO items and declares no members.
 */
namespace SyvaVan.Common.Responses.Inventory
{
    using SyvaVan.Common.TransferObjects.Inventory;

    public sealed class SearchWorkOrderResponse : SearchEntityResponse<WorkOrderHeaderDTO>
    {
    }
}
