using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Common.Requests.Inventory
{
    /// <summary>
    /// Request for saving a work order
    /// </summary>
    public sealed class SaveWorkOrderRequest : SaveEntityRequest<WorkOrderDTO> { }
}
