/*
 * Filters work orders by one optional status.
 */
using SyvaVan.Common.Enums;

namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class WorkOrderFilterDTO : FilterTransferObject
    {
        public WorkOrderStatusEnum? Status { get; set; }
    }
}
