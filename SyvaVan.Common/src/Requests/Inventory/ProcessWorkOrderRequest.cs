using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for processing a work order
    /// </summary>
    public sealed class ProcessWorkOrderRequest : SaveEntityRequest<WorkOrderDTO> { }
}
