using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request to search work orders
    /// </summary>
    public sealed class SearchWorkOrderRequest : SearchEntityRequest<WorkOrderFilterDTO> { }
}
