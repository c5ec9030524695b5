/*
 * Adds transfer point, pack unique code and description text to a work order.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class WorkOrderHeaderDTO : WorkOrderDTO
    {
        public string TransferPoint { get; set; }
        public string PackUniqueCode { get; set; }
        public string Description { get; set; }
    }
}
